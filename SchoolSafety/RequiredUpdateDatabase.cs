/*
 * Reads and changes the RequiredUpdate table, whose rows these queries select by MasterName and
 * whose UpdateY_N and LastUpdDtTm columns they set. FillRequiredUpdate also publishes the full
 * table through the static App.requiredUpdatesList.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    #region

    public class RequiredUpdateDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public RequiredUpdateDatabase()
        {
            conn.CreateTable<RequiredUpdate>();

        }
        public IEnumerable<RequiredUpdate> GetRequiredUpdate(string Querryhere)
        {
            return (from x in conn.Query<RequiredUpdate>(Querryhere)
                    select x).ToList();
        }
        /// <summary>
        /// Replaces App.requiredUpdatesList with every row of the table and returns that same list
        /// object, so code reading the static sees this latest load.
        /// </summary>
        public IEnumerable<RequiredUpdate> FillRequiredUpdate()
        {
            App.requiredUpdatesList = conn.Query<RequiredUpdate>("Select * from RequiredUpdate");
            return App.requiredUpdatesList;
        }
        public string AddRequiredUpdate(RequiredUpdate service)
        {
            conn.Insert(service);
            return "success";
        }
        public string UpdateDataDone(string mastername)
        {
            // Only the master of this name is marked done: LIKE with no wildcards, so only case may differ.
            conn.Query<RequiredUpdate>("update RequiredUpdate set UpdateY_N = 'N' where MasterName like ?", mastername);
            return "success";
        }
        /// <summary>
        /// param must hold three values in this order: the new LastUpdDtTm, the new UpdateY_N, then
        /// MasterName. For example, {t, "Y", "Schools"} sets both columns on rows whose MasterName
        /// is exactly "Schools".
        /// </summary>
        public string UpdateRequiredUpdate(string[] param)
        {
            conn.Query<RequiredUpdate>("update RequiredUpdate set LastUpdDtTm = ?, UpdateY_N = ? where MasterName = ?", param);
            return "success";
        }
        public string DeleteRequiredUpdate()
        {
            conn.Query<RequiredUpdate>("delete from RequiredUpdate");
            return "success";
        }
        /// <summary>
        /// Runs the given SQL text as is, with no bound parameters, and drops any rows it returns.
        /// </summary>
        public string custom(string query)
        {
            conn.Query<RequiredUpdate>(query);
            return "success";
        }
    }
    #endregion
}
