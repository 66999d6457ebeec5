/*
 * Keeps the stored login in the local SQLite table LoginData. App chooses its start page from it:
 * a school's tabs open only when this table has a row and the "udise" preference is set.
 * LoginDataDatabase creates the table on construction. It then adds, reads and clears rows, and
 * runs other statements through CustomLoginData.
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
    /// The stored login: school code, password and academic year.
    /// </summary>
    public class LoginData
    {
        public string Udise { get; set; }
        public string password { get; set; }
        public string AcademicYear { get; set; }
    }

    public class LoginDataDatabase
    {
        SQLiteConnection conn;
        public LoginDataDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<LoginData>();
        }

        public IEnumerable<LoginData> GetLoginData(string Querryhere, params string[] array)
        {
            return conn.Query<LoginData>(Querryhere, array).ToList();
        }

        public string AddLoginData(LoginData service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every login row.
        /// </summary>
        public string DeleteLoginData()
        {
            // With the table empty, ListLoginData has no rows at the next start, so App opens the
            // dashboard instead of the school's tabs.
            conn.Query<LoginData>("delete from LoginData");
            return "success";
        }

        public string CustomLoginData(string Querryhere, params string[] array)
        {
            // Runs any statement with its ? values bound in order, such as an update, and drops
            // the rows it returns. It reports "success" unless an exception is thrown.
            conn.Query<LoginData>(Querryhere, array);
            return "success";
        }
    }
}
