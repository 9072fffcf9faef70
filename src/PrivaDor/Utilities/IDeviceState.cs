/*
 * Declares the single network-reachability check that DeviceState implements on Android.
 */
namespace PrivaDor.Utilities
{
    public interface IDeviceState
    {
        bool isNetworkReachable();
    }
}
