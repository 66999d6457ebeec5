/*
 * Reads and writes Floor rows in SQLite over the ISQLite connection opened by the constructor,
 * which also creates the table if it is absent. Queries bind a params array.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class FloorDatabase
    {
        SQLiteConnection conn;

        public FloorDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Floor>();
        }


        public IEnumerable<Floor> GetFloor(string Querryhere, params string[] array)
        {
            return conn.Query<Floor>(Querryhere, array).ToList();
        }

        public string AddFloor(Floor service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteFloor()
        {
            conn.Query<Floor>("delete from Floor");
            return "success";
        }
        public string CustomFloor(string Querryhere, string[] array)
        {
            conn.Query<Floor>(Querryhere, array);
            return "success";
        }
    }
}
