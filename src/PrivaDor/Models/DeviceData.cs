/*
 * Carries device id, type, timestamp, app version and push token, which Utility serializes to JSON
 * for landing-page URLs.
 */
namespace PrivaDor.Models
{
    public class DeviceData
    {
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public string CurrentTimeStamp { get; set; }
        public string AppVersion { get; set; }
        public string FirebaseToken { get; set; }
    }
}
