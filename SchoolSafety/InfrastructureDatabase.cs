/*
 * Provides SQLite access to the Infrastructure table the same way IECMasterDatabase does, through
 * caller-supplied SQL with positional parameters, inserts, and a delete of every row.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
 
namespace SchoolSafety
{
    public class InfrastructureDatabase
    {
        SQLite.SQLiteConnection conn;

        public InfrastructureDatabase()
        {
            // The table is created on construction if it is missing, so any method can be called
            // right after the constructor.
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Infrastructure>();
        }

        public IEnumerable<Infrastructure> GetInfrastructure(string Querryhere, params string[] array)
        {
            return conn.Query<Infrastructure>(Querryhere, array).ToList();
        }

        public string AddInfrastructure(Infrastructure service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteInfrastructure()
        {
            // The delete runs through Query even though it returns no rows, and it still removes
            // all records.
            conn.Query<Infrastructure>("delete from Infrastructure");
            return "success";
        }

        public string CustomInfrastructure(string Querryhere, string[] array)
        {
            conn.Query<Infrastructure>(Querryhere, array);
            return "success";
        }
    }
}
