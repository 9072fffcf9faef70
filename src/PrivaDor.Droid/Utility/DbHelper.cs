/*
 * Supplies the Android SQLite connection behind IDbHelper, registered with the Xamarin.Forms
 * DependencyService so shared code can resolve it. GetConnection opens SQLiteEx.db3 in the app's
 * personal folder, creating an empty file first if it is missing. Each call opens a new
 * connection, which is not cached here.
 */
using System;
using System.IO;

using PrivaDor.DAL.SQLlite;

using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(PrivaDor.Droid.Utility.DbHelper))]
namespace PrivaDor.Droid.Utility
{
    public class DbHelper : IDbHelper
    {
        #region Public Methods

        /// <summary>
        /// Gets database connections.
        /// </summary>
        /// <returns>SQLiteCommunication Path.</returns>
        public SQLiteConnection GetConnection()
        {

            var sqliteFilename = "SQLiteEx.db3";
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            string path = System.IO.Path.Combine(documentsPath, sqliteFilename);
            Console.WriteLine(path);
            // Create the connection
            if (File.Exists(path) == false)
            {
                // Disposing the stream from File.Create closes the handle before SQLite opens the
                // file.
                File.Create(path).Dispose();
            }
            // The true argument makes sqlite-net store DateTime values as ticks.
            var connection = new SQLiteConnection(path, true);

            return connection;

        }

        #endregion
    }
}
