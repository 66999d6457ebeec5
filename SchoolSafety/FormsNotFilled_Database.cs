/*
 * Handles the FormsNotFilled SQLite table with only a query, an insert and a delete of all rows;
 * it has no custom-statement method. The constructor opens the ISQLite connection and creates the
 * table first.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class FormsNotFilled_Database
    {
        SQLiteConnection conn;

        public FormsNotFilled_Database()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<FormsNotFilled>();
        }


        /// <summary>
        /// array is not params here, so callers must always pass one, even an empty one.
        /// </summary>
        public IEnumerable<FormsNotFilled> GetFormsNotFilled(string Querryhere, string[] array)
        {
            return conn.Query<FormsNotFilled>(Querryhere, array).ToList();
        }

        public string AddFormsNotFilled(FormsNotFilled service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteFormsNotFilled()
        {
            conn.Query<FormsNotFilled>("delete from FormsNotFilled");
            return "success";
        }
    }
}
