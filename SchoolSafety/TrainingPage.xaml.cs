/*
 * Edits one advocacy training record and sends it to the server. The constructor fills the
 * controls from the cached App.ListTraining entry that matches the given ID, then FillLable builds
 * the mandatory-field list and loads the localized captions. Focus-loss handlers turn blank counts
 * into "0" and clear bad ones, and SumAll keeps the total equal to the male, female and third
 * gender counts. The PDF buttons keep a newly picked file as base64 in PDF1/PDF2, while the labels
 * keep any server link. Btn_Update_Clicked checks the dates, mandatory fields and staff counts,
 * builds a Training object and posts it through HitService.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingPagePage : ContentPage
    {
        /// <summary>
        /// Base64 content of a newly picked file for the first annexure; it stays empty until a
        /// pick succeeds and goes back to empty when a pick fails.
        /// </summary>
        private string PDF1 = "";
        private string PDF2 = "";
        /// <summary>
        /// Sent unchanged as Extension1 and Extension2 with every submit; nothing on this page
        /// changes them.
        /// </summary>
        private string extension1 = "PDF";      
        private string extension2 = "PDF";     
        /// <summary>
        /// Pairs of each required entry with the localized message shown when it is blank;
        /// Btn_Update_Clicked passes this list to App.Validate_Mandatory.
        /// </summary>
        private List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Copied as-is into training_id on submit; a null or empty ID skips the prefill in the
        /// constructor.
        /// </summary>
        private string training_ID;
        public TrainingPagePage(string TrainingID)
        {
            InitializeComponent();
            training_ID = TrainingID;
            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            // Prefill runs only for an existing record, so a new record opens with the controls at
            // their defaults.
            if (!string.IsNullOrEmpty(TrainingID))
            {
                // FindIndex returns -1 when no entry matches, and ElementAt(-1) then throws; the
                // empty catch ends the prefill quietly and leaves the remaining controls unfilled.
                int index = App.ListTraining.FindIndex(x => x.training_id == TrainingID);
                try
                {
                    // Stored dates must match the day-month-four-digit-year pattern exactly;
                    // ParseExact throws on any other form, which also skips every later assignment
                    // in this block.
                    Date_From.Date = DateTime.ParseExact(App.ListTraining.ElementAt(index).from_training_date, "dd-MM-yyyy", null);
                    Date_To.Date = DateTime.ParseExact(App.ListTraining.ElementAt(index).to_training_date, "dd-MM-yyyy", null);
                    Entry_Male_Participants.Text = App.ListTraining.ElementAt(index).no_of_male_participants;
                    Entry_Female_Participants.Text = App.ListTraining.ElementAt(index).no_of_female_participants;
                    Entry_Tgender_Participants.Text = App.ListTraining.ElementAt(index).no_of_third_gender_participants;

                    Entry_NonTeachingStaff.Text = App.ListTraining.ElementAt(index).no_of_non_teaching_staff;
                    Entry_TeachingStaff.Text = App.ListTraining.ElementAt(index).no_teaching_staff;
                    Entry_trainingDetails.Text = App.ListTraining.ElementAt(index).details_advocacy_training;

                    // Only the exact string "0" selects No; any other value, null included,
                    // selects Yes.
                    if (App.ListTraining.ElementAt(index).whether_held_in_this_institution == "0")
                    {                        
                        Rdo_No.IsChecked = true;
                    }
                    else
                    {
                        Rdo_Yes.IsChecked = true;
                    }

                    // Recomputes the read-only total from the three participant counts just
                    // loaded, since the total itself is not read from the record.
                    SumAll();

                    Lbl_PDF1_Uploeaded.Text = App.ListTraining.ElementAt(index).annexure_i;
                    // A null label becomes "N" so Contains is not called on null; any value
                    // without "http" is blanked, so only a server link survives for the view taps
                    // and the submit fallback.
                    if (!(Lbl_PDF1_Uploeaded.Text ?? "N").Contains("http"))
                    {
                        Lbl_PDF1_Uploeaded.Text = "";
                    }

                    Lbl_PDF2_Uploeaded.Text = App.ListTraining.ElementAt(index).annexure_ii;
                    if (!(Lbl_PDF2_Uploeaded.Text ?? "N").Contains("http"))
                    {
                        Lbl_PDF2_Uploeaded.Text = "";
                    }
                }
                catch
                {

                }
            }
            // Runs after the prefill and is not awaited, so the constructor returns before the
            // captions and the mandatory list are ready.
            FillLable();
        }
        /// <summary>
        /// Entries are added one at a time as each caption lookup returns, so MandatoryFields grows
        /// while the page is already showing.
        /// </summary>
        private async void FillLable()
        {
            // Each lookup uses the "Training" form key with an English fallback message, passed as
            // the third argument.
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Male_Participants, await App.LableTextAsync("Training", "V_Entry_Male_Participants", "Please enter count of male participants!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Female_Participants, await App.LableTextAsync("Training", "V_Entry_Female_Participants", "Please enter count of female participants!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Tgender_Participants, await App.LableTextAsync("Training", "V_Entry_Tgender_Participants", "Please enter count of third gender participants!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_TeachingStaff, await App.LableTextAsync("Training", "V_Entry_TeachingStaff", "Please enter count of teaching staff!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_NonTeachingStaff, await App.LableTextAsync("Training", "V_Entry_NonTeachingStaff", "Please enter count of non teaching staff!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_trainingDetails, await App.LableTextAsync("Training", "V_Entry_trainingDetails", "Please provide details of training!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_TotalParticipants, await App.LableTextAsync("Training", "V_Entry_TotalParticipants", "Total participants cannot be blank!")));

            string pageID = "training";
            // With language data already cached, the page refreshes it from the local database;
            // otherwise it fetches it from the service behind the spinner.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase dbDAO = new LanguageMasterDatabase();
                await dbDAO.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService_obj = new HitService();
                await hitService_obj.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Captions are replaced only when the language data has an entry whose trimmed,
            // lowercased form_id is "training"; otherwise the controls keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_AdvocacyTraining.Text = await App.LableTextAsync(pageID, "Lbl_AdvocacyTraining", "Unknown");
                Lbl_Date_From.Text = await App.LableTextAsync(pageID, "Lbl_Date_From", "Unknown");
                Lbl_Date_To.Text = await App.LableTextAsync(pageID, "Lbl_Date_To", "Unknown");
                Lbl_Entry_TotalParticipants.Text = await App.LableTextAsync(pageID, "Lbl_Entry_TotalParticipants", "Unknown");
                Entry_TotalParticipants.Placeholder = await App.LableTextAsync(pageID, "Entry_TotalParticipants", "Unknown");
                Lbl_Entry_Male_Participants.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Male_Participants", "Unknown");
                Entry_Male_Participants.Placeholder = await App.LableTextAsync(pageID, "Entry_Male_Participants", "Unknown");
                Lbl_Entry_Female_Participants.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Female_Participants", "Unknown");
                Entry_Female_Participants.Placeholder = await App.LableTextAsync(pageID, "Entry_Female_Participants", "Unknown");
                Lbl_Entry_Tgender_Participants.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Tgender_Participants", "Unknown");
                Entry_Tgender_Participants.Placeholder = await App.LableTextAsync(pageID, "Entry_Tgender_Participants", "Unknown");
                Lbl_Entry_TeachingStaff.Text = await App.LableTextAsync(pageID, "Lbl_Entry_TeachingStaff", "Unknown");
                Entry_TeachingStaff.Placeholder = await App.LableTextAsync(pageID, "Entry_TeachingStaff", "Unknown");
                Lbl_Entry_NonTeachingStaff.Text = await App.LableTextAsync(pageID, "Lbl_Entry_NonTeachingStaff", "Unknown");
                Entry_NonTeachingStaff.Placeholder = await App.LableTextAsync(pageID, "Entry_NonTeachingStaff", "Unknown");
                Lbl_Whether_held_before.Text = await App.LableTextAsync(pageID, "Lbl_Whether_held_before", "Unknown");
                Lbl_Annexture1.Text = await App.LableTextAsync(pageID, "Lbl_Annexture1", "Unknown");
                Btn_PDF1.Text = await App.LableTextAsync(pageID, "Btn_PDF1", "Unknown");
                Lbl_Annexture2.Text = await App.LableTextAsync(pageID, "Lbl_Annexture2", "Unknown");
                Btn_PDF2.Text = await App.LableTextAsync(pageID, "Btn_PDF2", "Unknown");

                Lbl_Entry_trainingDetails.Text = await App.LableTextAsync(pageID, "Lbl_Entry_trainingDetails", "Unknown");
                Entry_trainingDetails.Placeholder = await App.LableTextAsync(pageID, "Entry_trainingDetails", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }
        /// <summary>
        /// A blank count becomes "0", and a value that App.ValidateNumaric rejects is cleared.
        /// SumAll then treats the cleared entry as 0 in the total.
        /// </summary>
        private async void Entry_Male_Participants_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Male_Participants.Text))
            {
                Entry_Male_Participants.Text = "0";
            }
            else
            {
                if (!await App.ValidateNumaric(Entry_Male_Participants.Text, "Male participants"))
                {
                    Entry_Male_Participants.Text = null;
                }
            }
            SumAll();
        }
        private async void Entry_Female_Participants_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Female_Participants.Text))
            {
                Entry_Female_Participants.Text = "0";
            }
            else
            {
                if (!await App.ValidateNumaric(Entry_Female_Participants.Text, "Female participants"))
                {
                    Entry_Female_Participants.Text = null;
                }
            }
            SumAll();
        }
        private async void Entry_Tgender_Participants_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Tgender_Participants.Text))
            {
                Entry_Tgender_Participants.Text = "0";
            }
            else
            {
                if (!await App.ValidateNumaric(Entry_Tgender_Participants.Text, "Third gender participants"))
                {
                    Entry_Tgender_Participants.Text = null;
                }
            }
            SumAll();
        }
        /// <summary>
        /// Staff counts are not part of the computed total, so this handler and the non-teaching
        /// one do not call SumAll.
        /// </summary>
        private async void Entry_TeachingStaff_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_TeachingStaff.Text))
            {
                Entry_TeachingStaff.Text = "0";
            }
            else
            {
                if (!await App.ValidateNumaric(Entry_TeachingStaff.Text, "Teaching staff participants"))
                {
                    Entry_TeachingStaff.Text = null;
                }
            }

        }
        private async void Entry_NonTeachingStaff_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_NonTeachingStaff.Text))
            {
                Entry_NonTeachingStaff.Text = "0";
            }
            else
            {
                if (!await App.ValidateNumaric(Entry_NonTeachingStaff.Text, "Non-Teaching staff participants"))
                {
                    Entry_NonTeachingStaff.Text = null;
                }
            }


        }
        /// <summary>
        /// The result of the check is not used, so the text stays as typed whether or not it
        /// passes.
        /// </summary>
        private async void Entry_trainingDetails_Unfocused(object sender, FocusEventArgs e)
        {
            await App.ValidateAlphaNumeric(Entry_trainingDetails.Text, "training Details");
        }
        /// <summary>
        /// Leaves the page without saving; the typed values and picked PDFs are dropped with it.
        /// </summary>
        private async void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        /// <summary>
        /// Submits only after three checks in order: date range, mandatory fields, then staff count
        /// against the total. Each failure hides the spinner and returns without sending.
        /// </summary>
        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Equal dates pass, so a one-day training is allowed.
            if (Date_From.Date > Date_To.Date)
            {
                Loading_activity.IsVisible = false;
                await DisplayAlert(App.AppName, "From date cannot be greater then To date" +
                    "\n Please enter valid count!", App.Btn_OK);
                return;
            }
            if (await App.Validate_Mandatory(MandatoryFields))
            {
                // For example, teaching 5 plus non-teaching 4 gives 9, which exceeds a total of 7,
                // so the alert is shown and nothing is sent; with a total of 9 the check passes.
                var NonTeachingStaff = int.Parse(Entry_NonTeachingStaff.Text);
                var TeachingStaff = int.Parse(Entry_TeachingStaff.Text);
                if (NonTeachingStaff+TeachingStaff> int.Parse(Entry_TotalParticipants.Text))
                {
                    Loading_activity.IsVisible = false;
                    await DisplayAlert(App.AppName, "Sum of Total Participants exceeds sum of Teaching and Non-Teaching staff" +
                        "\n Please enter valid count!", App.Btn_OK);
                    return;
                }
                Loading_activity.IsVisible = true;
                // When "ay" is not stored, the academic year is the year of the date three months
                // back: a current month of January to March gives the previous year, April onward
                // gives the current year.
                Training trainingObj = new Training()
                {
                    udise_code = Preferences.Get("udise", ""),
                    academic_year = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())
                };
                trainingObj.from_training_date = Date_From.Date.ToString("dd-MM-yyyy");
                trainingObj.to_training_date = Date_To.Date.ToString("dd-MM-yyyy");
                trainingObj.total_no_of_participants = Entry_TotalParticipants.Text;
                trainingObj.no_of_male_participants = Entry_Male_Participants.Text;
                trainingObj.no_of_female_participants = Entry_Female_Participants.Text;
                trainingObj.no_of_third_gender_participants = Entry_Tgender_Participants.Text;
                trainingObj.no_teaching_staff = Entry_TeachingStaff.Text;
                trainingObj.no_of_non_teaching_staff = Entry_NonTeachingStaff.Text;

                // A newly picked file takes priority; the stored link in the label is sent only
                // when no new file was picked.
                trainingObj.annexure_i = PDF1;
                // Picking a file replaces the label text with "PDF Uploaded!", so a link in the
                // label means no new file was picked since the prefill.
                if (string.IsNullOrEmpty(PDF1) & !string.IsNullOrEmpty(Lbl_PDF1_Uploeaded.Text)
                    && Lbl_PDF1_Uploeaded.Text.Contains("http"))
                {
                    trainingObj.annexure_i = Lbl_PDF1_Uploeaded.Text;
                }
                trainingObj.annexure_ii = PDF2;

                if (string.IsNullOrEmpty(PDF2) & !string.IsNullOrEmpty(Lbl_PDF2_Uploeaded.Text)
                    && Lbl_PDF2_Uploeaded.Text.Contains("http"))
                {
                    trainingObj.annexure_ii = Lbl_PDF2_Uploeaded.Text;
                }

                trainingObj.Extension1 = extension1;
                trainingObj.Extension2 = extension2;

                trainingObj.details_advocacy_training = Entry_trainingDetails.Text;
                trainingObj.training_id = training_ID;
                if (Rdo_Yes.IsChecked)
                {
                    trainingObj.whether_held_in_this_institution = "1";
                }
                else
                {
                    trainingObj.whether_held_in_this_institution = "0";
                }
                // The record is marked "N" in IsSync before it is posted.
                trainingObj.IsSync = "N";
                trainingObj.mac_address = null;
                // The record is sent as a one-item list; only a 200 status code leaves the page,
                // and any other code keeps the user here with the spinner hidden.
                var responseCode = await HitService.InsertAdvocacyTraining(new List<Training>() { trainingObj });
                if (responseCode == 200)
                {
                    // Replacing MainPage with a new NavigationPage drops the whole navigation
                    // stack instead of popping back to the previous page.
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
                Loading_activity.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }
        /// <summary>
        /// The total is always recomputed from the three counts, never typed. Blank entries count
        /// as 0, so "3", "4" and blank give "7".
        /// </summary>
        private void SumAll()
        {
            Entry_TotalParticipants.IsEnabled = true;
            int malePar = String.IsNullOrEmpty(Entry_Male_Participants.Text) ? 0 : int.Parse(Entry_Male_Participants.Text);
            int femalePar = String.IsNullOrEmpty(Entry_Female_Participants.Text) ? 0 : int.Parse(Entry_Female_Participants.Text);
            int tgenderPar = String.IsNullOrEmpty(Entry_Tgender_Participants.Text) ? 0 : int.Parse(Entry_Tgender_Participants.Text);

            // The total field is enabled only while its text is set, so the user cannot edit it.
            Entry_TotalParticipants.Text = (malePar + femalePar + tgenderPar).ToString();
            Entry_TotalParticipants.IsEnabled = false;
        }
        /// <summary>
        /// Picks a file through App.UploadPDF with a limit argument of 2048 and keeps its base64
        /// form for the next submit.
        /// </summary>
        private async void Btn_PDF1_Clicked(object sender, EventArgs e)
        {
            var file = await App.UploadPDF(2048);
            if (file != null)
            {
                PDF1 = App.ConvertStreamToBase64(file);
                // This text holds no "http", so the view tap now does nothing and the submit sends
                // PDF1 instead of the old link.
                Lbl_PDF1_Uploeaded.Text = "PDF Uploaded!";
            }
            else
            {                
                // A failed pick clears the new file. A server link already in the label is kept,
                // so submit still sends the stored annexure_i.
                PDF1 = "";
                if (!(Lbl_PDF1_Uploeaded.Text ?? "N").Contains("http"))
                {
                    Lbl_PDF1_Uploeaded.Text = "Failed to Upload PDF !";
                }
            }
        }
        /// <summary>
        /// Same flow as the first PDF button, but it fills PDF2 and the second annexure label.
        /// </summary>
        private async void Btn_PDF2_Clicked(object sender, EventArgs e)
        {
            var file = await App.UploadPDF(2048);
            if (file != null)
            {
                PDF2 = App.ConvertStreamToBase64(file);
                Lbl_PDF2_Uploeaded.Text = "PDF Uploaded!";
            }
            else
            {                
                // The stored annexure_ii link is kept in the label when present, so the submit
                // falls back to it.
                PDF2 = "";
                if (!(Lbl_PDF2_Uploeaded.Text ?? "N").Contains("http"))
                {
                    Lbl_PDF2_Uploeaded.Text = "Failed to Upload PDF !";
                }
            }
        }
        /// <summary>
        /// Opens the annexure only when the label holds a server link; after a new pick or a failed
        /// pick without a link, the tap does nothing.
        /// </summary>
        private async void View_PDF1_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Lbl_PDF1_Uploeaded.Text) && Lbl_PDF1_Uploeaded.Text.Contains("http"))
            {
                await App.DownloadPDF(Lbl_PDF1_Uploeaded.Text, "View PDF", "A", "");
            }
        }
        private async void View_PDF2_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Lbl_PDF2_Uploeaded.Text) && Lbl_PDF2_Uploeaded.Text.Contains("http"))
            {
                await App.DownloadPDF(Lbl_PDF2_Uploeaded.Text, "View PDF", "A", "");
            }
        }
    }
}
