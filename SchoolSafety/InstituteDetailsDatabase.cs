/*
 * Keeps the logged-in school's profile in the local SQLite table InstituteDetails, which App reads
 * at start when a login is stored. Every InstituteDetails object queues main-thread work that
 * fills its Lbl_List_ captions from App.LableTextAsync under the form ViewProfile. This happens
 * both when code builds the object and when a query row builds it. App.ListLanguageMaster should
 * therefore be loaded before rows are read, or the English defaults are used.
 * InstituteDetailsDatabase opens the shared connection and creates the table when constructed. It
 * then adds rows singly, reads them by query and clears them all at once.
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
    /// Institution profile of the logged-in school, filled from the server at login.
    /// </summary>
    public class InstituteDetails
    {
        public InstituteDetails()
        {
            // The captions are set only when this queued work runs, so just after construction
            // they can still be null. When no label row matches, each caption gets its default;
            // for example, Lbl_List_dist_cd becomes "District". LableTextAsync returns finished
            // tasks, so the awaits run straight through in order.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_dist_cd = await App.LableTextAsync("ViewProfile", "Lbl_List_dist_cd", "District");
                Lbl_List_blk_cd = await App.LableTextAsync("ViewProfile", "Lbl_List_blk_cd", "Block");
                Lbl_List_officeid_genpmis = await App.LableTextAsync("ViewProfile", "Lbl_List_officeid_genpmis", "Office ID (GENPMIS)");
                Lbl_List_institution_name = await App.LableTextAsync("ViewProfile", "Lbl_List_institution_name", "Institution Name");
                Lbl_List_institution_address = await App.LableTextAsync("ViewProfile", "Lbl_List_institution_address", "Address");
                Lbl_List_institution_pin_code = await App.LableTextAsync("ViewProfile", "Lbl_List_institution_pin_code", "PIN Code");
                Lbl_List_email_id = await App.LableTextAsync("ViewProfile", "Lbl_List_email_id", "Email");
                Lbl_List_institution_type = await App.LableTextAsync("ViewProfile", "Lbl_List_institution_type", "Institution Type");
                Lbl_List_institution_funded_by = await App.LableTextAsync("ViewProfile", "Lbl_List_institution_funded_by", "Funded By");
            });
        }

        public string udise_code { get; set; }
        public string state_cd { get; set; }
        public string dist_cd { get; set; }
        public string blk_cd { get; set; }
        public string institution_id { get; set; }
        public string institution_name { get; set; }
        public string institution_address { get; set; }
        public string institution_pin_code { get; set; }
        public string institution_type { get; set; }
        public string institution_funded_by { get; set; }
        public string email_id { get; set; }
        public string passwrd { get; set; }
        public string Hpasswrd { get; set; }
        public string mac_address { get; set; }
        public string latitude { get; set; }
        public string logitude { get; set; }
        public string officeid_genpmis { get; set; }
        public string passwrdupdated { get; set; }
        public string PasswordChange { get; set; }
        public string IsSync { get; set; }
        public string Extra10 { get; set; }

        /// <summary>
        /// These caption properties are public with getters and setters, so sqlite-net stores them
        /// as table columns as well. The text the queued lookup writes follows the language chosen
        /// in Preferences at the moment it runs.
        /// </summary>
        public string Lbl_List_dist_cd { get; set; }
        public string Lbl_List_blk_cd { get; set; }
        public string Lbl_List_officeid_genpmis { get; set; }
        public string Lbl_List_institution_name { get; set; }
        public string Lbl_List_institution_address { get; set; }
        public string Lbl_List_institution_pin_code { get; set; }
        public string Lbl_List_email_id { get; set; }
        public string Lbl_List_institution_type { get; set; }
        public string Lbl_List_institution_funded_by { get; set; }
    }

    public class InstituteDetailsDatabase
    {
        SQLiteConnection conn;
        public InstituteDetailsDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            // Runs for every new instance and creates the table only when it is absent, so callers
            // need no setup step before querying.
            conn.CreateTable<InstituteDetails>();
        }

        public IEnumerable<InstituteDetails> GetInstituteDetails(string Querryhere, params string[] array)
        {
            // Parameters in array bind in order to the ? placeholders. With no parameters, the
            // query text is run as it stands.
            return conn.Query<InstituteDetails>(Querryhere, array).ToList();
        }

        public string AddInstituteDetails(InstituteDetails service)
        {
            // No key is declared on InstituteDetails, so inserting the same school twice leaves
            // two rows. An insert error propagates as an exception, so "success" only means none
            // was thrown.
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every institute row.
        /// </summary>
        public string DeleteInstituteDetails()
        {
            // The delete runs through Query and its empty result list is dropped. "success" is
            // returned whatever the row count, zero included.
            conn.Query<InstituteDetails>("delete from InstituteDetails");
            return "success";
        }
    }
}
