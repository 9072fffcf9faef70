/*
 * Declares one method that hands out a SQLite-net SQLiteConnection.
 */
using SQLite;

namespace PrivaDor.DAL.SQLlite
{
    public interface IDbHelper
    {
        SQLiteConnection GetConnection();
    }
}
