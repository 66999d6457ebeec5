/*
 * Manages the StructuredMitigation table. It creates the table on construction, then queries,
 * inserts, runs arbitrary statements, or deletes all rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    #region

    public class StructuredMitigationDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public StructuredMitigationDatabase()
        {
            conn.CreateTable<StructuredMitigation>();
        }
        /// <summary>
        /// Binds the array's strings to the query's ? marks in order and returns the rows as a
        /// list. Callers must pass an array, possibly empty.
        /// </summary>
        public IEnumerable<StructuredMitigation> GetStructuredMitigation(string Querryhere, string[] array)
        {
            return (from x in conn.Query<StructuredMitigation>(Querryhere, array)
                    select x).ToList();
        }
        public string AddStructuredMitigation(StructuredMitigation service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteStructuredMitigation()
        {
            conn.Query<StructuredMitigation>("delete from StructuredMitigation");
            return "success";
        }
        public string CustomStructuredMitigation(string Querryhere, string[] array)
        {
            conn.Query<StructuredMitigation>(Querryhere, array);
            return "success";
        }
        /// <summary>
        /// Gives the same result as GetStructuredMitigation, but params lets callers pass values
        /// inline. For example, a query with one ? takes one trailing string argument.
        /// </summary>
        public IEnumerable<StructuredMitigation> CustomStructuredMitigationList(string Querryhere, params string[] array)
        {
            return (from x in conn.Query<StructuredMitigation>(Querryhere, array)
                    select x).ToList();
        }
    }
    #endregion
}
