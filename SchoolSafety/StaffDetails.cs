/*
 * Models one school's staff record, with teaching and non-teaching counts and details stored as
 * strings, and on creation loads the captions shown beside each field. Every public get/set
 * property, captions and Extra fields included, is mapped by sqlite-net to a column of the
 * StaffDetails table. The constructor only queues the caption lookups on the main thread. A new
 * object's Lbl_ properties therefore stay unset until those awaited calls complete in order.
 */
using System;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class StaffDetails
    {
        /// <summary>
        /// Construction is synchronous and never waits for the captions, so code reading Lbl_
        /// values straight after new StaffDetails() may still see null.
        /// </summary>
        public StaffDetails()
        {
            // The lookups run one at a time, each awaited before the next starts, so all 18 take
            // as long as their sum. An exception in one leaves every later caption unset.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Every call passes the "ViewStaff" key and the name of the property it fills.
                // Adding a caption therefore means adding both a Lbl_ property and a matching line
                // here.
                Lbl_List_TeachingStaff = await App.LableTextAsync("ViewStaff", "Lbl_List_TeachingStaff", "Unknown");
                Lbl_List_male_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_male_teaching_st_no", "Unknown");
                Lbl_List_female_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_female_teaching_st_no", "Unknown");
                Lbl_List_third_gender_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_third_gender_teaching_st_no", "Unknown");
                Lbl_List_total_teaching_staff_no = await App.LableTextAsync("ViewStaff", "Lbl_List_total_teaching_staff_no", "Unknown");
                Lbl_List_specially_abled_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_specially_abled_teaching_st_no", "Unknown");
                Lbl_List_specially_abled_teaching_st_details = await App.LableTextAsync("ViewStaff", "Lbl_List_specially_abled_teaching_st_details", "Unknown");
                Lbl_List_medication_required_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_medication_required_teaching_st_no", "Unknown");
                Lbl_List_medication_required_teaching_st_details = await App.LableTextAsync("ViewStaff", "Lbl_List_medication_required_teaching_st_details", "Unknown");
                // From here the same pattern fills the non-teaching captions, starting with
                // Lbl_List_NonTeachingStaff.
                Lbl_List_NonTeachingStaff = await App.LableTextAsync("ViewStaff", "Lbl_List_NonTeachingStaff", "Unknown");
                Lbl_List_male_non_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_male_non_teaching_st_no", "Unknown");
                Lbl_List_female_non_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_female_non_teaching_st_no", "Unknown");
                Lbl_List_third_gender_non_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_third_gender_non_teaching_st_no", "Unknown");
                Lbl_List_total_non_teaching_staff_no = await App.LableTextAsync("ViewStaff", "Lbl_List_total_non_teaching_staff_no", "Unknown");
                Lbl_List_specially_abled_non_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_specially_abled_non_teaching_st_no", "Unknown");
                Lbl_List_specially_abled_non_teaching_st_details = await App.LableTextAsync("ViewStaff", "Lbl_List_specially_abled_non_teaching_st_details", "Unknown");
                Lbl_List_medication_required_non_teaching_st_no = await App.LableTextAsync("ViewStaff", "Lbl_List_medication_required_non_teaching_st_no", "Unknown");
                Lbl_List_medication_required_non_teaching_st_details = await App.LableTextAsync("ViewStaff", "Lbl_List_medication_required_non_teaching_st_details", "Unknown");
            });
        }
        //Academic
        public string institution_name { get; set; }
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        //StaffTeachingCount
        public string total_teaching_staff_no { get; set; }
        /// <summary>
        /// The total is stored apart from the male, female and third-gender counts, and nothing in
        /// this class derives it from them or checks the sum. For example, 5, 4 and 1 beside a
        /// total of 12 would be kept as is.
        /// </summary>
        public string male_teaching_st_no { get; set; }
        public string female_teaching_st_no { get; set; }
        public string third_gender_teaching_st_no { get; set; }
        public string specially_abled_teaching_st_no { get; set; }
        /// <summary>
        /// Each specially-abled and medication-required count has a matching free-text details
        /// string.
        /// </summary>
        public string specially_abled_teaching_st_details { get; set; }
        public string medication_required_teaching_st_no { get; set; }
        public string medication_required_teaching_st_details { get; set; }
        public string TS_Upload_PDF { get; set; }

        //StaffNonTeachingCount
        public string total_non_teaching_staff_no { get; set; }
        /// <summary>
        /// Same layout as the teaching block, with its own total, details fields and NS_Upload_PDF.
        /// </summary>
        public string male_non_teaching_st_no { get; set; }
        public string female_non_teaching_st_no { get; set; }
        public string third_gender_non_teaching_st_no { get; set; }
        public string specially_abled_non_teaching_st_no { get; set; }
        public string specially_abled_non_teaching_st_details { get; set; }
        public string medication_required_non_teaching_st_no { get; set; }
        public string medication_required_non_teaching_st_details { get; set; }
        public string NS_Upload_PDF { get; set; }

        //Admin Details
        public string ip_address { get; set; }
        /// <summary>
        /// ip_address, mac_address and IsSync are stored as strings like the rest; this class never
        /// sets them.
        /// </summary>
        public string mac_address { get; set; }
        public string IsSync { get; set; }

        #region Labels
        /// <summary>
        /// One caption per field, set only by the constructor's lookups. As public get/set
        /// properties, they are also written to and read back from table columns.
        /// </summary>
        public string Lbl_List_TeachingStaff { get; set; }
        public string Lbl_List_male_teaching_st_no { get; set; }
        public string Lbl_List_female_teaching_st_no { get; set; }
        public string Lbl_List_third_gender_teaching_st_no { get; set; }
        public string Lbl_List_total_teaching_staff_no { get; set; }
        public string Lbl_List_specially_abled_teaching_st_no { get; set; }
        public string Lbl_List_specially_abled_teaching_st_details { get; set; }
        public string Lbl_List_medication_required_teaching_st_no { get; set; }
        public string Lbl_List_medication_required_teaching_st_details { get; set; }
        public string Lbl_List_NonTeachingStaff { get; set; }
        public string Lbl_List_male_non_teaching_st_no { get; set; }
        public string Lbl_List_female_non_teaching_st_no { get; set; }
        public string Lbl_List_third_gender_non_teaching_st_no { get; set; }
        public string Lbl_List_total_non_teaching_staff_no { get; set; }
        public string Lbl_List_specially_abled_non_teaching_st_no { get; set; }
        public string Lbl_List_specially_abled_non_teaching_st_details { get; set; }
        public string Lbl_List_medication_required_non_teaching_st_no { get; set; }
        public string Lbl_List_medication_required_non_teaching_st_details { get; set; }
        #endregion

        #region ExtraVariables
        /// <summary>
        /// Nineteen more string properties, each mapped to its own column; nothing in this class
        /// assigns them.
        /// </summary>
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
        public string Extra11 { get; set; }
        public string Extra12 { get; set; }
        public string Extra13 { get; set; }
        public string Extra14 { get; set; }
        public string Extra15 { get; set; }
        public string Extra16 { get; set; }
        public string Extra17 { get; set; }
        public string Extra18 { get; set; }
        public string Extra19 { get; set; }
        #endregion
    }
}
