/*
 * Reads and maintains dashboard count tiles in local SQLite; each row carries two sets of id,
 * name, count and visibility strings. The fill method returns at most nine rows, with a display
 * name chosen by the language preference. The other methods pass raw SQL through, append rows and
 * clear the table, after the constructor has opened the connection and created the table.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class Dashboard_Count
    {
        public string id { get; set; }
        public string displayName { get; set; }
        public string displayName_hi { get; set; }
        public string count { get; set; }
        public string label_to_show { get; set; }
        public string is_visible { get; set; }
        public string id1 { get; set; }
        public string displayName1 { get; set; }
        public string displayName_hi1 { get; set; }
        public string count1 { get; set; }
        public string label_to_show1 { get; set; }
        public string is_visible1 { get; set; }
        public string grid_to_show { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
    public class Dashboard_CountDatabase
    {
        SQLiteConnection conn;
        public Dashboard_CountDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Dashboard_Count>();
        }
        public IEnumerable<Dashboard_Count> FillDashboard_Count()
        {

            // The language code is bound to the single placeholder: for "en" the computed Extra1
            // is displayName, and for any other code it is displayName_hi. With no ORDER BY, which
            // nine rows come back and in what order follows SQLite's scan order rather than any
            // column.
            var list = conn.Query<Dashboard_Count>("Select *,(case when ? = 'en' then displayName else displayName_hi end)Extra1 from Dashboard_Count LIMIT 9", Preferences.Get("LanguageCode", "en"));
            var display = new List<Dashboard_Count>();
            return list;
        }

        public IEnumerable<Dashboard_Count> GetDashboard_Count(String Querryhere, string[] array)
        {
            return conn.Query<Dashboard_Count>(Querryhere, array).ToList();
        }

        public string AddDashboard_Count(Dashboard_Count service)
        {
            conn.Insert(service);
            return "success";
        }
        /// <summary>
        /// Removes every row, after which the fill method returns an empty list.
        /// </summary>
        public string DeleteDashboard_Count()
        {

            conn.Query<Dashboard_Count>("delete from Dashboard_Count");
            return "success";
        }
    }
}
