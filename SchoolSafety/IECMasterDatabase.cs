/*
 * Wraps the SQLite connection for the IECMaster table, running caller-supplied SQL with positional
 * parameters. Each method returns "success" unless the connection throws.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
 
namespace SchoolSafety
{
    public class IECMasterDatabase
    {
        SQLite.SQLiteConnection conn;

        public IECMasterDatabase()
        {
            // Each instance takes a connection from the platform ISQLite service and creates the
            // table, which sqlite-net does only when the table is missing.
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<IECMaster>();
        }

        public IEnumerable<IECMaster> GetIECMaster(string Querryhere, params string[] array)
        {
            return conn.Query<IECMaster>(Querryhere, array).ToList();
        }

        public string AddIECMaster(IECMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteIECMaster()
        {
            // Query runs this statement even though it returns no rows, removing every record.
            conn.Query<IECMaster>("delete from IECMaster");
            return "success";
        }

        public string CustomIECMaster(string Querryhere, string[] array)
        {
            conn.Query<IECMaster>(Querryhere, array);
            return "success";
        }
    }
}
