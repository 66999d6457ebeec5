/*
 * Owns the StaffDetails table. The constructor creates it when absent, and the methods read rows
 * with caller SQL, insert one record, delete all rows, or run any other statement.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    public class StaffDetailsDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public StaffDetailsDatabase()
        {
            conn.CreateTable<StaffDetails>();

        }
        /// <summary>
        /// sqlite-net builds each returned row through StaffDetails' constructor, so every row read
        /// also queues that row's caption lookups.
        /// </summary>
        public IEnumerable<StaffDetails> GetStaffDetails(string Querryhere, params string[] array)
        {
            return (from x in conn.Query<StaffDetails>(Querryhere, array)
                    select x).ToList();
        }
        public string AddStaffDetails(StaffDetails service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteStaffDetails()
        {
            conn.Query<StaffDetails>("delete from StaffDetails");
            return "success";
        }
        public string CustomStaffDetails(string Querryhere, params string[] array)
        {
            conn.Query<StaffDetails>(Querryhere, array);
            return "success";
        }
    }
}
