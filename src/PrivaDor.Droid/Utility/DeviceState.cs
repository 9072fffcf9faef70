/*
 * Registers DeviceState with the Xamarin.Forms DependencyService as the Android IDeviceState. It
 * reports the network as reachable only when there is an active network and it is connected.
 */
using Android.Net;
using PrivaDor.Droid.Utility;
using PrivaDor.Utilities;
using Xamarin.Forms;

[assembly: Dependency(typeof(DeviceState))]
namespace PrivaDor.Droid.Utility
{
    public class DeviceState : IDeviceState
    {
        public DeviceState() { }

        public bool isNetworkReachable()
        {
            var connectivityManager = Forms.Context.GetSystemService("connectivity") as ConnectivityManager;
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            // ActiveNetworkInfo is null when there is no active network, which gives false.
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }
    }
}
