/*
 * sqlite-net row storing menu items as one string, auto-numbered Id.
 */
using SQLite;

namespace PrivaDor.DAL.Tables
{
    public class MenuList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MenuItems { get; set; }
    }
}
