/*
 * Serves dashboard rows listing districts, blocks and schools with a display value, read from
 * local SQLite in the language chosen in app preferences. The fill method is the main read path:
 * it picks English or second-language names in SQL, filters by district or block, and optionally
 * narrows the results by a search keyword. If the search query throws, it falls back to the same
 * query without the keyword filter. The other methods pass raw SQL through, append rows or clear
 * the table; the class must be constructed first so the connection and table exist.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class Dashboard_List
    {
        public string id { get; set; }
        public string dis_name { get; set; }
        public string dis_name_hi { get; set; }
        public string block_name { get; set; }
        public string block_name_hi { get; set; }
        public string udise_code { get; set; }
        public string institution_name { get; set; }
        public string institution_name_hi { get; set; }
        public string display_value_name { get; set; }
        public string display_value_name_hi { get; set; }
        public string display_value { get; set; }
        /// <summary>
        /// The _show fields are computed only by the fill method's query, from either the English
        /// or the second-language column. Rows returned by GetDashboard_List carry whatever the
        /// stored _show columns hold.
        /// </summary>
        public string dis_name_show { get; set; }
        public string block_name_show { get; set; }
        public string institution_name_show { get; set; }
        public string display_value_name_show { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
    public class Dashboard_ListDatabase
    {
        SQLiteConnection conn;
        public Dashboard_ListDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Dashboard_List>();
        }
        /// <summary>
        /// A row matches when its dis_name equals _dis_name or its block_name equals _block_name.
        /// With both left at their empty defaults, only rows whose district or block name is the
        /// empty string come back, and rows with NULL names never match an equality test in SQLite.
        /// </summary>
        public IEnumerable<Dashboard_List> FillDashboard_List(string _searchKeyword = "", string _dis_name = "", string _block_name = "")
        {
            List<Dashboard_List> list = new List<Dashboard_List>();
            // Any code other than "en" selects the second-language columns; when the preference is
            // unset, the English columns are used.
            string lang = Preferences.Get("LanguageCode", "en");
            String q = "Select *,(case when ? = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                       "(case when ? = 'en' then block_name else block_name_hi end)block_name_show," +
                       "(case when ? = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                       "(case when ? = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                       "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                       "from Dashboard_List where (dis_name =  ? or block_name = ?)";
            // A null keyword is not equal to "" and so takes the search path, where ?? turns it
            // into an empty string. The resulting pattern '%%' matches any non-null column, so
            // only the literal empty string skips the search.
            if (_searchKeyword != "")
            {
                Console.WriteLine("Select *,(case when '" + Preferences.Get("LanguageCode", "en") + "' = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                                  "(case when '" + Preferences.Get("LanguageCode", "en") + "' = 'en' then block_name else block_name_hi end)block_name_show," +
                                  "(case when '" + Preferences.Get("LanguageCode", "en") + "' = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                                  "(case when '" + Preferences.Get("LanguageCode", "en") + "' = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                                   "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                                  "from Dashboard_List where ((dis_name =  '" + _dis_name + "' or block_name = '" + _block_name + "') and " +
                                  "(display_value_name like '%" + _searchKeyword + "%' or institution_name_hi like '%" + _searchKeyword + "%' or " +
                                  "block_name like '%" + _searchKeyword + "%' or institution_name like '%" + _searchKeyword + "%' or " +
                                  "dis_name_show like '%" + _searchKeyword + "%');");
                try
                {
                    // Placeholders are bound strictly by position: four language values for the
                    // CASE columns, then the district and block names, then the keyword five times
                    // for the LIKE tests, eleven in all. Adding or reordering a condition requires
                    // the argument list to change with it. The || operator builds the '%keyword%'
                    // pattern in SQL, and SQLite's LIKE ignores case only for ASCII letters.
                    list = conn.Query<Dashboard_List>("Select *,(case when ? = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                                      "(case when ? = 'en' then block_name else block_name_hi end)block_name_show," +
                                      "(case when ? = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                                      "(case when ? = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                                      "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                                      "from Dashboard_List where ((dis_name =  ? or block_name = ?) and " +
                                      "(display_value_name like '%' || ? || '%' or institution_name_hi like '%' || ? || '%' or " +
                                      "block_name like '%' || ? || '%' or institution_name like '%' || ? || '%' or " +
                                      "dis_name_show like '%' || ? || '%'))",
                                      lang, lang, lang, lang, _dis_name ?? "", _block_name ?? "",
                                      _searchKeyword ?? "", _searchKeyword ?? "", _searchKeyword ?? "", _searchKeyword ?? "", _searchKeyword ?? ""
                    );
                }
                catch(Exception ex)
                {
                    // If the search query throws for any reason, the method still returns the
                    // district or block matches, just without keyword narrowing. The result alone
                    // does not show that the search failed.
                    list = conn.Query<Dashboard_List>("Select *,(case when ? = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                   "(case when ? = 'en' then block_name else block_name_hi end)block_name_show," +
                   "(case when ? = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                   "(case when ? = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                   "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                   "from Dashboard_List where (dis_name =  ? or block_name = ?)",
                   lang, lang, lang, lang, _dis_name ?? "", _block_name ?? ""
                   );
                }
            }
            else
            {
                {
                    q = "Select *,(case when ? = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                       "(case when ? = 'en' then block_name else block_name_hi end)block_name_show," +
                       "(case when ? = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                       "(case when ? = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                       "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                       "from Dashboard_List where (dis_name =  ? or block_name = ?)";
                }
                // Without a keyword, the query keeps only the district-or-block test. In every
                // branch, Extra4 is computed as 'True' when Extra5 holds a non-empty value and
                // 'False' when it is NULL or empty; for example, Extra5 'x' gives 'True'.
                list = conn.Query<Dashboard_List>("Select *,(case when ? = 'en' then dis_name else dis_name_hi end)dis_name_show," +
                       "(case when ? = 'en' then block_name else block_name_hi end)block_name_show," +
                       "(case when ? = 'en' then institution_name else institution_name_hi end)institution_name_show," +
                       "(case when ? = 'en' then display_value_name else display_value_name_hi end)display_value_name_show," +
                       "(case ifnull(Extra5,'') when '' then 'False' else 'True' end)Extra4 " +
                       "from Dashboard_List where (dis_name =  ? or block_name = ?)",
                       lang, lang, lang, lang, _dis_name ?? "", _block_name ?? ""
                       );
            }

            return list;
        }

        public IEnumerable<Dashboard_List> GetDashboard_List(String Querryhere, string[] array)
        {
            return conn.Query<Dashboard_List>(Querryhere, array).ToList();
        }

        /// <summary>
        /// Every public property maps to a column, so the _show fields and Extra columns are stored
        /// exactly as they are set on the object.
        /// </summary>
        public string AddDashboard_List(Dashboard_List service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteDashboard_List()
        {

            conn.Query<Dashboard_List>("delete from Dashboard_List");
            return "success";
        }
    }
}
