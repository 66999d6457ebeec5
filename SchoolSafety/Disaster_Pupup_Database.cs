/*
 * Holds the Disaster_Pupup table in SQLite. The constructor fetches the connection from the
 * ISQLite dependency service and creates the table. It must complete before the query, insert,
 * delete-all and custom-statement methods use that connection.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class Disaster_Pupup_Database
    {
        SQLiteConnection conn;

        public Disaster_Pupup_Database()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Disaster_Pupup>();
        }


        public IEnumerable<Disaster_Pupup> GetDisaster_Pupup(string Querryhere, params string[] array)
        {
            // Rows come back as Disaster_Pupup objects, with columns matched to properties by
            // name. Because the array is params, the caller can list the argument values directly.
            return conn.Query<Disaster_Pupup>(Querryhere, array).ToList();
        }

        public string AddDisaster_Pupup(Disaster_Pupup service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDisaster_Pupup()
        {
            conn.Query<Disaster_Pupup>("delete from Disaster_Pupup");
            return "success";
        }
        public string CustomDisaster_Pupup(string Querryhere, string[] array)
        {
            conn.Query<Disaster_Pupup>(Querryhere, array);
            return "success";
        }
    }
}
