/*
 * Stores StudentDetails records in SQLite. Construction ensures the table exists, and the methods
 * then read with caller SQL, add one record, clear the table, or run any statement.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    public class StudentDetailsDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();

        public StudentDetailsDatabase()
        {
            // Creates a StudentDetails and discards it; its only effect is the constructor's
            // queued caption lookups.
            new StudentDetails();
            conn.CreateTable<StudentDetails>();
        }

        public IEnumerable<StudentDetails> GetStudentDetails(string Querryhere, params string[] array)
        {
            return (from x in conn.Query<StudentDetails>(Querryhere, array)
                    select x).ToList();
        }

        public string AddStudentDetails(StudentDetails service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteStudentDetails()
        {
            conn.Query<StudentDetails>("delete from StudentDetails");
            return "success";
        }

        /// <summary>
        /// Returns "success" after the statement runs; an error from SQLite is thrown rather than
        /// reported in the string.
        /// </summary>
        public string CustomStudentDetails(string Querryhere, params string[] array)
        {
            conn.Query<StudentDetails>(Querryhere, array);
            return "success";
        }
    }
}
