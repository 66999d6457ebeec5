/*
 * Keeps districts in the local SQLite table DistrictMaster. Each DistrictMasterDatabase takes the
 * shared connection from the ISQLite service and creates the table before any call. App reads the
 * table ordered by dist_name when a stored login exists. Rows are added one at a time and removed
 * all at once, so the list is replaced by clearing it and inserting each row again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// District with English and Hindi names.
    /// </summary>
    public class DistrictMaster
    {
        public string dist_code { get; set; }
        public string dist_name { get; set; }
        public string dist_name_hi { get; set; }
    }

    public class DistrictMasterDatabase
    {
        SQLiteConnection conn;
        public DistrictMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DistrictMaster>();
        }

        /// <summary>
        /// The values in array bind in order to the ? placeholders of the query. For example,
        /// ("select * from DistrictMaster where dist_code = ?", "5") binds one value. The ToList
        /// result is a materialised list, not a lazy query.
        /// </summary>
        public IEnumerable<DistrictMaster> GetDistrictMaster(string Querryhere, params string[] array)
        {
            return conn.Query<DistrictMaster>(Querryhere, array).ToList();
        }

        public string AddDistrictMaster(DistrictMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every district row.
        /// </summary>
        public string DeleteDistrictMaster()
        {
            conn.Query<DistrictMaster>("delete from DistrictMaster");
            return "success";
        }
    }
}
