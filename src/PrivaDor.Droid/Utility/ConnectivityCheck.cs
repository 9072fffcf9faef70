/*
 * Reports network availability to the shared UI. CheckConnectivity reads the active network from
 * ConnectivityManager, sends "N" on the "ShowOffLineScreen" MessagingCenter message when connected
 * and "Y" when not, and returns the same answer as a bool. NetworkReceiver, registered for
 * connectivity-change broadcasts, reruns the check on each broadcast, so the message follows
 * network changes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using PrivaDor.Utilities;
using Xamarin.Forms;

namespace PrivaDor.Droid.Utility
{
    using Utility = PrivaDor.Utilities.Utility;

    public class Connectivity
    {
        // Check Connection availability
        public static bool CheckConnectivity()
        {
            // The system service comes from Forms.Context, so Xamarin.Forms must be initialized
            // before the first check.
            var cm = Forms.Context.GetSystemService("connectivity") as ConnectivityManager;
            var activeNetwork = cm.ActiveNetworkInfo;


            // A null active network means no network at all; a network that exists but is not
            // connected is reported as offline too.
            if (activeNetwork != null && activeNetwork.IsConnected)
            {
                Utility.SaveTextAsync("--Connectivity MessagingCenter ShowOffLineScreen N--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                MessagingCenter.Send<string>("N", "ShowOffLineScreen");
                return true;
            }
            else
            {
                Utility.SaveTextAsync("--Connectivity MessagingCenter ShowOffLineScreen Y--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                return false;
            }

        }
    }

    [BroadcastReceiver(Enabled = true, Label = "Network Status")]
    [IntentFilter(new[] { ConnectivityManager.ConnectivityAction })]
    public class NetworkReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Connectivity.CheckConnectivity();
        }
    }


}
