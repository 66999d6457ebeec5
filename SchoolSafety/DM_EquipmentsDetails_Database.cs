/*
 * Provides access to the DM_EquipmentsDetails SQLite table. The constructor takes a connection
 * from the ISQLite dependency service and creates the table if it is missing. After that, rows are
 * read with parameterized SQL, inserted one object at a time, wiped, or changed by any custom
 * statement.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DM_EquipmentsDetails_Database
    {
        SQLiteConnection conn;

        public DM_EquipmentsDetails_Database()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DM_EquipmentsDetails>();
        }


        public IEnumerable<DM_EquipmentsDetails> GetDM_EquipmentsDetails(string Querryhere, params string[] array)
        {
            return conn.Query<DM_EquipmentsDetails>(Querryhere, array).ToList();
        }

        public string AddDM_EquipmentsDetails(DM_EquipmentsDetails service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDM_EquipmentsDetails()
        {
            // The delete is run through Query, which yields no rows here, so nothing is read back.
            conn.Query<DM_EquipmentsDetails>("delete from DM_EquipmentsDetails");
            return "success";
        }
        public string CustomDM_EquipmentsDetails(string Querryhere, string[] array)
        {
            conn.Query<DM_EquipmentsDetails>(Querryhere, array);
            return "success";
        }
    }
}
