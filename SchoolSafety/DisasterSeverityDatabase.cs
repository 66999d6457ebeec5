/*
 * Wraps the DisasterSeverity SQLite table. The constructor gets the ISQLite connection and creates
 * the table if absent. The methods then query with bound parameters, insert a single record,
 * delete every row, or run any other statement.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DisasterSeverityDatabase
    {
        SQLiteConnection conn;

        public DisasterSeverityDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DisasterSeverity>();
        }


        public IEnumerable<DisasterSeverity> GetDisasterSeverity(string Querryhere, params string[] array)
        {
            return conn.Query<DisasterSeverity>(Querryhere, array).ToList();
        }

        public string AddDisasterSeverity(DisasterSeverity service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDisasterSeverity()
        {
            // This removes all rows without a filter. Each method returns "success" once the
            // library call returns without throwing.
            conn.Query<DisasterSeverity>("delete from DisasterSeverity");
            return "success";
        }
        public string CustomDisasterSeverity(string Querryhere, string[] array)
        {
            conn.Query<DisasterSeverity>(Querryhere, array);
            return "success";
        }
    }
}
