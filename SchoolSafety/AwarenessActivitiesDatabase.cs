/*
 * Keeps records of school awareness activities in a local SQLite table and attaches localised list
 * labels to each record. The database class opens the shared connection and creates the table in
 * its constructor. Reads bind positional parameters and return a list, while inserts, clearing and
 * custom statements each return the fixed string "success". The label properties are ordinary
 * columns, so whatever they hold at insert time is stored as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
   public class AwarenessActivities
    {
       
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string Awareness_activity_conduction_date { get; set; }
        public string conducted_for_id { get; set; }
        public string Strength_of_participants { get; set; }
        public string awareness_id { get; set; }
        public string Photo_1 { get; set; }
        public string photo_2 { get; set; }
        public string Extension1 { get; set; }
        public string Extension2 { get; set; }
        public string ip_address { get; set; }
        public string mac_address { get; set; }
        public string UploadFile1 { get; set; }
        public string UploadFile2 { get; set; }

        public string Lbl_List_ActivityDate { get; set; } 
            public string Lbl_List_ActivityConductedFor { get; set; }
        public string Lbl_List_Strength_of_participants { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
        public string Extra7 { get; set; }
        public string Extra8 { get; set; }
        public string Extra9 { get; set; }
        public string Extra10 { get; set; }
        /// <summary>
        /// The three label lookups are queued to the main thread and awaited one after another. The
        /// constructor therefore returns with the labels still null, and they fill in later, so
        /// code reading them right after construction sees null.
        /// </summary>
        public AwarenessActivities()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_ActivityDate = await App.LableTextAsync("ViewAwarenessActivities", "Lbl_List_ActivityDate", "Unknown");
                Lbl_List_ActivityConductedFor = await App.LableTextAsync("ViewAwarenessActivities", "Lbl_List_ActivityConductedFor", "Unknown");
                Lbl_List_Strength_of_participants = await App.LableTextAsync("ViewAwarenessActivities", "Lbl_List_Strength_of_participants", "Unknown");
            });
        }
    }
     public class AwarenessActivitiesDatabase
    {
        SQLiteConnection conn;
        public AwarenessActivitiesDatabase()
        {
            var ba = new AwarenessActivities();
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<AwarenessActivities>();
        }

        public IEnumerable<AwarenessActivities> GetAwarenessActivities(String Querryhere, params string[] array)
        {
            return conn.Query<AwarenessActivities>(Querryhere, array).ToList();
        }

        /// <summary>
        /// No primary key is declared on the row type, so each call appends a row even if an
        /// identical record already exists.
        /// </summary>
        public string AddAwarenessActivities(AwarenessActivities service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteAwarenessActivities()
        {

            conn.Query<AwarenessActivities>("delete from AwarenessActivities");
            return "success";
        }

        /// <summary>
        /// Unlike the Get method, this takes no params array, so callers must pass an array
        /// explicitly. Any rows the statement yields are discarded, and "success" only means no
        /// exception was thrown.
        /// </summary>
        public string CustomAwarenessActivities(String Querryhere, string[] array)
        {
            conn.Query<AwarenessActivities>(Querryhere, array);
            return "success";
        }
    }
}
