/*
 * Stores academic-year rows in a local SQLite table, using a connection obtained from the
 * platform's ISQLite service. The constructor must run first: it opens the connection and creates
 * the table if it is absent. The other methods then query, insert, clear or run raw SQL against
 * that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    public class AcademicYear
    {
        public string Academicyear { get; set; }
        public string Academicyearsession { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
    public class AcademicYearDatabase
    {
        SQLiteConnection conn;
        public AcademicYearDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<AcademicYear>();
        }

        /// <summary>
        /// Question marks in the query are bound in order to the array values. Result columns are
        /// mapped to properties by name and copied into a list.
        /// </summary>
        public IEnumerable<AcademicYear> GetAcademicYear(String Querryhere, params string[] array)
        {
            return conn.Query<AcademicYear>(Querryhere, array).ToList();
        }

        public string AddAcademicYear(AcademicYear service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteAcademicYear()
        {

            conn.Query<AcademicYear>("delete from AcademicYear");
            return "success";
        }

        public string CustomAcademicYear(String query)
        {

            conn.Query<AcademicYear>(query);
            return "success";
        }
    }
}
