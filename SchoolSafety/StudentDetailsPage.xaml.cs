/*
 * Edits a school's student counts for one academic year. The constructor copies the first cached
 * record from App.ListStudentDetails into the entries, FillLable then fills the captions from the
 * language master, and Btn_Update_Clicked writes the form back to the local database and posts it
 * to the server. Unfocused handlers turn blank count entries into "0" and run App's validators.
 * They keep the total equal to male + female + third gender through SumAll, and show each details
 * row only while its count is not "0". PDF state is split between My_PDF, which holds base64 of a
 * file picked during this page's life, and Lbl_PDF_Uploeaded, which holds either a server link
 * from the cached record or a status message; Update and ViewPDFLink_Tapped treat the label as a
 * link only when it contains "http".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentDetailsPage : ContentPage
    {
        /// <summary>
        /// Created once per page and used by Update for the local delete, the insert and the query
        /// that sets the sync flag.
        /// </summary>
        StudentDetailsDatabase studentDetailsDatabase;
        /// <summary>
        /// Pairs each entry with the message handed to App.Validate_Mandatory when Update is
        /// pressed; entries are listed in the order they are checked.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Base64 of a PDF picked with Btn_UploadFile during this page's life. It is empty until
        /// then and after a failed pick, and that empty value tells Update to fall back to the link
        /// in the label.
        /// </summary>
        string My_PDF;

        public StudentDetailsPage()
        {
            InitializeComponent();
            My_PDF = "";
            studentDetailsDatabase = new StudentDetailsDatabase();
            // The two detail entries are listed even though they start hidden; the mandatory check
            // demands them only while their counts show them.
            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Male_Students, "Please enter count of male students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Female_Students, "Please enter count of female students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_ThirdGender_Students, "Please enter count of third gender students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallAbled_Students, "Please enter count of specialy abled students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_SpeciallyAbledStudentsDetails_Students, "Please provide details of specialy abled students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequired_Students, "Please enter count of medication reguired students!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_MedicationRequiredDetails_Students, "Please provide details of medication required students!"));
            // Every read uses the first cached record. If App.ListStudentDetails is empty,
            // ElementAt(0) throws, the catch swallows it and the form keeps its XAML defaults, but
            // FillLable below still runs.
            try
            {
                Entry_Male_Students.Text = App.ListStudentDetails.ElementAt(0).male_students_no;
                Entry_Female_Students.Text = App.ListStudentDetails.ElementAt(0).female_students_no;
                Entry_ThirdGender_Students.Text = App.ListStudentDetails.ElementAt(0).third_gender_students_no;
                Entry_SpeciallAbled_Students.Text = App.ListStudentDetails.ElementAt(0).specially_abled_students_no;

                // The test is on text, not on a number, so a null count or "00" counts as non-zero
                // and shows the details row and the upload button; only exactly "0" hides them.
                if (Entry_SpeciallAbled_Students.Text != "0")
                {
                    Lbl__SpeciallyAbledStudentsDetails_Students.IsVisible = true;
                    Entry_SpeciallyAbledStudentsDetails_Students.IsVisible = true;
                    Btn_UploadFile.IsVisible = true;
                }
                else
                {
                    Lbl_PDF_Uploeaded.Text = "";
                    Lbl__SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                    Entry_SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                    Btn_UploadFile.IsVisible = false;
                }
              
                Entry_SpeciallyAbledStudentsDetails_Students.Text = App.ListStudentDetails.ElementAt(0).specially_abled_students_details;
                Entry_MedicationRequired_Students.Text = App.ListStudentDetails.ElementAt(0).medication_required_students_no;
                Entry_MedicationRequiredDetails_Students.Text = App.ListStudentDetails.ElementAt(0).medication_required_students_details;
                Entry_NSS.Text = App.ListStudentDetails.ElementAt(0).NSS;
                Entry_Bharat_Scouts_Guides_Students.Text = App.ListStudentDetails.ElementAt(0).BSG;
                Entry_ncc.Text = App.ListStudentDetails.ElementAt(0).NCC;
                Entry_Total_Students.Text = App.ListStudentDetails.ElementAt(0).total_students_no;
                // FirstOrDefault sees the same record as ElementAt(0) above, because reaching this
                // line means the list was not empty.
                Lbl_PDF_Uploeaded.Text = App.ListStudentDetails.FirstOrDefault().Uploaded_PDF;
                // Only a server link may stay in the label, because Update and ViewPDFLink_Tapped
                // both read text containing "http" as the stored PDF. The "N" fallback keeps
                // Contains from being called on null, and a null label then goes through the
                // clearing branch.
                if (!(Lbl_PDF_Uploeaded.Text ?? "N").Contains("http"))
                {
                    Lbl_PDF_Uploeaded.Text = "";
                }
            }
            catch (Exception ex)
            {
            }
           // FillLable is async void, so the constructor returns before the captions arrive, and
           // an exception thrown after its first await does not surface here.
           FillLable();
        }
        async void FillLable()
        {
            // Gives "studentdetails", the form id used both for loading the language rows and for
            // every page-specific caption lookup below.
            var pageID = "StudentDetails".ToLower().ToString();
            // A non-empty cached language list is refreshed for this page through
            // LanguageMasterDatabase. An empty list means nothing is cached yet, so the spinner is
            // shown while HitService fetches the rows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMaster = new LanguageMasterDatabase();
                await languageMaster.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            // The two shared captions are read under "common" whether or not rows exist for this
            // page.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page captions are set only if some cached row's form_id equals the page id after
            // trimming and lowercasing; otherwise every label and placeholder keeps its XAML text.
            // Each lookup is awaited in turn, so the captions fill one after another.
            var index = App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID.ToLower());
            if (index != -1)
            {
                Lbl_StudentDetails.Text = await App.LableTextAsync(pageID, "Lbl_StudentDetails", "Unknown");
                Lbl_Entry_Male_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Male_Students", "Unknown");
                Entry_Male_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_Male_Students", "Unknown");
                Lbl_Entry_Female_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Female_Students", "Unknown");
                Entry_Female_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_Female_Students", "Unknown");
                Lbl_Entry_ThirdGender_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_ThirdGender_Students", "Unknown");
                Entry_ThirdGender_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_ThirdGender_Students", "Unknown");
                Lbl_Entry_Bharat_Scouts_Guides_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Bharat_Scouts_Guides_Students", "Unknown");
               Entry_Bharat_Scouts_Guides_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_Bharat_Scouts_Guides_Students", "Unknown");
                Lbl_Entry_ncc.Text = await App.LableTextAsync(pageID, "Lbl_Entry_ncc", "Unknown");
                Entry_ncc.Placeholder = await App.LableTextAsync(pageID, "Entry_ncc", "Unknown");
                Lbl_Entry_NSS.Text = await App.LableTextAsync(pageID, "Lbl_Entry_NSS", "Unknown");
                Entry_NSS.Placeholder = await App.LableTextAsync(pageID, "Entry_NSS", "Unknown");
                Lbl_Entry_SpeciallAbled_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_SpeciallAbled_Students", "Unknown");
                Entry_SpeciallAbled_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallAbled_Students", "Unknown");
                Lbl__SpeciallyAbledStudentsDetails_Students.Text = await App.LableTextAsync(pageID, "Lbl__SpeciallyAbledStudentsDetails_Students", "Unknown");
                Entry_SpeciallyAbledStudentsDetails_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_SpeciallyAbledStudentsDetails_Students", "Unknown");
                Btn_UploadFile.Text = await App.LableTextAsync(pageID, "Btn_UploadFile", "Unknown");
                Lbl_Entry_MedicationRequired_Students.Text = await App.LableTextAsync(pageID, "Lbl_Entry_MedicationRequired_Students", "Unknown");
                Entry_MedicationRequired_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequired_Students", "Unknown");
                Lbl_MedicationRequiredDetails_Students.Text = await App.LableTextAsync(pageID, "Lbl_MedicationRequiredDetails_Students", "Unknown");
                Entry_MedicationRequiredDetails_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_MedicationRequiredDetails_Students", "Unknown");
                Lbl_.Text = await App.LableTextAsync(pageID, "Lbl_", "Unknown");
                Entry_Total_Students.Placeholder = await App.LableTextAsync(pageID, "Entry_Total_Students", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }
        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // PopAsync is not awaited. Nothing is saved, and the page returns to whatever pushed
            // it.
            Navigation.PopAsync();
        }

        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            // Nothing is built, stored or sent unless the mandatory check returns true.
            if(await App.Validate_Mandatory(MandatoryFields))
            {
                Loading_activity.IsVisible = true;
                StudentDetails model = new StudentDetails();
                // When no udise preference is stored, an empty code is sent as is.
                model.udise_code = Preferences.Get("udise", "");
                // Without a stored year, the fallback is the calendar year of the date three
                // months earlier. A save made from January to March therefore gives the previous
                // year, and one made from April onward gives the current year.
                model.academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString());
                // Only null becomes "0", and an empty string is sent empty. The same null rule
                // also gives "0" to the two free-text details fields below.
                model.total_students_no = Entry_Total_Students.Text != null ? Entry_Total_Students.Text : "0";
                model.male_students_no = Entry_Male_Students.Text != null ? Entry_Male_Students.Text : "0";
                model.female_students_no = Entry_Female_Students.Text != null ? Entry_Female_Students.Text : "0";
                model.third_gender_students_no = Entry_ThirdGender_Students.Text != null ? Entry_ThirdGender_Students.Text : "0";
                model.specially_abled_students_no = Entry_SpeciallAbled_Students.Text != null ? Entry_SpeciallAbled_Students.Text : "0";
                model.NCC = Entry_ncc.Text != null ? Entry_ncc.Text : "0";
                model.NSS = Entry_NSS.Text != null ? Entry_NSS.Text : "0";
                model.BSG = Entry_Bharat_Scouts_Guides_Students.Text != null ? Entry_Bharat_Scouts_Guides_Students.Text : "0";
                model.specially_abled_students_details = Entry_SpeciallyAbledStudentsDetails_Students.Text != null ? Entry_SpeciallyAbledStudentsDetails_Students.Text : "0";
                model.medication_required_students_no = Entry_MedicationRequired_Students.Text != null ? Entry_MedicationRequired_Students.Text : "0";
                model.medication_required_students_details = Entry_MedicationRequiredDetails_Students.Text != null ? Entry_MedicationRequiredDetails_Students.Text : "0";
                // Marks the row unsynced. It changes to "Y" only after the server answers 200.
                model.IsSync = "N";
                model.mac_address = null;
                // A PDF picked in this session wins; otherwise the link already in the label is
                // reused. After a failed pick the label holds a message without "http", so
                // Uploaded_PDF stays empty.
                model.Uploaded_PDF = My_PDF;
                if(string.IsNullOrEmpty(My_PDF) & !string.IsNullOrEmpty(Lbl_PDF_Uploeaded.Text))
                {
                    if (Lbl_PDF_Uploeaded.Text.Contains("http"))
                    {
                        model.Uploaded_PDF = Lbl_PDF_Uploeaded.Text;
                    }
                }
                // The service call takes a list, so the single record is wrapped in one.
                List<StudentDetails> studentDetails = new List<StudentDetails>();
                studentDetails.Add(model);
                // The local copy is written before the network call, so the edit stays on the
                // device with IsSync "N" even when the post fails or returns another status.
                studentDetailsDatabase.DeleteStudentDetails();
                studentDetailsDatabase.AddStudentDetails(model);
                var result_InstStudents = await HitService.InsertInstStudents(studentDetails);
                // Any status other than 200 leaves the user on this page, and the local row stays
                // marked unsynced.
                if (result_InstStudents == Convert.ToInt32(HttpStatusCode.OK))
                {
                    // The raw update has no WHERE clause, so it marks every row in studentDetails
                    // as synced.
                    studentDetailsDatabase.CustomStudentDetails("Update studentDetails set IsSync = 'Y'");
                    // Replacing MainPage discards the current navigation stack rather than popping
                    // back to the previous page.
                    App.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
                Loading_activity.IsVisible = false;
            }
            // Also reached when validation fails, so the spinner is hidden on both paths; after a
            // save it repeats the line above with no further effect.
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Blanking a field resets it to "0" and recalculates the total; a non-empty value is
        /// totalled only after it passes the numeric check.
        /// </summary>
        private async void Entry_Male_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Male_Students.Text))
            {
                Entry_Male_Students.Text = "0";
                SumAll();
            }
            else if (await App.ValidateNumaric(Entry_Male_Students.Text, "Male students count"))
                SumAll();
        }

        /// <summary>
        /// Follows the male handler: a blank entry becomes "0", and the total is recomputed when
        /// the text was blank or passes App.ValidateNumaric. A value that fails leaves the total as
        /// it was.
        /// </summary>
        private async void Entry_Female_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Female_Students.Text))
            {
                Entry_Female_Students.Text = "0";
                SumAll();
            }
            else if (await App.ValidateNumaric(Entry_Female_Students.Text, "Female students count"))
                SumAll();
        }

        /// <summary>
        /// Same pattern as the male and female handlers, feeding the third gender count into
        /// SumAll.
        /// </summary>
        private async void Entry_ThirdGender_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_ThirdGender_Students.Text))
            {
                Entry_ThirdGender_Students.Text = "0";
                SumAll();
            }
            else if (await App.ValidateNumaric(Entry_ThirdGender_Students.Text, "Third gender students count"))
                SumAll();
        }

        /// <summary>
        /// This count is not part of the total, so SumAll is not called. The handler instead
        /// toggles the details label, the details entry and the upload button.
        /// </summary>
        private async void Entry_SpeciallAbled_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_SpeciallAbled_Students.Text))
            {
                Entry_SpeciallAbled_Students.Text = "0";
                Lbl__SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                Entry_SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                Btn_UploadFile.IsVisible = false;
            }
            else if (await App.ValidateNumaric(Entry_SpeciallAbled_Students.Text, "Specially Abled Students count"))
            {
                // As in the constructor, only exactly "0" hides the row. A value that fails
                // validation leaves visibility as it was.
                if (Entry_SpeciallAbled_Students.Text != "0")
                {
                    Lbl__SpeciallyAbledStudentsDetails_Students.IsVisible = true;
                    Entry_SpeciallyAbledStudentsDetails_Students.IsVisible = true;
                    Btn_UploadFile.IsVisible = true;
                }
                else
                {
                    Lbl__SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                    Entry_SpeciallyAbledStudentsDetails_Students.IsVisible = false;
                    Btn_UploadFile.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// This count, like NCC and NSS, is outside the total and controls no visibility. The
        /// validator's result is awaited but not used, so an invalid value stays in the entry.
        /// </summary>
        private async void Entry_Bharat_Scouts_Guides_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Bharat_Scouts_Guides_Students.Text))
                Entry_Bharat_Scouts_Guides_Students.Text = "0";
            else
            {
                await App.ValidateNumaric(Entry_Bharat_Scouts_Guides_Students.Text, "Bharat Scouts Guides Students");
            }
        }

        /// <summary>
        /// Same handling as the scouts count: blank becomes "0", and any other text is only
        /// checked.
        /// </summary>
        private async void Entry_ncc_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_ncc.Text))
                Entry_ncc.Text = "0";
            else
            {
                await App.ValidateNumaric(Entry_ncc.Text, "NCC");
               
            }
        }

        /// <summary>
        /// Same handling as the scouts and NCC counts.
        /// </summary>
        private async void Entry_NSS_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_NSS.Text))
                Entry_NSS.Text = "0";
            else
            {
                await App.ValidateNumaric(Entry_NSS.Text, "NSS");
               
            }
        }

        private async void Btn_UploadFile_Clicked(object sender, EventArgs e)
        {
            // A non-null stream is turned into base64 and held in My_PDF until Update sends it.
            // Nothing reaches the server from this handler.
            var response = await App.UploadPDF(1024);
            if (response != null)
            {
                My_PDF = App.ConvertStreamToBase64(response);
                // The status text contains no "http", so ViewPDFLink_Tapped ignores the label and
                // Update uses My_PDF instead of a link.
                Lbl_PDF_Uploeaded.Text = "PDF Uploaded!";
            }
            else
            {
                // Clearing My_PDF drops any earlier pick from this session, and the message
                // replaces any loaded link. An Update after this sends an empty Uploaded_PDF.
                My_PDF = "";
                Lbl_PDF_Uploeaded.Text = "Failed to Upload PDF !";
            }
        }

        private async void Entry_MedicationRequired_Students_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_MedicationRequired_Students.Text))
                Entry_MedicationRequired_Students.Text = "0";
            else if (await App.ValidateNumaric(Entry_MedicationRequired_Students.Text, "Medication required students count"))
            {
                // A non-zero count shows the medication details row, and exactly "0" hides it. A
                // value that fails validation changes nothing.
                if (Entry_MedicationRequired_Students.Text != "0")
                {
                    Lbl_MedicationRequiredDetails_Students.IsVisible = true;
                    Entry_MedicationRequiredDetails_Students.IsVisible = true;
                }
                else
                {
                    Lbl_MedicationRequiredDetails_Students.IsVisible = false;
                    Entry_MedicationRequiredDetails_Students.IsVisible = false;
                }
            }
        }

        private async void Entry_SpeciallyAbledStudentsDetails_Students_Unfocused(object sender, FocusEventArgs e)
        {
            // The validator's result is not used, so the typed text stays even when it fails.
            await App.ValidateAlphaNumeric(Entry_SpeciallyAbledStudentsDetails_Students.Text, "Specially Abled Students Details");
        }

        private async void Entry_MedicationRequiredDetails_Students_Unfocused(object sender, FocusEventArgs e)
        {
            // As with the specially abled details, the check only reports and never changes the
            // entry.
            await App.ValidateAlphaNumeric(Entry_MedicationRequiredDetails_Students.Text, "Medication Required Students Details");
        }

        /// <summary>
        /// Total is male + female + third gender only; for example, 120 + 115 + 2 = 237. With
        /// MaxLength 8, each value is at most 99,999,999, so the sum fits in an int. Text that is
        /// not a plain integer counts as 0.
        /// </summary>
        private void SumAll()
        {
            var male = int.TryParse(Entry_Male_Students.Text, out var maleValue) ? maleValue : 0;
            var female = int.TryParse(Entry_Female_Students.Text, out var femaleValue) ? femaleValue : 0;
            var gender = int.TryParse(Entry_ThirdGender_Students.Text, out var genderValue) ? genderValue : 0;
            // int.TryParse also accepts a leading sign and surrounding spaces, so " 12" adds 12
            // and "-5" lowers the total by 5.
            Entry_Total_Students.Text = (male + female + gender).ToString();
        }

        private async void ViewPDFLink_Tapped(object sender, EventArgs e)
        {
            // Only a server link opens. When the label holds a status message or is empty, the tap
            // does nothing.
            if (!string.IsNullOrEmpty(Lbl_PDF_Uploeaded.Text))
            {
                if (Lbl_PDF_Uploeaded.Text.Contains("http"))
                {
                    await App.DownloadPDF(Lbl_PDF_Uploeaded.Text, "View PDF", "A");
                }
            }
        }
    }
}
