/*
 * Wraps SQLite access to the Progress_Value table. The constructor makes sure the table exists,
 * then callers read rows with their own parameterized SQL, insert single rows, or clear the whole
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    #region


    public class Progress_Value_Database
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public Progress_Value_Database()
        {
            conn.CreateTable<Progress_Value>();

        }
        /// <summary>
        /// Runs the caller's SQL with each ? bound in order to the array's strings and returns the
        /// rows as a list. The array is required, so pass an empty one when there are no
        /// placeholders.
        /// </summary>
        public IEnumerable<Progress_Value> GetProgress_Value(string Querryhere,string[] array)
        {
            return (from x in conn.Query<Progress_Value>(Querryhere, array)
                    select x).ToList();
        }
        
        public string AddProgress_Value(Progress_Value service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteProgress_Value()
        {
            conn.Query<Progress_Value>("delete from Progress_Value");
            return "success";
        }
    }
    #endregion
}
