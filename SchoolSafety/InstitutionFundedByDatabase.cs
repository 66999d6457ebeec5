/*
 * Keeps the funding body master in the local SQLite table InstitutionFundedBy, with English and
 * Hindi descriptions. InstitutionFundedByDatabase creates the table when constructed. It then adds
 * rows one by one, reads them by query and deletes them all in one statement.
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
    /// Funding body master with English and Hindi names.
    /// </summary>
    public class InstitutionFundedBy
    {
        public string institution_funded_by { get; set; }
        public string institution_funded_by_desc { get; set; }
        public string institution_funded_by_desc_hi { get; set; }
    }

    public class InstitutionFundedByDatabase
    {
        SQLiteConnection conn;
        public InstitutionFundedByDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<InstitutionFundedBy>();
        }

        public IEnumerable<InstitutionFundedBy> GetInstitutionFundedBy(string Querryhere, params string[] array)
        {
            return conn.Query<InstitutionFundedBy>(Querryhere, array).ToList();
        }

        public string AddInstitutionFundedBy(InstitutionFundedBy service)
        {
            // Nothing stops duplicates, because no key is declared. Inserting a master that is
            // already stored without clearing first leaves every entry twice.
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every funding body row.
        /// </summary>
        public string DeleteInstitutionFundedBy()
        {
            conn.Query<InstitutionFundedBy>("delete from InstitutionFundedBy");
            return "success";
        }
    }
}
