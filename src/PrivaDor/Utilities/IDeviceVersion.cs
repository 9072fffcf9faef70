/*
 * Declares one boolean query about the device's Android version.
 */
namespace PrivaDor.Utilities
{
    public interface IDeviceVersion
    {
        bool isVersionBelowAndroidM();
    }
}
