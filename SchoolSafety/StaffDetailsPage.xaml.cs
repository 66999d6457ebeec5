/*
 * Backs a form for teaching and non-teaching staff counts. The constructor registers the required
 * entries with their messages and fills the entries from the first element of
 * App.ListStaffDetails. It shows the detail entries and upload buttons only when a specially-abled
 * count is not "0", and keeps a stored upload label only if it contains "http". It then starts
 * FillLable, which loads language data for the page id "staffdetails" and replaces label texts and
 * placeholders. That call is not awaited, so these texts can change after the page is built. When
 * the male-teachers entry loses focus, a blank value becomes "0" and SumAllTeaching recomputes the
 * total.
 */
using System;
using System.Net.Http;
using System.Net.Mime;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Linq;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace SchoolSafety
{
    public partial class StaffDetailsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor, so each page instance gets its own
        /// StaffDetailsDatabase.
        /// </summary>
        StaffDetailsDatabase staffDetailsDatabase;
        /// <summary>
        /// Pairs each entry with the message shown when it is blank. There are sixteen pairs in a
        /// fixed order: the eight teaching-staff entries first, then the eight non-teaching ones.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Both strings are set to empty in the constructor before any stored data is read.
        /// </summary>
        string TS_PDF, NS_PDF;
        public StaffDetailsPage()
        {
            // This must run first: it creates the named XAML controls, and every entry referenced
            // below would be null before it.
            InitializeComponent();
            staffDetailsDatabase = new StaffDetailsDatabase();
            MandatoryFields = new List<KeyValuePair<Entry, string>>();

            // Teaching-staff group: the seven count and detail entries plus the total, in the
            // order the messages should be met.
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Male_Teachers, "Please enter count of male teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Female_Teachers, "Please enter count of female teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_ThirdGender_Teachers, "Please enter count of third gender teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallAbled_Teachers, "Please enter count of specialy abled teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallyAbledTeachersDetails_Teachers, "Please provide details of specialy abled teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequired_Teachers, "Please enter count of medication required teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequiredDetails_Teachers, "Please provide details of medication required teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Total_Teachers, "Total teachers count cannot be blank!"));

            // Non-teaching group, mirroring the teaching group one for one with "_NT_" controls.
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Male_NT_Teachers, "Please enter count of non teaching male teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Female_NT_Teachers, "Please enter count of non teaching female teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_ThirdGender_NT_Teachers, "Please enter count of non teaching third gender teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallAbled_NT_Teachers, "Please enter count of non teaching specialy abled teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallyAbledTeachersDetails_NT_Teachers, "Please provide details of non teaching specialy abled teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequired_NT_Teachers, "Please enter count of non teaching medication required teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequiredDetails_NT_Teachers, "Please provide details of non teaching medication required teachers!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Total_NT_Teachers, "Total non teaching teachers count cannot be blank!"));
            TS_PDF = "";NS_PDF = "";
            // Every value comes from the first element of App.ListStaffDetails. If that list is
            // empty, ElementAt throws and the empty catch swallows it. Entries assigned before the
            // throw keep their values and the rest stay as the XAML defines them.
            try
            {
                Entry_Male_Teachers.Text = App.ListStaffDetails.ElementAt(0).male_teaching_st_no;
                Entry_Female_Teachers.Text = App.ListStaffDetails.ElementAt(0).female_teaching_st_no;
                Entry_ThirdGender_Teachers.Text = App.ListStaffDetails.ElementAt(0).third_gender_teaching_st_no;
                Entry_SpeciallAbled_Teachers.Text = App.ListStaffDetails.ElementAt(0).specially_abled_teaching_st_no;

                // This compares against the exact string "0". Null text or "00" counts as non-zero
                // and shows the detail controls; for example "2" shows them and "0" hides them.
                if(Entry_SpeciallAbled_Teachers.Text != "0")
                {
                    Lbl_SpeciallyAbledTeachersDetails_Teachers.IsVisible = true;
                    Entry_SpeciallyAbledTeachersDetails_Teachers.IsVisible = true;
                    Btn_UploadFile.IsVisible = true;
                }
                else
                { 
                    // Clears the upload label, then hides the label, detail entry and upload
                    // button with one chained assignment.
                    Lbl_PDF_Uploeaded.Text = "";
                    Lbl_SpeciallyAbledTeachersDetails_Teachers.IsVisible = Entry_SpeciallyAbledTeachersDetails_Teachers.IsVisible = Btn_UploadFile.IsVisible = false;
                }

                // The stored details text is assigned even when the entry was hidden above, so a
                // hidden entry can still carry text.
                Entry_SpeciallyAbledTeachersDetails_Teachers.Text = App.ListStaffDetails.ElementAt(0).specially_abled_teaching_st_details;
                Entry_MedicationRequired_Teachers.Text = App.ListStaffDetails.ElementAt(0).medication_required_teaching_st_no;
                Entry_MedicationRequiredDetails_Teachers.Text = App.ListStaffDetails.ElementAt(0).medication_required_teaching_st_details;
                Entry_Total_Teachers.Text = App.ListStaffDetails.ElementAt(0).total_teaching_staff_no;


                Entry_Male_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).male_non_teaching_st_no;
                Entry_Female_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).female_non_teaching_st_no;
                Entry_ThirdGender_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).third_gender_non_teaching_st_no;
                Entry_SpeciallAbled_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).specially_abled_non_teaching_st_no;

                // Same visibility rule as the teaching group, applied to the non-teaching controls
                // and Btn_UploadFileNT.
                if(Entry_SpeciallAbled_NT_Teachers.Text != "0")
                {
                    Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = true;
                    Entry_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = true;
                    Btn_UploadFileNT.IsVisible = true;
                }
                else
                { 
                    Lbl_PDF_NT_Uploeaded.Text = "";
                    Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = Entry_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = Btn_UploadFileNT.IsVisible = false;
                }

                Entry_SpeciallyAbledTeachersDetails_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).specially_abled_non_teaching_st_details;
                Entry_MedicationRequired_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).medication_required_non_teaching_st_no;
                Entry_MedicationRequiredDetails_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).medication_required_non_teaching_st_details;
                Entry_Total_NT_Teachers.Text = App.ListStaffDetails.ElementAt(0).total_non_teaching_staff_no;

                // A stored value is kept only if it contains "http". A null becomes "N" and
                // "abc.pdf" has no "http", so both leave the label empty; a value starting with
                // "https" is kept.
                Lbl_PDF_Uploeaded.Text = App.ListStaffDetails.ElementAt(0).TS_Upload_PDF;
                if((Lbl_PDF_Uploeaded.Text??"N").Contains("http") == false)  {   Lbl_PDF_Uploeaded.Text = "";  }
                
                Lbl_PDF_NT_Uploeaded.Text = App.ListStaffDetails.ElementAt(0).NS_Upload_PDF;
                if((Lbl_PDF_NT_Uploeaded.Text??"N").Contains("http") == false)  {   Lbl_PDF_NT_Uploeaded.Text = "";  }
            } catch { }
            // FillLable is async void, so the constructor does not wait for it. The method runs
            // until its first await and finishes its label assignments later.
            FillLable();
        }

        private async void FillLable()
        {
            // The id is lower-cased here because the lookup below compares it with form_id after
            // trimming and lower-casing that field.
            string pageID = "StaffDetails".ToLower();

            // If App.ListLanguageMaster already holds entries, the language data is filled through
            // LanguageMasterDatabase. Otherwise Loading_activity is shown while HitService fetches
            // it, then hidden again.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase db = new LanguageMasterDatabase();
                await db.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService db = new HitService();
                await db.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            // The two "common" texts are set whether or not the list holds entries for this page.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // FindIndex returns -1 when no entry's form_id matches "staffdetails". In that case
            // every page-specific label and placeholder keeps its XAML text.
            var index1 = App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID);
            if (index1 != -1)
            {
                // Each key matches the control's own name, and the lookups are awaited one after
                // another. The labels therefore update one by one rather than all at once.
                Lbl_Teaching_Staff.Text = await App.LableTextAsync(pageID, "Lbl_Teaching_Staff", "Unknown");
                Lbl_Entry_Male_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Male_Teachers", "Unknown");
                Entry_Male_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Male_Teachers", "Unknown");
                Lbl_Entry_Female_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Female_Teachers", "Unknown");
                Entry_Female_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Female_Teachers", "Unknown");
                Lbl_Entry_ThirdGender_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_ThirdGender_Teachers", "Unknown");
                Entry_ThirdGender_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_ThirdGender_Teachers", "Unknown");
                Lbl_Entry_SpeciallAbled_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_SpeciallAbled_Teachers", "Unknown");
                Entry_SpeciallAbled_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallAbled_Teachers", "Unknown");
                Lbl_SpeciallyAbledTeachersDetails_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_SpeciallyAbledTeachersDetails_Teachers", "Unknown");
                Entry_SpeciallyAbledTeachersDetails_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallyAbledTeachersDetails_Teachers", "Unknown");
                Btn_UploadFile.Text = await App.LableTextAsync(pageID, "Btn_UploadFile", "Unknown");
                Lbl_Entry_MedicationRequired_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_MedicationRequired_Teachers", "Unknown");
                Entry_MedicationRequired_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequired_Teachers", "Unknown");
                Lbl_MedicationRequiredDetails_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_MedicationRequiredDetails_Teachers", "Unknown");
                Entry_MedicationRequiredDetails_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequiredDetails_Teachers", "Unknown");
                Lbl_Entry_Total_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Total_Teachers", "Unknown");
                Entry_Total_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Total_Teachers", "Unknown");
                Lbl_NTStaffDetails.Text = await App.LableTextAsync(pageID, "Lbl_NTStaffDetails", "Unknown");
                Lbl_Entry_Male_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Male_NT_Teachers", "Unknown");
                Entry_Male_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Male_NT_Teachers", "Unknown");
                Lbl_Entry_Female_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Female_NT_Teachers", "Unknown");
                Entry_Female_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Female_NT_Teachers", "Unknown");
                Lbl_Entry_ThirdGender_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_ThirdGender_NT_Teachers", "Unknown");
                Entry_ThirdGender_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_ThirdGender_NT_Teachers", "Unknown");
                Lbl_Entry_SpeciallAbled_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_SpeciallAbled_NT_Teachers", "Unknown");
                Entry_SpeciallAbled_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallAbled_NT_Teachers", "Unknown");
                Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_SpeciallyAbledTeachersDetails_NT_Teachers", "Unknown");
                Entry_SpeciallyAbledTeachersDetails_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallyAbledTeachersDetails_NT_Teachers", "Unknown");
                Btn_UploadFileNT.Text = await App.LableTextAsync(pageID, "Btn_UploadFileNT", "Unknown");
                Lbl_Entry_MedicationRequired_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_MedicationRequired_NT_Teachers", "Unknown");
                Entry_MedicationRequired_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequired_NT_Teachers", "Unknown");
                Lbl_MedicationRequiredDetails_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_MedicationRequiredDetails_NT_Teachers", "Unknown");
                Entry_MedicationRequiredDetails_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequiredDetails_NT_Teachers", "Unknown");
                Lbl_Entry_Total_NT_Teachers.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Total_NT_Teachers", "Unknown");
                Entry_Total_NT_Teachers.Placeholder = await App.LableTextAsync(pageID, "Entry_Total_NT_Teachers", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        /// <summary>
        /// A blank entry is reset to "0" and re-totalled. Only text that passes the numeric check
        /// triggers SumAllTeaching, so an invalid value leaves the previous total in place.
        /// </summary>
        async void Entry_Male_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            // IsNullOrEmpty is false for whitespace-only text such as " ", so that text is not
            // reset to "0" and goes to ValidateNumaric instead.
            if (string.IsNullOrEmpty(Entry_Male_Teachers.Text)) 
            { Entry_Male_Teachers.Text = "0"; SumAllTeaching(); } 
            else if(await App.ValidateNumaric(Entry_Male_Teachers.Text, "Male teachers count")){  SumAllTeaching();  }
        }
    }
}
