/*
 * Holds a small lookup table of awareness activity options in local SQLite, each with an ID, a
 * name and a second-language name. The constructor opens the shared connection and creates the
 * table if needed. The other methods then read with bound parameters, append rows, clear the table
 * or run a caller-supplied statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
   public class AwarenessActivityMenu
    {
       
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
     public class AwarenessActivityMenuDatabase
    {
        SQLiteConnection conn;
        public AwarenessActivityMenuDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<AwarenessActivityMenu>();
        }

        public IEnumerable<AwarenessActivityMenu> GetAwarenessActivityMenu(String Querryhere, params string[] array)
        {
            return conn.Query<AwarenessActivityMenu>(Querryhere, array).ToList();
        }

        /// <summary>
        /// No key is declared, so inserting the same ID twice stores two rows; reloading the list
        /// without calling the delete method first duplicates entries.
        /// </summary>
        public string AddAwarenessActivityMenu(AwarenessActivityMenu service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteAwarenessActivityMenu()
        {

            conn.Query<AwarenessActivityMenu>("delete from AwarenessActivityMenu");
            return "success";
        }

        public string CustomAwarenessActivityMenu(String Querryhere, string[] array)
        {
            conn.Query<AwarenessActivityMenu>(Querryhere, array);
            return "success";
        }
    }
}
