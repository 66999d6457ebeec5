/*
 * Gives access to the SafeArea_Master table. The constructor creates it if needed, and the methods
 * then query it with bound parameters, insert a row, run any statement, or empty it.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    #region


    public class SafeArea_MasterDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public SafeArea_MasterDatabase()
        {
            conn.CreateTable<SafeArea_Master>();

        }
        public IEnumerable<SafeArea_Master> GetSafeArea_Master(string Querryhere, string[] array)
        {
            return (from x in conn.Query<SafeArea_Master>(Querryhere, array)
                    select x).ToList();
        }
        public string AddSafeArea_Master(SafeArea_Master service)
        {
            conn.Insert(service);
            return "success";
        }
        /// <summary>
        /// Removes every row but keeps the table, so later inserts work without creating it again.
        /// </summary>
        public string DeleteSafeArea_Master()
        {
            conn.Query<SafeArea_Master>("delete from SafeArea_Master");
            return "success";
        }
        /// <summary>
        /// Binds parameters like GetSafeArea_Master but discards the result. It suits statements
        /// such as update or delete whose rows aren't needed.
        /// </summary>
        public string CustomSafeArea_Master(string Querryhere, string[] array)
        {
            conn.Query<SafeArea_Master>(Querryhere, array);
            return "success";
        }
    }
    #endregion
}
