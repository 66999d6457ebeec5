/*
 * Keeps the ReliefShelters table. Construction ensures the table exists, after which rows are read
 * or changed through caller-supplied SQL, inserted one at a time, or all deleted.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;


namespace SchoolSafety
{
    public class ReliefSheltersDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public ReliefSheltersDatabase()
        {
            conn.CreateTable<ReliefShelters>();

        }
        /// <summary>
        /// Because of params, callers can list bound values inline or pass none; each ? takes the
        /// next value in order.
        /// </summary>
        public IEnumerable<ReliefShelters> GetReliefShelters(string Querryhere, params string[] array)
        {
            return (from x in conn.Query<ReliefShelters>(Querryhere, array)
                    select x).ToList();
        }
        public string AddReliefShelters(ReliefShelters service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteReliefShelters()
        {
            conn.Query<ReliefShelters>("delete from ReliefShelters");
            return "success";
        }
        /// <summary>
        /// Runs any statement, such as an update or delete, and drops its result; an error is
        /// thrown rather than returned.
        /// </summary>
        public string CustomReliefShelters(string Querryhere, string[] array)
        {
            conn.Query<ReliefShelters>(Querryhere, array);
            return "success";
        }
    }
}
