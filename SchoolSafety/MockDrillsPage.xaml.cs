/*
 * Shows a form for recording one school mock drill, fills it from the local MockDrill table when
 * the id matches a stored row, and sends the result through HitService. The constructor loads any
 * stored drill into the controls and then starts FillLable, which builds the list of mandatory
 * fields and sets localized captions asynchronously. Unfocused handlers check single entries as
 * the user leaves them, and the photo buttons store picked images in the ImportImg and Extension
 * fields. Btn_Update_Clicked reads the controls, these fields and DrillID, and submits them as a
 * single MockDrill.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MockDrillsPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used only there, to look up the stored drill for the id
        /// passed in.
        /// </summary>
        MockDrillDatabase mockDrillDatabase;
        /// <summary>
        /// Pairs each required Entry with the message to show when it is empty; it is passed to
        /// App.Validate_Mandatory on update. Entries are added one by one in FillLable as each
        /// awaited caption lookup completes, which happens after the constructor has returned.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Photo values that are submitted as photo1 to photo3. They are seeded from the stored
        /// row, so an existing drill passes the upload check without re-picking, and they are
        /// replaced by the first element of App.UploadPhoto's result.
        /// </summary>
        string ImportImg1, ImportImg2, ImportImg3;
        /// <summary>
        /// Second element of App.UploadPhoto's result for each photo. They are set only when a
        /// photo is picked on this page, so for photos taken from a stored row they stay null when
        /// submitted.
        /// </summary>
        string Extension1, Extension2, Extension3;
        /// <summary>
        /// Either the stored drill_id, or "0" when no row matched; it is copied unchanged into the
        /// submitted MockDrill.
        /// </summary>
        string DrillID;
        public MockDrillsPage(string id)
        {
            InitializeComponent();

            mockDrillDatabase = new MockDrillDatabase();
            // Parameterized query on drill_id; only the first matching row is used below.
            IEnumerable<MockDrill> listitem = mockDrillDatabase.GetMockDrill("Select * from MockDrill where drill_id = ?", new string[] { id });
            if(listitem.Any())
            {
                DrillID = listitem.ElementAt(0).drill_id;
                Entry_Contact_Person_Name.Text = listitem.ElementAt(0).contact_person_name;
                Entry_Email_ID.Text = listitem.ElementAt(0).email_id;
                Entry_STD_Code.Text = listitem.ElementAt(0).std_code;
                Entry_Contact_No.Text = listitem.ElementAt(0).tel_no;
                // The stored drill_date is read in the "dd-MM-yyyy" form that submit writes.
                DatePicker_DrillDate.Date = DateTime.ParseExact(listitem.ElementAt(0).drill_date, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                Entry_TotalStudents.Text = listitem.ElementAt(0).No_of_participating_students;
                Entry_TotalTeachingStaff.Text = listitem.ElementAt(0).No_of_participating_teachers;
                Entry_TotalNonTeachingStaff.Text = listitem.ElementAt(0).No_of_participating_no_teaching_staff;
                // A null flag counts as "N", and any other value ticks the box. Submit writes "Y"
                // or "N" here, so both stored forms load back as expected.
                if((listitem.ElementAt(0).is_count_after_evacuation ?? "N") != "N")
                {
                    Chk_countDone.IsChecked = true;
                }
                if ((listitem.ElementAt(0).is_debriefing_done ?? "N") != "N")
                {
                    Chk_debriefing_done.IsChecked = true;
                }
                // First aid is ticked only by the exact code "FA" and search-and-rescue below only
                // by "SR", matching what submit writes; an empty string or null leaves them
                // unticked.
                if ((listitem.ElementAt(0).is_first_aid ?? "N") == "FA")
                {
                    Chk_FirstAid.IsChecked = true;
                }
                if ((listitem.ElementAt(0).is_search_rescue ?? "N") == "SR")
                {
                    Chk_Search_Rescue.IsChecked = true;
                }
                Entry_StepsTakenBefore.Text = listitem.ElementAt(0).Steps_taken_before;
                Entry_Suggession.Text = listitem.ElementAt(0).Suggestions_for_improvement;
                // The stored photo value is shown in the label as well, and the tap handlers pass
                // that label text on to the image viewer.
                ImportImg1 = listitem.First().photo1; Lbl_PDF_Uploeaded1.Text = ImportImg1;
                ImportImg2 = listitem.First().photo2; Lbl_PDF_Uploeaded2.Text = ImportImg2;
                ImportImg3 = listitem.First().photo3; Lbl_PDF_Uploeaded3.Text = ImportImg3;
            }
            else
            {
                // With no stored row, the controls keep their XAML defaults and the id sent on
                // submit is "0".
                DrillID = "0";
            }

            // Created before FillLable runs, because FillLable adds to it straight away.
            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            // FillLable is async void, so the constructor does not wait for it; the labels, the
            // placeholders and the mandatory list fill in as its awaits complete.
            FillLable();
        }

        /// <summary>
        /// Registers the mandatory fields with their messages, then makes sure the language master
        /// data for "mockdrills" is loaded and applies the captions. The eight mandatory entries
        /// leave out the suggestion entry, the date and the checkboxes.
        /// </summary>
        private async void FillLable()
        {
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Contact_Person_Name, await App.LableTextAsync("MockDrills", "V_Entry_Contact_Person_Name", "Please enter Contact Person Name!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Email_ID, await App.LableTextAsync("MockDrills", "V_Entry_Email_ID", "Please enter e-mail!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_STD_Code, await App.LableTextAsync("MockDrills", "V_Entry_STD_Code", "Please enter STD Code!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Contact_No, await App.LableTextAsync("MockDrills", "V_Entry_Contact_No", "Please enter Contact No!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_TotalStudents, await App.LableTextAsync("MockDrills", "V_Entry_TotalStudents", "Please enter Total participating students!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_TotalTeachingStaff, await App.LableTextAsync("MockDrills", "V_Entry_TotalTeachingStaff", "Please enter Total teaching staff!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_TotalNonTeachingStaff, await App.LableTextAsync("MockDrills", "V_Entry_TotalNonTeachingStaff", "Please enter Total non teaching staff!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_StepsTakenBefore, await App.LableTextAsync("MockDrills", "V_Entry_StepsTakenBefore", "Please enter steps taken before!")));

            string pageID = "mockdrills";
            // When language data is already in memory it is refreshed through the local
            // LanguageMasterDatabase; otherwise it is fetched through HitService while the busy
            // indicator is shown.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase LanguageMasterDatabase = new LanguageMasterDatabase();
                await LanguageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService HitService = new HitService();
                await HitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            // These shared captions use the "common" form id and are set whether or not
            // page-specific entries exist.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page captions are applied only when the language list holds a form_id that equals
            // "mockdrills" after trimming and lowercasing; otherwise the XAML text stays in place.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_Drill.Text = await App.LableTextAsync(pageID, "Lbl_Drill", "Unknown");

                Lbl_Entry_Contact_Person_Name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Contact_Person_Name", "Unknown");
                Entry_Contact_Person_Name.Placeholder = await App.LableTextAsync(pageID, "Entry_Contact_Person_Name", "Unknown");

                Lbl_Entry_Email_ID.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Email_ID", "Unknown");
                Entry_Email_ID.Placeholder = await App.LableTextAsync(pageID, "Entry_Email_ID", "Unknown");

                Lbl_Entry_STD_Code.Text = await App.LableTextAsync(pageID, "Lbl_Entry_STD_Code", "Unknown");
                Entry_STD_Code.Placeholder = await App.LableTextAsync(pageID, "Entry_STD_Code", "Unknown");

                Lbl_Entry_Contact_No.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Contact_No", "Unknown");
                Entry_Contact_No.Placeholder = await App.LableTextAsync(pageID, "Entry_Contact_No", "Unknown");

                Lbl_DatePicker_DrillDate.Text = await App.LableTextAsync(pageID, "Lbl_DatePicker_DrillDate", "Unknown");

                Lbl_Entry_TotalStudents.Text = await App.LableTextAsync(pageID, "Lbl_Entry_TotalStudents", "Unknown");
                Entry_TotalStudents.Placeholder = await App.LableTextAsync(pageID, "Entry_TotalStudents", "Unknown");

                Lbl_Entry_TotalTeachingStaff.Text = await App.LableTextAsync(pageID, "Lbl_Entry_TotalTeachingStaff", "Unknown");
                Entry_TotalTeachingStaff.Placeholder = await App.LableTextAsync(pageID, "Entry_TotalTeachingStaff", "Unknown");

                Lbl_Entry_TotalNonTeachingStaff.Text = await App.LableTextAsync(pageID, "Lbl_Entry_TotalNonTeachingStaff", "Unknown");
                Entry_TotalNonTeachingStaff.Placeholder = await App.LableTextAsync(pageID, "Entry_TotalNonTeachingStaff", "Unknown");

                Lbl_Chk_countDone.Text = await App.LableTextAsync(pageID, "Lbl_Chk_countDone", "Unknown");
                Lbl_Chk_debriefing_done.Text = await App.LableTextAsync(pageID, "Lbl_Chk_debriefing_done", "Unknown");
                Lbl_OtherActivityDuringDrill.Text = await App.LableTextAsync(pageID, "Lbl_OtherActivityDuringDrill", "Unknown");
                Lbl_Chk_FirstAid.Text = await App.LableTextAsync(pageID, "Lbl_Chk_FirstAid", "Unknown");
                Lbl_Chk_Search_Rescue.Text = await App.LableTextAsync(pageID, "Lbl_Chk_Search_Rescue", "Unknown");

                Lbl_Entry_StepsTakenBefore.Text = await App.LableTextAsync(pageID, "Lbl_Entry_StepsTakenBefore", "Unknown");
                Entry_StepsTakenBefore.Placeholder = await App.LableTextAsync(pageID, "Entry_StepsTakenBefore", "Unknown");

                Lbl_Entry_Suggession.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Suggession", "Unknown");
                Entry_Suggession.Placeholder = await App.LableTextAsync(pageID, "Entry_Suggession", "Unknown");

                Lbl_SupportingFile.Text = await App.LableTextAsync(pageID, "Lbl_SupportingFile", "Unknown");
                Photo1.Text = await App.LableTextAsync(pageID, "Photo1", "Unknown");
                Photo2.Text = await App.LableTextAsync(pageID, "Photo2", "Unknown");
                Photo3.Text = await App.LableTextAsync(pageID, "Photo3", "Unknown");

                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        /// <summary>
        /// Same pattern in each count handler: the validator is awaited first, and the text is
        /// cleared only when it fails and the field is not empty, so a blank field is left for the
        /// mandatory check on update.
        /// </summary>
        private async void Entry_TotalStudents_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_TotalStudents.Text, "Total participating students!") && !string.IsNullOrEmpty(Entry_TotalStudents.Text))
            {
                Entry_TotalStudents.Text = null;
            }
        }

        private async void Entry_TotalTeachingStaff_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_TotalTeachingStaff.Text, "Total teaching staff!") && !string.IsNullOrEmpty(Entry_TotalTeachingStaff.Text))
            {
                Entry_TotalTeachingStaff.Text = null;
            }
        }

        private async void Entry_TotalNonTeachingStaff_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_TotalNonTeachingStaff.Text, "Total non teaching staff!") && !string.IsNullOrEmpty(Entry_TotalNonTeachingStaff.Text))
            {
                Entry_TotalNonTeachingStaff.Text = null;
            }
        }

        private async void Entry_StepsTakenBefore_Unfocused(object sender, FocusEventArgs e)
        {
            // Steps taken are checked with the name validator, not a numeric one.
            if (!await App.ValidateName(Entry_StepsTakenBefore.Text, "steps taken before!") && !string.IsNullOrEmpty(Entry_StepsTakenBefore.Text))
            {
                Entry_StepsTakenBefore.Text = null;
            }
        }

        private async void Entry_Suggession_Unfocused(object sender, FocusEventArgs e)
        {
            // Suggestions are optional, since this entry is not in MandatoryFields; a value that
            // fails the alphanumeric check is cleared.
            if (!await App.ValidateAlphaNumeric(Entry_Suggession.Text, "suggestion for improvement!") && !string.IsNullOrEmpty(Entry_Suggession.Text))
            {
                Entry_Suggession.Text = null;
            }
        }

        /// <summary>
        /// Clears the stored value and its label before picking, so a cancelled or failed pick
        /// (null result) leaves ImportImg1 empty and Btn_Update_Clicked stops at the photo check. A
        /// successful pick sets the value and extension but leaves the label empty.
        /// </summary>
        private async void Photo1_Clicked(object sender, EventArgs e)
        {
            ImportImg1 = ""; Lbl_PDF_Uploeaded1.Text = ImportImg1;
            string[] result = await App.UploadPhoto(Img_photo1);
            if (result == null)
            {
                return;
            }
            else
            {
                ImportImg1 = result[0];
                Extension1 = result[1];
            }
        }

        /// <summary>
        /// Same flow as Photo1_Clicked, for the second image slot.
        /// </summary>
        private async void Photo2_Clicked(object sender, EventArgs e)
        {
            ImportImg2 = ""; Lbl_PDF_Uploeaded2.Text = ImportImg2;
            string[] result = await App.UploadPhoto(Img_photo2);
            if (result == null)
            {
                return;
            }
            else
            {
                ImportImg2 = result[0];
                Extension2 = result[1];
            }
        }

        /// <summary>
        /// Same flow as Photo1_Clicked, for the third image slot.
        /// </summary>
        private async void Photo3_Clicked(object sender, EventArgs e)
        {
            ImportImg3 = ""; Lbl_PDF_Uploeaded3.Text = ImportImg3;
            string[] result = await App.UploadPhoto(Img_photo3);
            if (result == null)
            {
                return;
            }
            else
            {
                ImportImg3 = result[0];
                Extension3 = result[1];
            }
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited; the page is left without saving anything.
            Navigation.PopAsync(); 
        }

        /// <summary>
        /// Runs in a fixed order: it first checks that all three photos are present, then checks
        /// the mandatory entries, and only then builds and sends the MockDrill. The busy indicator
        /// is turned off on every exit path.
        /// </summary>
        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // All three photos are required; an empty value in any slot stops the update before
            // the field validation runs.
            if (string.IsNullOrEmpty(ImportImg1) || string.IsNullOrEmpty(ImportImg2) || string.IsNullOrEmpty(ImportImg3))
            {
                Loading_activity.IsVisible = false;
                await DisplayAlert(App.AppName, "Please upload photos first!", App.Btn_OK);
                return;
            }

            if (await App.Validate_Mandatory(MandatoryFields))
            {
                Loading_activity.IsVisible = true;
                // Dates are written as "dd-MM-yyyy", the same form the constructor parses. When no
                // "ay" preference is set, the academic year defaults to the year of the date three
                // months ago: a date in February gives the previous year, and a date in April
                // gives the same year.
                MockDrill mockDrill = new MockDrill
                {
                    udise_code = Preferences.Get("udise", ""),
                    academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()),
                    drill_date = DatePicker_DrillDate.Date.ToString("dd-MM-yyyy"),
                    No_of_participating_students = Entry_TotalStudents.Text,
                    No_of_participating_teachers = Entry_TotalTeachingStaff.Text,
                    No_of_participating_no_teaching_staff = Entry_TotalNonTeachingStaff.Text,
                    Steps_taken_before = Entry_StepsTakenBefore.Text,
                    Suggestions_for_improvement = Entry_Suggession.Text,
                    contact_person_name = Entry_Contact_Person_Name.Text,
                    email_id = Entry_Email_ID.Text,
                    std_code = Entry_STD_Code.Text,
                    tel_no = Entry_Contact_No.Text,
                };

                if (Chk_countDone.IsChecked)
                {
                    mockDrill.is_count_after_evacuation = "Y";
                }
                else
                {
                    mockDrill.is_count_after_evacuation = "N";
                }

                if (Chk_debriefing_done.IsChecked)
                {
                    mockDrill.is_debriefing_done = "Y";
                }
                else
                {
                    mockDrill.is_debriefing_done = "N";
                }

                // OtherActivities is set to "FA" or "" here and may be extended below, so it is
                // never null when Contains is called. The result is "FA", "SR", "FA,SR" or "".
                if (Chk_FirstAid.IsChecked)
                {
                    mockDrill.is_first_aid = "FA";
                    mockDrill.OtherActivities = "FA";
                }
                else
                {
                    // Unticked first aid and search-and-rescue are stored as an empty string
                    // rather than "N". The constructor treats both empty and null as unticked.
                    mockDrill.is_first_aid = "";
                    mockDrill.OtherActivities = "";
                }

                if (Chk_Search_Rescue.IsChecked)
                {
                    mockDrill.is_search_rescue = "SR";
                    if (mockDrill.OtherActivities.Contains("FA"))
                    {
                        mockDrill.OtherActivities = "FA,SR";
                    }
                    else
                    {
                        mockDrill.OtherActivities = "SR";
                    }
                }
                else
                {
                    mockDrill.is_search_rescue = "";
                }

                mockDrill.drill_id = DrillID;
                mockDrill.mac_address = null;
                mockDrill.photo1 = ImportImg1; mockDrill.photo2 = ImportImg2; mockDrill.photo3 = ImportImg3;
                mockDrill.Extension1 = Extension1; mockDrill.Extension2 = Extension2; mockDrill.Extension3 = Extension3;

                // The drill is sent as a list of one item. Only a status of 200 leads anywhere
                // else; any other status leaves the user on the form with their input.
                if (await HitService.InsertDrillsDetails(new List<MockDrill> { mockDrill }) == 200)
                {
                    // Replacing MainPage with a new NavigationPage drops the whole navigation
                    // stack, including this page.
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                    Loading_activity.IsVisible = false;
                }

                Loading_activity.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// The name is checked with ValidateName, and unlike the other handlers the entry is
        /// cleared whenever validation fails, without an emptiness guard.
        /// </summary>
        private async void Entry_Contact_Person_Name_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateName(Entry_Contact_Person_Name.Text, "Contact Person Name!"))
            {
                Entry_Contact_Person_Name.Text = null;
            }
        }

        private async void Entry_Email_ID_Unfocused(object sender, FocusEventArgs e)
        {
            // Email, STD code and contact number use the same rule: the text is cleared only when
            // it is non-empty and fails its validator.
            if (!await App.ValidateEmail(Entry_Email_ID.Text, " email!") && !string.IsNullOrEmpty(Entry_Email_ID.Text))
            {
                Entry_Email_ID.Text = null;
            }
        }

        private async void Entry_STD_Code_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_STD_Code.Text, "STD Code!") && !string.IsNullOrEmpty(Entry_STD_Code.Text))
            {
                Entry_STD_Code.Text = null;
            }
        }

        private async void Entry_Contact_No_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_Contact_No.Text, "Contact number!") && !string.IsNullOrEmpty(Entry_Contact_No.Text))
            {
                Entry_Contact_No.Text = null;
            }
        }

        /// <summary>
        /// Opens the viewer with the first label's text, which holds the stored photo value from
        /// the constructor or is empty after a new pick, together with the Photo1 button caption.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded1.Text, Photo1.Text));
        }

        /// <summary>
        /// Same as the first tap handler, using the second label and the Photo2 caption.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded2.Text, Photo2.Text));
        }

        /// <summary>
        /// Same as the first tap handler, using the third label and the Photo3 caption.
        /// </summary>
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded3.Text, Photo3.Text));
        }
    }
}
