/*
 * Saves per-school, per-year checklist answers in local SQLite. Each row pairs a checklist item's
 * ID and names with a yes_no value and an isSync string. The constructor prepares the connection
 * and table; reads bind positional parameters, and the custom method runs updates or other
 * statements whose rows are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
   public class CheckList
    {
       
        public string udise_cd { get; set; }
        public string academic_yr { get; set; }
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
        public string yes_no { get; set; }
        public string isSync { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
    }
     public class CheckListDatabase
    {
        SQLiteConnection conn;
        public CheckListDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<CheckList>();
        }

        public IEnumerable<CheckList> GetCheckList(String Querryhere, params string[] array)
        {
            return conn.Query<CheckList>(Querryhere, array).ToList();
        }

        /// <summary>
        /// Each call appends a new row because no key is declared, so saving the same item twice
        /// for one school and year leaves two rows.
        /// </summary>
        public string AddCheckList(CheckList service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteCheckList()
        {

            conn.Query<CheckList>("delete from CheckList");
            return "success";
        }

        public string CustomCheckList(String Querryhere, string[] array)
        {
            conn.Query<CheckList>(Querryhere, array);
            return "success";
        }
    }
}
