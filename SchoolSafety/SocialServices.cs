/*
 * Two database wrappers store and query, through SQLite-net, the nearest-service records and the
 * entity-type master of the pop-up. Each wrapper creates its table when constructed and then runs
 * SQL that callers pass in. Reads copy the rows into a list, adds insert one object, deletes empty
 * the whole table, and the write methods return "success" without checking how many rows changed.
 * SQLite-net builds one SocialServices object for every row it reads, so each row read also queues
 * a label lookup on the main thread.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    public class SocialServicesDatabase
    {
        /// <summary>
        /// All database classes get their connection from the same platform service.
        /// </summary>
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public SocialServicesDatabase()
        {
            // CreateTable creates the table only when it is missing and keeps any rows already
            // there.
            conn.CreateTable<SocialServices>();
        }

        public IEnumerable<SocialServices> GetSocialServices(string Querryhere, params string[] array)
        {
            // The strings in array bind in order to the ? placeholders in the query; pass nothing
            // when the query has none.
            return (from x in conn.Query<SocialServices>(Querryhere, array)
                    select x).ToList();
        }

        public string AddSocialServices(SocialServices service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteSocialServices()
        {
            // Query is used here only to run the delete, and the empty list it returns is thrown
            // away.
            conn.Query<SocialServices>("delete from SocialServices");
            return "success";
        }
        /// <summary>
        /// Runs the given statement with positional parameters and discards the result.
        /// </summary>
        public string CustomSocialServices(string Querryhere, string[] array)
        {
            conn.Query<SocialServices>(Querryhere, array);
            return "success";
        }
    }

    /// <summary>
    /// Works on its own table, separate from SocialServicesDatabase.
    /// </summary>
    public class SocialServicePopUpDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public SocialServicePopUpDatabase()
        {
            // Every construction of this class repeats the table check, so building it more than
            // once is harmless.
            conn.CreateTable<SocialServicePopUp>();

        }
        public IEnumerable<SocialServicePopUp> GetSocialServicePopUp(string Querryhere, params string[] array)
        {
            return (from x in conn.Query<SocialServicePopUp>(Querryhere, array)
                    select x).ToList();
        }
        public string AddSocialServicePopUp(SocialServicePopUp service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteSocialServicePopUp()
        {
            conn.Query<SocialServicePopUp>("delete from SocialServicePopUp");
            return "success";
        }
        /// <summary>
        /// Same as CustomSocialServices, but runs against the pop-up table.
        /// </summary>
        public string CustomSocialServicePopUp(string Querryhere, string[] array)
        {
            conn.Query<SocialServicePopUp>(Querryhere, array);
            return "success";
        }
    }

    /// <summary>
    /// Nearest service (hospital, police, fire and so on) recorded by the school.
    /// </summary>
    public class SocialServices
    {
        public SocialServices()
        {
            // The lookup runs after the constructor returns, so the label properties are still
            // null when a new object is first read.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The four awaits run one after another, so the labels are filled in one at a
                // time.
                Lbl_Name = await App.LableTextAsync("View_Nearest_Information", "Lbl_Name", "Name");
                Lbl_Entity = await App.LableTextAsync("View_Nearest_Information", "Lbl_Entity", "Entity");
                Lbl_Contact_No = await App.LableTextAsync("View_Nearest_Information", "Lbl_Contact_No", "Contact No.");
                Lbl_Distance_In_KM = await App.LableTextAsync("View_Nearest_Information", "Lbl_Distance_In_KM", "Distance (in Km)");
            });
        }

        /// <summary>
        /// The class has no primary key attribute, so adding the same record twice stores two rows.
        /// </summary>
        public string udise_code { get; set; }
        public string SSID { get; set; }
        public string SSName { get; set; }
        public string adm_div { get; set; }
        public string name { get; set; }
        public string std { get; set; }
        public string tel_no { get; set; }
        public string distance { get; set; }

        /// <summary>
        /// These properties are public, so CreateTable also gives them columns in the table.
        /// </summary>
        public string Extra1 { get; set; }
        public string Lbl_Name { get; set; }
        public string Lbl_Entity { get; set; }
        public string Lbl_Contact_No { get; set; }
        public string Lbl_Distance_In_KM { get; set; }
    }

    /// <summary>
    /// Entity type master of the nearest information; SSID 6 lists its sub-entities split by '/'.
    /// </summary>
    public class SocialServicePopUp
    {
        /// <summary>
        /// Like SocialServices, this type has no key, so duplicate SSID rows can be stored.
        /// </summary>
        public string SSID { get; set; }
        public string SSName { get; set; }
    }
}
