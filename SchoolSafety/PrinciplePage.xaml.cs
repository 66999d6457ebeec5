/*
 * Edits the current institute's principal details. The constructor sets the gender options by the
 * saved language, pairs each required field with its alert message, and fills the form from the
 * first cached principal record. FillLable then loads the page's label texts from the local
 * language store when rows are cached, or from the service otherwise. On Update, the required
 * entries and the gender picker are checked, '<' is rejected in the name and email, and the record
 * is sent; a 200 response leads to a fresh login with the cached credentials. Per-field handlers
 * undo or clear input that fails App's validators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrinciplePage : ContentPage
	{
        AcademicYearDatabase academicYearDatabase;
        /// <summary>
        /// Pairs each required Entry with the alert shown when it is empty, for
        /// App.Validate_Mandatory on update; the STD code and landline entries are not listed, so
        /// they may stay blank.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Pairs each required Picker with its alert, checked in list order by
        /// Validate_Mandatory_Pickers.
        /// </summary>
        List<KeyValuePair<Picker, string>> MandatoryPickers;

        public PrinciplePage ()
		{
			InitializeComponent ();

            // The gender list's order must match the index mapping used here and in
            // Btn_Update_Clicked: 0 is "M", 1 is "F", 2 is "T". An unset preference counts as
            // "en", and any other code selects the Hindi list.
            if (Preferences.Get("LanguageCode", "en") == "en")
                Picker_sex.ItemsSource = App.Gender_En;
            else
                Picker_sex.ItemsSource = App.Gender_Hi;

            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_principal_name, "Please enter principal name!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_principal_email, "Please enter principal email!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_mobile_no, "Please enter principal mobile number!"));

            MandatoryPickers = new List<KeyValuePair<Picker, string>>();
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_sex, "Please choose gender!"));

            academicYearDatabase = new AcademicYearDatabase();
            // Any exception, such as ElementAt(0) on an empty list, is swallowed, so the form
            // stays blank; if reading fails partway, fields set before the failure keep their
            // values.
            try
            {
                Entry_principal_name.Text = App.ListInstitutePrinciple.ElementAt(0).principal_name;

                // A sex code other than M, F or T leaves SelectedIndex at -1, which
                // Validate_Mandatory_Pickers later rejects.
                if(App.ListInstitutePrinciple.ElementAt(0).sex == "M")
                {
                    Picker_sex.SelectedIndex = 0;
                }
                else if (App.ListInstitutePrinciple.ElementAt(0).sex == "F")
                {
                    Picker_sex.SelectedIndex = 1;
                }
                else if (App.ListInstitutePrinciple.ElementAt(0).sex == "T")
                {
                    Picker_sex.SelectedIndex = 2;
                }

                Entry_principal_email.Text = App.ListInstitutePrinciple.ElementAt(0).principal_email;
                Entry_mobile_no.Text = App.ListInstitutePrinciple.ElementAt(0).mobile_no;
                Entry_std_code.Text = App.ListInstitutePrinciple.ElementAt(0).std_code;
                Entry_telephone_no.Text = App.ListInstitutePrinciple.ElementAt(0).telephone_no;
            }
            catch { }

            // FillLable is async void and not awaited, so the constructor returns before the
            // labels load; each text appears as its await completes.
            FillLable();
		}

        private async void FillLable()
        {
            // "principal" is both the form_id searched in the language list and the page key
            // passed to LableTextAsync.
            var pageID = "Principal".ToLower();
            // If any language rows exist, this page's rows come from the local store; otherwise
            // the service is called with the spinner showing.
            if (App.ListLanguageMaster.Any())
            {               
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            // Common labels are set whether or not this page has rows of its own.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page texts are set only when a row's trimmed, lowercased form_id equals "principal";
            // otherwise the texts from the XAML stay.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_InstitutionPrincipal.Text = await App.LableTextAsync(pageID, "Lbl_InstitutionPrincipal", "Unknown");
                Lbl_Entry_principal_name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_principal_name", "Unknown");
                Entry_principal_name.Placeholder = await App.LableTextAsync(pageID, "Entry_principal_name", "Unknown");
                Lbl_Picker_sex.Text = await App.LableTextAsync(pageID, "Lbl_Picker_sex", "Unknown");
                Picker_sex.Title = await App.LableTextAsync(pageID, "Picker_sex", "Unknown");
                Lbl_Entry_principal_email.Text = await App.LableTextAsync(pageID, "Lbl_Entry_principal_email", "Unknown");
                Entry_principal_email.Placeholder = await App.LableTextAsync(pageID, "Entry_principal_email", "Unknown");
                Lbl_Entry_mobile_no.Text = await App.LableTextAsync(pageID, "Lbl_Entry_mobile_no", "Unknown");
                Entry_mobile_no.Placeholder = await App.LableTextAsync(pageID, "Entry_mobile_no", "Unknown");
                Lbl_Landline.Text = await App.LableTextAsync(pageID, "Lbl_Landline", "Unknown");
                Entry_std_code.Placeholder = await App.LableTextAsync(pageID, "Entry_std_code", "Unknown");
                Entry_telephone_no.Placeholder = await App.LableTextAsync(pageID, "Entry_telephone_no", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        /// <summary>
        /// Stops at the first picker with no selection, shows its message and focuses it; returns
        /// true only when every listed picker has a selection.
        /// </summary>
        public async Task<bool> Validate_Mandatory_Pickers()
        {
            for (int i = 0; i < MandatoryPickers.Count(); i++)
            {
                if (MandatoryPickers.ElementAt(i).Key.SelectedIndex == -1)
                {
                    await DisplayAlert(App.AppName, MandatoryPickers.ElementAt(i).Value, App.Btn_OK);
                    MandatoryPickers.ElementAt(i).Key.Focus();
                    return false; ;
                }
            }
            return true;
        }

        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            // Checks run in order: entries, then pickers, then '<'. Any failure returns before the
            // spinner is shown.
            if (await App.Validate_Mandatory(MandatoryFields))
            {                
                if (await Validate_Mandatory_Pickers())
                {
                    // Null text is treated as empty, so Contains never runs on null.
                    if ((Entry_principal_name.Text ?? "").Contains("<") || (Entry_principal_email.Text ?? "").Contains("<"))
                    {
                        await App.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                        return;
                    }

                    Loading_activity.IsVisible = true;

                    // Index 2 and any other index map to "T"; -1 cannot get here because the
                    // picker check has passed.
                    string s_sex = null;
                    if (Picker_sex.SelectedIndex == 0)
                    {                        
                        s_sex = "M";
                    }
                    else if (Picker_sex.SelectedIndex == 1)
                    {
                        s_sex = "F";
                    }
                    else
                    {
                        s_sex = "T";
                    }

                    InstitutePrinciple institutePrinciple = new InstitutePrinciple();
                    // The udise_code from the first cached institute record ties the principal to
                    // that institute.
                    institutePrinciple.udise_code = App.ListInstituteDetails.ElementAt(0).udise_code;
                    institutePrinciple.principal_name = Entry_principal_name.Text;
                    institutePrinciple.principal_email = Entry_principal_email.Text;
                    institutePrinciple.mobile_no = Entry_mobile_no.Text;
                    institutePrinciple.std_code = Entry_std_code.Text;
                    institutePrinciple.telephone_no = Entry_telephone_no.Text;
                    institutePrinciple.sex = s_sex;
                    institutePrinciple.mac_address = null;

                    // Only status 200 leads to a re-login with the first cached login's Udise and
                    // password; any other code just hides the spinner.
                    if (await HitService.RegisterPrinciple(new List<InstitutePrinciple>() { institutePrinciple }) == 200)
                    {
                        await HitService.ValidateLogin(App.ListLoginData.ElementAt(0).Udise, App.ListLoginData.ElementAt(0).password);
                    }

                    Loading_activity.IsVisible = false;
                }

                // Hides the spinner on both paths, including when the picker check fails.
                Loading_activity.IsVisible = false;
            }
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Goes back to the previous page without saving; the returned task is not awaited.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Runs on every keystroke. When the new text fails ValidateName, it goes back to the text
        /// before the keystroke, so the bad character is dropped; empty text is never reverted, so
        /// the field can be cleared.
        /// </summary>
        private async void Entry_principal_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!await App.ValidateName(Entry_principal_name.Text, "principal name!"))
            {
                if (!string.IsNullOrEmpty(Entry_principal_name.Text))
                {
                    Entry_principal_name.Text = e.OldTextValue;
                }
            }
        }

        /// <summary>
        /// The email is checked only when focus leaves; text that is not empty and fails is cleared
        /// entirely rather than reverted.
        /// </summary>
        private async void Entry_principal_email_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateEmail(Entry_principal_email.Text, "principal email!"))
            {
                if (!string.IsNullOrEmpty(Entry_principal_email.Text))
                {
                    Entry_principal_email.Text = null;
                }
            }
        }

        /// <summary>
        /// The mobile number is checked with ValidatePhoneNumber when focus leaves; text that is
        /// not empty and fails is cleared.
        /// </summary>
        private async void Entry_mobile_no_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidatePhoneNumber(Entry_mobile_no.Text, "principal mobile!"))
            {
                if (!string.IsNullOrEmpty(Entry_mobile_no.Text))
                {
                    Entry_mobile_no.Text = null;
                }
            }
        }

        /// <summary>
        /// The STD code is optional but must pass ValidateNumaric when it is not empty; failing
        /// text is cleared.
        /// </summary>
        private async void Entry_std_code_Unfocused(object sender, FocusEventArgs e)
        {            
            if (!await App.ValidateNumaric(Entry_std_code.Text, "STD Code!"))
            {
                if (!string.IsNullOrEmpty(Entry_std_code.Text))
                {
                    Entry_std_code.Text = null;
                }
            }
        }

        /// <summary>
        /// The landline number follows the same rule as the STD code, with its own message.
        /// </summary>
        private async void Entry_telephone_no_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_telephone_no.Text, "Landline number!"))
            {
                if (!string.IsNullOrEmpty(Entry_telephone_no.Text))
                {
                    Entry_telephone_no.Text = null;
                }
            }
        }
    }
}
