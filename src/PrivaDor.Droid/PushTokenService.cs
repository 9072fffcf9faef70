/*
 * Receives each new Firebase messaging token, keeps it in App.FireBaseIdValue and passes it to
 * Utility.SaveFireBaseDetails.
 */
using Android.App;
using Firebase.Messaging;

namespace PrivaDor.Droid
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class PushTokenService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            App.FireBaseIdValue = token;
            Utilities.Utility.SaveFireBaseDetails(token);
        }
    }
}
