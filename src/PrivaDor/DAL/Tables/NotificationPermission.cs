/*
 * sqlite-net row recording whether notifications were allowed, auto-numbered Id.
 */
using SQLite;

namespace PrivaDor.DAL.Tables
{
    public class NotificationPermission
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool HasAllowedNotification { get; set; }
    }
}
