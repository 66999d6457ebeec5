/*
 * Stores Disaster_Severity_Popup rows in SQLite. The constructor obtains the shared ISQLite
 * connection and creates the table if it does not exist. Callers then read rows by passing SQL
 * with ? placeholders and values, insert one record at a time, clear the table, or run an
 * arbitrary statement.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class Disaster_Severity_Popup_Database
    {
        SQLiteConnection conn;

        public Disaster_Severity_Popup_Database()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Disaster_Severity_Popup>();
        }


        public IEnumerable<Disaster_Severity_Popup> GetDisaster_Severity_Popup(string Querryhere, params string[] array)
        {
            return conn.Query<Disaster_Severity_Popup>(Querryhere, array).ToList();
        }

        public string AddDisaster_Severity_Popup(Disaster_Severity_Popup service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDisaster_Severity_Popup()
        {
            conn.Query<Disaster_Severity_Popup>("delete from Disaster_Severity_Popup");
            return "success";
        }
        public string CustomDisaster_Severity_Popup(string Querryhere, string[] array)
        {
            // The statement can be of any kind. Its results are not returned, only the fixed
            // "success" text.
            conn.Query<Disaster_Severity_Popup>(Querryhere, array);
            return "success";
        }
    }
}
