/*
 * Holds listeners for an Android Tasks result. On success, a dynamic link found in
 * PendingDynamicLinkData sets App.IsDynamicLinkFromListener and is sent by MessagingCenter as
 * OpenDynamicLinkRedirectUrl. On failure, the exception is logged.
 */
using Android.Gms.Tasks;
using Firebase.DynamicLinks;
using PrivaDor.Utilities;
using Xamarin.Forms;

namespace PrivaDor.Common
{
    public class AndroidActionSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        public void OnSuccess(Java.Lang.Object result)
        {
            // A result of any other type, or one with no link, leaves the flag unchanged and sends
            // nothing.
            var link = (result as PendingDynamicLinkData)?.Link;
            if (link != null)
            {
                App.IsDynamicLinkFromListener = true;
                MessagingCenter.Send(link.ToString(), "OpenDynamicLinkRedirectUrl");
            }
        }
    }

    public class AndroidActionFailureListener : Java.Lang.Object, IOnFailureListener
    {
        public void OnFailure(Java.Lang.Exception e)
        {
            Utility.LogErrorDetails(e);
        }
    }
}
