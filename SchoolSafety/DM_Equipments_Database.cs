/*
 * Manages the DM_Equipments SQLite table. The constructor sets up the connection and the table.
 * The other methods then do reads bound from a params array, single inserts, a full clear, and
 * free-form statements.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DM_Equipments_Database
    {
        SQLiteConnection conn;

        public DM_Equipments_Database()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DM_Equipments>();
        }


        public IEnumerable<DM_Equipments> GetDM_Equipments(string Querryhere, params string[] array)
        {
            return conn.Query<DM_Equipments>(Querryhere, array).ToList();
        }

        public string AddDM_Equipments(DM_Equipments service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDM_Equipments()
        {
            conn.Query<DM_Equipments>("delete from DM_Equipments");
            return "success";
        }
        public string CustomDM_Equipments(string Querryhere, string[] array)
        {
            // Any result rows are discarded. The caller only learns of a failure through an
            // exception.
            conn.Query<DM_Equipments>(Querryhere, array);
            return "success";
        }
    }
}
