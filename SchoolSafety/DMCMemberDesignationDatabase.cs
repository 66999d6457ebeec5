/*
 * Stores DMCMemberDesignation records in a SQLite table reached through the platform ISQLite
 * dependency service. The constructor must run first, because it opens the connection and creates
 * the table if it is absent. Reads and writes then all go through that one connection.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DMCMemberDesignationDatabase
    {
        SQLiteConnection conn;

        public DMCMemberDesignationDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<DMCMemberDesignation>();
        }


        public IEnumerable<DMCMemberDesignation> GetDMCMemberDesignation(string Querryhere, params string[] array)
        {
            // The query's ? placeholders are bound in order from array. A call with no extra
            // arguments passes an empty params array.
            return conn.Query<DMCMemberDesignation>(Querryhere, array).ToList();
        }

        public string AddDMCMemberDesignation(DMCMemberDesignation service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteDMCMemberDesignation()
        {
            conn.Query<DMCMemberDesignation>("delete from DMCMemberDesignation");
            return "success";
        }
        public string CustomDMCMemberDesignation(string Querryhere, string[] array)
        {
            conn.Query<DMCMemberDesignation>(Querryhere, array);
            return "success";
        }
    }
}
