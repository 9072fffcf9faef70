/*
 * Holds one device's push-registration record as an SQLite row; JSON serialization skips its
 * auto-increment Id.
 */
namespace PrivaDor.Models
{
    public class AuthTokenPostRequest
    {

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        [Newtonsoft.Json.JsonIgnore]
        public int Id { get; set; }
        public string mobileDeviceId { get; set; }
        public string firebaseRegistrationId { get; set; }
        public string deviceType { get; set; }
        public string UserEmailAddress { get; set; }
    }
}
