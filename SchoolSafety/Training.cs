/*
 * Defines a training record that sqlite-net stores as a row in a Training table, along with a
 * small data-access class that reads and writes those rows through one shared SQLiteConnection.
 * Each Training object also holds display labels, which it fills in asynchronously when it is
 * constructed. TrainingDatabase has to be constructed before any query runs, because its
 * constructor opens the connection and ensures the table exists. After that, callers pass raw SQL
 * with positional string parameters to GetTraining to read rows, or to CustomTraining to run
 * statements whose results are discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http;
using Xamarin.Forms.Xaml;

using System.Net.NetworkInformation;

using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// sqlite-net maps every public get/set property to a column, so the label and Extra properties
    /// are persisted alongside the training data.
    /// </summary>
    public class Training
    {
        /// <summary>
        /// sqlite-net calls this constructor for each row it materializes, so every query result
        /// also schedules these label lookups.
        /// </summary>
        public Training()
        {
            // The lookups are queued on the main thread and awaited there, so the constructor
            // returns first and the label properties stay null until the queued work completes.
            Device.BeginInvokeOnMainThread(async () => {
                // Each lookup passes the page key "ViewTrainingDetails", the property's own name
                // and "Unknown" as its fallback.
                Lbl_List_TrainingFrom = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_TrainingFrom", "Unknown");
                Lbl_List_details_advocacy_training = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_details_advocacy_training", "Unknown");
                Lbl_List_whether_held_in_this_institution = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_whether_held_in_this_institution", "Unknown");
                Lbl_List_total_no_of_participants = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_total_no_of_participants", "Unknown");
                Lbl_List_no_of_male_participants = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_no_of_male_participants", "Unknown");
                Lbl_List_no_of_female_participants = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_no_of_female_participants", "Unknown");
                Lbl_List_no_of_third_gender_participants = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_no_of_third_gender_participants", "Unknown");
                Lbl_List_no_teaching_staff = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_no_teaching_staff", "Unknown");
                Lbl_List_no_of_non_teaching_staff = await App.LableTextAsync("ViewTrainingDetails", "Lbl_List_no_of_non_teaching_staff", "Unknown");
            });
        }

        /// <summary>
        /// Counts and dates are stored as strings, so the database does no numeric or date
        /// checking, and comparisons in SQL are textual.
        /// </summary>
        public string udise_code { get; set; }
        public string academic_year { get; set; }
        public string from_training_date { get; set; }
        public string to_training_date { get; set; }
        public string total_no_of_participants { get; set; }
        public string no_of_male_participants { get; set; }
        public string no_of_female_participants { get; set; }
        public string no_of_third_gender_participants { get; set; }
        public string no_teaching_staff { get; set; }
        public string no_of_non_teaching_staff { get; set; }
        public string annexure_i { get; set; }
        public string annexure_ii { get; set; }
        public string Extension1 { get; set; }
        public string Extension2 { get; set; }
        public string details_advocacy_training { get; set; }
        public string whether_held_in_this_institution { get; set; }
        public string ip_address { get; set; }
        public string mac_address { get; set; }
        public string IsSync { get; set; }
        public string training_id { get; set; }


        public string Lbl_List_TrainingFrom { get; set; }
        public string Lbl_List_details_advocacy_training { get; set; }
        public string Lbl_List_whether_held_in_this_institution { get; set; }
        public string Lbl_List_total_no_of_participants { get; set; }
        public string Lbl_List_no_of_male_participants { get; set; }
        public string Lbl_List_no_of_female_participants { get; set; }
        public string Lbl_List_no_of_third_gender_participants { get; set; }
        public string Lbl_List_no_teaching_staff { get; set; }
        public string Lbl_List_no_of_non_teaching_staff { get; set; }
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
    }

    public class TrainingDatabase
    {
        SQLiteConnection conn;
        /// <summary>
        /// GetConnection comes from the platform-registered ISQLite implementation. CreateTable
        /// then creates or extends the Training table to match the class's properties.
        /// </summary>
        public TrainingDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Training>();
        }

        /// <summary>
        /// The SQL uses ? placeholders that are filled in order from array. ToList runs the query
        /// at once rather than deferring it.
        /// </summary>
        public IEnumerable<Training> GetTraining(string Querryhere, params string[] array)
        {
            return (conn.Query<Training>(Querryhere, array)).ToList();
        }
        /// <summary>
        /// Returns "success" whenever Insert does not throw; if it fails, the exception goes to the
        /// caller.
        /// </summary>
        public string AddTraining(Training service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteTraining()
        {
            // Removes every row in the table, not one record. Query is used only to run the
            // statement.
            var query = conn.Query<Training>("delete from Training");
            return "success";
        }
        /// <summary>
        /// Runs any caller-supplied SQL with positional parameters, such as an update or delete.
        /// Any rows it maps are thrown away.
        /// </summary>
        public string CustomTraining(string Querryhere, string[] array)
        {
            conn.Query<Training>(Querryhere, array);
            return "success";
        }

    }
}
