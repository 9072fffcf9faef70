/*
 * Empty class with a parameterless constructor and no state.
 */
namespace PrivaDor.DAL.SQLlite
{
    public class SQLite
    {
        public SQLite()
        {
        }
    }
}
