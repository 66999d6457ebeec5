/*
 * Stores non-structural mitigation records in the local SQLite database obtained from the
 * platform's ISQLite service. Each record names a building, a floor, an area and a falling hazard,
 * with the action taken and a photo. The database class opens the connection and ensures the table
 * when constructed, then runs SQL given by the caller, inserts single records, or clears the
 * table.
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
    /// Non-structural mitigation of one floor of a building.
    /// </summary>
    public class Non_StructuredMitigation
    {
        /// <summary>
        /// With no key attribute the table has no primary key, so nothing forces udise_code,
        /// building_id and floor_id together to be unique.
        /// </summary>
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string building_id { get; set; }
        public string floor_id { get; set; }
        public string dp_area_id { get; set; }
        public string AreaDetails { get; set; }
        public string falling_hazards_id { get; set; }
        public string falling_hazards_Details { get; set; }
        public string whether_non_structural_mitigation_action_taken { get; set; }
        public string non_structural_mitigation_action_taken_description { get; set; }
        public string Photo1 { get; set; }
        public string uploadfile1 { get; set; }
    }

    public class Non_StructuredMitigationDatabase
    {
        SQLiteConnection conn;
        public Non_StructuredMitigationDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Non_StructuredMitigation>();
        }

        public IEnumerable<Non_StructuredMitigation> GetNon_StructuredMitigation(string Querryhere, params string[] array)
        {
            return conn.Query<Non_StructuredMitigation>(Querryhere, array).ToList();
        }

        public string AddNon_StructuredMitigation(Non_StructuredMitigation service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every non-structural mitigation row.
        /// </summary>
        public string DeleteNon_StructuredMitigation()
        {
            // The delete has no WHERE clause, so it removes every row. "success" is returned
            // whatever the row count, even zero.
            conn.Query<Non_StructuredMitigation>("delete from Non_StructuredMitigation");
            return "success";
        }
    }
}
