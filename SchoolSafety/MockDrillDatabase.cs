/*
 * Keeps the school's mock drill reports in the local SQLite database reached through the
 * platform's ISQLite service. MockDrill holds one report's fields as strings, together with a set
 * of display labels that its constructor fetches on the main thread only after it has returned.
 * MockDrillDatabase opens the connection and ensures the table in its constructor. It then reads
 * with SQL given by the caller, inserts one report per call, or clears every report.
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
    /// Mock drill held by the school, with its three photos.
    /// </summary>
    public class MockDrill
    {
        /// <summary>
        /// The lookups are posted to the main thread and awaited one after another, so the
        /// constructor returns with every Lbl_List_ property still null, and they fill in later one
        /// by one. Each call passes ViewMockDrills, the property's own name and an English text.
        /// sqlite-net builds each row of a query through this constructor, so every row read posts
        /// its own thirteen lookups.
        /// </summary>
        public MockDrill()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_MockDrillDate = await App.LableTextAsync("ViewMockDrills", "Lbl_List_MockDrillDate", "Drill Date");
                Lbl_List_No_of_participating_students = await App.LableTextAsync("ViewMockDrills", "Lbl_List_No_of_participating_students", "Participating Students");
                Lbl_List_No_of_participating_teachers = await App.LableTextAsync("ViewMockDrills", "Lbl_List_No_of_participating_teachers", "Participating Teachers");
                Lbl_List_No_of_participating_no_teaching_staff = await App.LableTextAsync("ViewMockDrills", "Lbl_List_No_of_participating_no_teaching_staff", "Participating Non-Teaching Staff");
                Lbl_List_OtherActivityDuringDrill = await App.LableTextAsync("ViewMockDrills", "Lbl_List_OtherActivityDuringDrill", "Other Activities During Drill");
                Lbl_List_Steps_taken_before = await App.LableTextAsync("ViewMockDrills", "Lbl_List_Steps_taken_before", "Steps Taken Before");
                Lbl_List_Suggestions_for_improvement = await App.LableTextAsync("ViewMockDrills", "Lbl_List_Suggestions_for_improvement", "Suggestions for Improvement");
                Lbl_List_contact_person_name = await App.LableTextAsync("ViewMockDrills", "Lbl_List_contact_person_name", "Contact Person");
                Lbl_List_email_id = await App.LableTextAsync("ViewMockDrills", "Lbl_List_email_id", "Email");
                Lbl_List_std_code = await App.LableTextAsync("ViewMockDrills", "Lbl_List_std_code", "STD Code");
                Lbl_List_tel_no = await App.LableTextAsync("ViewMockDrills", "Lbl_List_tel_no", "Contact No.");
                Lbl_List_is_count_after_evacuation = await App.LableTextAsync("ViewMockDrills", "Lbl_List_is_count_after_evacuation", "Head Count After Evacuation");
                Lbl_List_is_debriefing_done = await App.LableTextAsync("ViewMockDrills", "Lbl_List_is_debriefing_done", "Debriefing Done");
            });
        }

        /// <summary>
        /// No property carries a key attribute, so the table has no primary key, and inserting the
        /// same drill_id twice keeps both rows.
        /// </summary>
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string drill_id { get; set; }
        public string drill_date { get; set; }
        /// <summary>
        /// Every field is a string, so the database does not check that a count or a date parses.
        /// </summary>
        public string No_of_participating_students { get; set; }
        public string No_of_participating_teachers { get; set; }
        public string No_of_participating_no_teaching_staff { get; set; }
        public string contact_person_name { get; set; }
        public string email_id { get; set; }
        public string std_code { get; set; }
        public string tel_no { get; set; }
        public string is_count_after_evacuation { get; set; }
        public string is_debriefing_done { get; set; }
        public string is_first_aid { get; set; }
        public string is_search_rescue { get; set; }
        public string OtherActivities { get; set; }
        public string Steps_taken_before { get; set; }
        public string Suggestions_for_improvement { get; set; }
        public string photo1 { get; set; }
        public string photo2 { get; set; }
        public string photo3 { get; set; }
        public string Extension1 { get; set; }
        public string Extension2 { get; set; }
        public string Extension3 { get; set; }
        public string mac_address { get; set; }

        /// <summary>
        /// CreateTable maps every public read-write property, so these labels become columns too.
        /// They are saved with each inserted drill, holding whatever had been fetched by then.
        /// </summary>
        public string Lbl_List_MockDrillDate { get; set; }
        public string Lbl_List_No_of_participating_students { get; set; }
        public string Lbl_List_No_of_participating_teachers { get; set; }
        public string Lbl_List_No_of_participating_no_teaching_staff { get; set; }
        public string Lbl_List_OtherActivityDuringDrill { get; set; }
        public string Lbl_List_Steps_taken_before { get; set; }
        public string Lbl_List_Suggestions_for_improvement { get; set; }
        public string Lbl_List_contact_person_name { get; set; }
        public string Lbl_List_email_id { get; set; }
        public string Lbl_List_std_code { get; set; }
        public string Lbl_List_tel_no { get; set; }
        public string Lbl_List_is_count_after_evacuation { get; set; }
        public string Lbl_List_is_debriefing_done { get; set; }
    }

    public class MockDrillDatabase
    {
        SQLiteConnection conn;
        public MockDrillDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<MockDrill>();
        }

        /// <summary>
        /// The rows sqlite-net returns are already a list; ToList copies it.
        /// </summary>
        public IEnumerable<MockDrill> GetMockDrill(string Querryhere, params string[] array)
        {
            return conn.Query<MockDrill>(Querryhere, array).ToList();
        }

        /// <summary>
        /// Always answers "success"; an insert that fails comes back as an exception from
        /// sqlite-net instead.
        /// </summary>
        public string AddMockDrill(MockDrill service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every mock drill row.
        /// </summary>
        public string DeleteMockDrill()
        {
            // The DELETE runs through Query, which executes it and yields no rows to map; the
            // empty result is dropped.
            conn.Query<MockDrill>("delete from MockDrill");
            return "success";
        }
    }
}
