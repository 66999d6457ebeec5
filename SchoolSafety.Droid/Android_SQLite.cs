/*
 * Supplies the Android implementation of ISQLite, registered with the Xamarin.Forms dependency
 * service, which opens a SQLite connection to a database file in the app's data folder.
 */
using System;
using System.IO;
using SQLite;
using SchoolSafety.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Android_SQLite))]
namespace SchoolSafety.Droid
{
    public class Android_SQLite : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "SchoolSafety1.sqlite";
            string documentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData); // App data folder
            // Each call returns a new connection to this same file path.
            var path = Path.Combine(documentPath, sqliteFilename);
            //// Create the connection
            var conn = new SQLite.SQLiteConnection(path, true);
            //// Return the database connection 
            return conn;
        }
    }
}
