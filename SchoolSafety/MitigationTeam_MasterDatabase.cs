/*
 * Stores mitigation team types, each an ID with an English name NM and a Hindi name NM_hi, in the
 * local SQLite database that the platform's ISQLite service opens. The constructor gets that
 * connection and makes sure the table exists. Reads then run SQL given by the caller, and writes
 * insert one row per call or clear the table.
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
    /// Mitigation team type master with English and Hindi names.
    /// </summary>
    public class MitigationTeam_Master
    {
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
    }

    public class MitigationTeam_MasterDatabase
    {
        SQLiteConnection conn;
        public MitigationTeam_MasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<MitigationTeam_Master>();
        }

        /// <summary>
        /// Each string in array binds, in order, to a ? in the query; for example ("select * from
        /// MitigationTeam_Master where ID = ?", "3").
        /// </summary>
        public IEnumerable<MitigationTeam_Master> GetMitigationTeam_Master(string Querryhere, params string[] array)
        {
            return conn.Query<MitigationTeam_Master>(Querryhere, array).ToList();
        }

        public string AddMitigationTeam_Master(MitigationTeam_Master service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every mitigation team type row.
        /// </summary>
        public string DeleteMitigationTeam_Master()
        {
            conn.Query<MitigationTeam_Master>("delete from MitigationTeam_Master");
            return "success";
        }
    }
}
