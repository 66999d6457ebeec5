/*
 * Keeps DMCMembers rows in SQLite over the connection supplied by the ISQLite dependency service.
 * The constructor opens the connection and creates the table if it is missing, so it runs before
 * any query, insert or delete.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DMCMembersDatabase
    {
        SQLiteConnection conn;

        public DMCMembersDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DMCMembers>();
        }


        /// <summary>
        /// Here array is not params, so a query with no placeholders still needs an empty array
        /// passed in.
        /// </summary>
        public IEnumerable<DMCMembers> GetDMCMembers(string Querryhere, string[] array)
        {
            return conn.Query<DMCMembers>(Querryhere, array).ToList();
        }

        public string AddDMCMembers(DMCMembers service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDMCMembers()
        {
            conn.Query<DMCMembers>("delete from DMCMembers");
            return "success";
        }
        public string CustomDMCMembers(string Querryhere, string[] array)
        {
            conn.Query<DMCMembers>(Querryhere, array);
            return "success";
        }
    }
}
