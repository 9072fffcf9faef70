/*
 * Stores the signed-in user's name, auth token and login flag as an SQLite row with an
 * auto-increment key.
 */
namespace PrivaDor.Models
{
    public class UserData
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string AuthToken { get; set; }

        public bool IsLoggedIn { get; set; }
    }
}
