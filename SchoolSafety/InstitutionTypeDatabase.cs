/*
 * Keeps the institution type master in the local SQLite table InstitutionType, with English and
 * Hindi descriptions. InstitutionTypeDatabase creates the table on construction. It then adds rows
 * singly, reads them by query and clears the whole table at once.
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
    /// Institution type master with English and Hindi names.
    /// </summary>
    public class InstitutionType
    {
        public string institution_type_id { get; set; }
        public string institution_type_desc { get; set; }
        public string institution_type_desc_hi { get; set; }
    }

    public class InstitutionTypeDatabase
    {
        SQLiteConnection conn;
        public InstitutionTypeDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<InstitutionType>();
        }

        public IEnumerable<InstitutionType> GetInstitutionType(string Querryhere, params string[] array)
        {
            // The values in array bind to the ? placeholders in order. The rows come back in table
            // order unless the query sets an order by.
            return conn.Query<InstitutionType>(Querryhere, array).ToList();
        }

        public string AddInstitutionType(InstitutionType service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every institution type row.
        /// </summary>
        public string DeleteInstitutionType()
        {
            conn.Query<InstitutionType>("delete from InstitutionType");
            return "success";
        }
    }
}
