/*
 * Tells shared code, through IDeviceVersion, whether the device runs an Android release older than
 * Marshmallow (API 23).
 */
using Android.OS;
using PrivaDor.Utilities;

namespace PrivaDor.Droid.Utility
{
    public class DeviceVersion : IDeviceVersion
    {
        public DeviceVersion() { }

        public bool isVersionBelowAndroidM()
        {
            return Build.VERSION.SdkInt < BuildVersionCodes.M;
        }
    }
}
