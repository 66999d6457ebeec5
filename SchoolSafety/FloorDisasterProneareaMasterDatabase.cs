/*
 * Keeps the FloorDisasterProneareaMaster table in SQLite. The constructor opens the ISQLite
 * connection and creates the table first. The methods then query it with bound values, insert
 * single records, delete every row, or run custom statements.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class FloorDisasterProneareaMasterDatabase
    {
        SQLiteConnection conn;

        public FloorDisasterProneareaMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<FloorDisasterProneareaMaster>();
        }


        public IEnumerable<FloorDisasterProneareaMaster> GetFloorDisasterProneareaMaster(string Querryhere, params string[] array)
        {
            return conn.Query<FloorDisasterProneareaMaster>(Querryhere, array).ToList();
        }

        public string AddFloorDisasterProneareaMaster(FloorDisasterProneareaMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteFloorDisasterProneareaMaster()
        {
            conn.Query<FloorDisasterProneareaMaster>("delete from FloorDisasterProneareaMaster");
            return "success";
        }
        /// <summary>
        /// Unlike most of the other custom-statement methods, this one takes params. A statement
        /// without placeholders therefore needs no array argument.
        /// </summary>
        public string CustomFloorDisasterProneareaMaster(string Querryhere, params string[] array)
        {
            conn.Query<FloorDisasterProneareaMaster>(Querryhere, array);
            return "success";
        }
    }
}
