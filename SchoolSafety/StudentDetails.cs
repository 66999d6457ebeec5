/*
 * Models one school's student counts and details as strings, plus captions for eleven of its
 * fields looked up under the "ViewStudent" key. As with the other models, each public get/set
 * property, captions and Extra fields included, becomes a column when sqlite-net maps the type.
 * The constructor posts the lookups to the main thread and returns before any caption is set.
 */
using System;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class StudentDetails
    {
        public StudentDetails()
        {
            // The lookups are awaited one by one, so they finish in the listed order, and an
            // exception in one stops those after it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                //Students Count
                Lbl_List_male_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_male_students_no", "Unknown");
                Lbl_List_female_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_female_students_no", "Unknown");
                Lbl_List_third_gender_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_third_gender_students_no", "Unknown");
                Lbl_List_total_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_total_students_no", "Unknown");
                Lbl_List_BSG = await App.LableTextAsync("ViewStudent", "Lbl_List_BSG", "Unknown");
                Lbl_List_NCC = await App.LableTextAsync("ViewStudent", "Lbl_List_NCC", "Unknown");
                Lbl_List_NSS = await App.LableTextAsync("ViewStudent", "Lbl_List_NSS", "Unknown");
                Lbl_List_specially_abled_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_specially_abled_students_no", "Unknown");
                Lbl_List_specially_abled_students_details = await App.LableTextAsync("ViewStudent", "Lbl_List_specially_abled_students_details", "Unknown");
                Lbl_List_medication_required_students_no = await App.LableTextAsync("ViewStudent", "Lbl_List_medication_required_students_no", "Unknown");
                Lbl_List_medication_required_students_details = await App.LableTextAsync("ViewStudent", "Lbl_List_medication_required_students_details", "Unknown");
            });
        }
        #region STUDENT COUNT VARIABLES
        //Academic
        public string institution_name { get; set; }
        public string udise_code { get; set; }
        public string academic_yr { get; set; }

        //StudentCount
        public string total_students_no { get; set; }
        /// <summary>
        /// total_students_no is its own stored value, not the sum of the gender counts, and nothing
        /// here checks one against the others.
        /// </summary>
        public string male_students_no { get; set; }
        public string female_students_no { get; set; }
        public string third_gender_students_no { get; set; }
        /// <summary>
        /// BSG, NCC and NSS are stored as strings like the counts, with no range or format checked.
        /// </summary>
        public string BSG { get; set; }
        public string NCC { get; set; }
        public string NSS { get; set; }
        public string specially_abled_students_no { get; set; }
        public string specially_abled_students_details { get; set; }
        public string medication_required_students_no { get; set; }
        public string medication_required_students_details { get; set; }

        //Admin Details
        public string ip_address { get; set; }
        public string mac_address { get; set; }
        /// <summary>
        /// Uploaded_PDF is kept as a plain string; this class neither reads nor sets it.
        /// </summary>
        public string Uploaded_PDF { get; set; }
        public string IsSync { get; set; }
        #endregion

        #region Labels
        /// <summary>
        /// Each is set only by its lookup in the constructor. Until that lookup ends, it holds null
        /// or whatever was stored in its column.
        /// </summary>
        public string Lbl_List_male_students_no { get; set; }
        public string Lbl_List_female_students_no { get; set; }
        public string Lbl_List_third_gender_students_no { get; set; }
        public string Lbl_List_total_students_no { get; set; }
        public string Lbl_List_BSG { get; set; }
        public string Lbl_List_NCC { get; set; }
        public string Lbl_List_NSS { get; set; }
        public string Lbl_List_specially_abled_students_no { get; set; }
        public string Lbl_List_specially_abled_students_details { get; set; }
        public string Lbl_List_medication_required_students_no { get; set; }
        public string Lbl_List_medication_required_students_details { get; set; }
        #endregion

        #region ExtraVariables
        /// <summary>
        /// Nineteen more string columns, Extra1 to Extra19, which this class never assigns.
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
