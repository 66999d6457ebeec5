/*
 * Keeps the FloorHazardousitemMaster table in SQLite. The constructor gets the connection from the
 * ISQLite dependency service and ensures the table exists. Reads, single inserts, a delete of
 * every row, and custom statements then share that connection.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class FloorHazardousitemMasterDatabase
    {
        SQLiteConnection conn;

        public FloorHazardousitemMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<FloorHazardousitemMaster>();
        }


        public IEnumerable<FloorHazardousitemMaster> GetFloorHazardousitemMaster(string Querryhere, params string[] array)
        {
            // Placeholders in the query are bound from array in order, and the matching rows come
            // back as objects mapped by column name.
            return conn.Query<FloorHazardousitemMaster>(Querryhere, array).ToList();
        }

        public string AddFloorHazardousitemMaster(FloorHazardousitemMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteFloorHazardousitemMaster()
        {
            conn.Query<FloorHazardousitemMaster>("delete from FloorHazardousitemMaster");
            return "success";
        }
        public string CustomFloorHazardousitemMaster(string Querryhere, params string[] array)
        {
            conn.Query<FloorHazardousitemMaster>(Querryhere, array);
            return "success";
        }
    }
}
