/*
 * A form page for choosing a social-service entity and saving the name, STD code, telephone number
 * and distance of its nearest office. The constructor queues a main-thread load: the service is
 * called first, then the dropdown is read back from the local SocialServicePopUp table. It also
 * starts FillLable, which registers the mandatory entries and applies localized labels; the
 * constructor does not wait for either. Picking an entity, or a sub-entity when its SSID is "6",
 * fills the entries from locally stored SocialServices rows. Btn_Update validates the entries and
 * posts one record through HitService.InsertSocialServices.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Nearest_Information_Page : Xamarin.Forms.ContentPage
    {

        SocialServicePopUpDatabase socialServicePopUpDatabase;
        /// <summary>
        /// Backs Picker_ChooseEntity, and handlers index it with the picker's SelectedIndex. It
        /// stays null until the queued load finishes, which is why Btn_Update checks for null.
        /// </summary>
        List<SocialServicePopUp> SocialServiceDropDown;
        /// <summary>
        /// Each pair is an entry and the message shown when it is empty. FillLable fills it and
        /// App.Validate_Mandatory consumes it, checking the entries in the order they were added.
        /// </summary>
        List<KeyValuePair<Xamarin.Forms.Entry, string>> MandatoryFields;
        /// <summary>
        /// Sub-entity names made by splitting the chosen entity's SSName on '/'. The array is empty
        /// unless SSID "6" is selected.
        /// </summary>
        string[] SubIDDropdown = new string[0];

        /// <summary>
        /// Optional existing record. When given, its SSID and adm_div preselect the pickers.
        /// </summary>
        SocialServices socialServices_;

        public Nearest_Information_Page(SocialServices _socialServices = null)
        {
            InitializeComponent();
            socialServices_ = _socialServices;
            MandatoryFields = new List<KeyValuePair<Xamarin.Forms.Entry, string>>();

            socialServicePopUpDatabase = new SocialServicePopUpDatabase();
            socialServicePopUpDatabase = new SocialServicePopUpDatabase();
            // The queued work runs after the constructor returns, so FillLable starts before the
            // dropdown has any items.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Loading_activity.IsVisible = true;
                await HitService.SocialServicePopUp();
                SocialServiceDropDown = socialServicePopUpDatabase.GetSocialServicePopUp("Select * from SocialServicePopUp").ToList();
                Picker_ChooseEntity.ItemsSource = SocialServiceDropDown;
                Picker_ChooseEntity.ItemDisplayBinding = new Xamarin.Forms.Binding("SSName");
                if (socialServices_ != null)
                {
                    // FindIndex returns -1 when no SSID matches, which leaves the picker
                    // unselected. Setting the index fires
                    // Picker_ChooseEntity_SelectedIndexChanged, which fills the entries or the
                    // sub-picker.
                    Picker_ChooseEntity.SelectedIndex = SocialServiceDropDown.FindIndex(x => x.SSID == socialServices_.SSID);
                }
                Loading_activity.IsVisible = false;
            });
            FillLable();
        }

        /// <summary>
        /// Runs unawaited from the constructor. It registers the four mandatory entries, makes sure
        /// language rows for this page are loaded, then sets the common labels and, when rows for
        /// this page exist, the page labels.
        /// </summary>
        private async void FillLable()
        {
            MandatoryFields.Add(new KeyValuePair<Xamarin.Forms.Entry, string>(Entry_Name, await App.LableTextAsync("Nearest_Information", "V_Entry_Name", "Please enter name!")));
            MandatoryFields.Add(new KeyValuePair<Xamarin.Forms.Entry, string>(Entry_std_code, await App.LableTextAsync("Nearest_Information", "V_Entry_std_code", "Please enter STD Code!")));
            MandatoryFields.Add(new KeyValuePair<Xamarin.Forms.Entry, string>(Entry_telephone_no, await App.LableTextAsync("Nearest_Information", "V_Entry_telephone_no", "Please enter Telephone!")));
            MandatoryFields.Add(new KeyValuePair<Xamarin.Forms.Entry, string>(Entry_Distance, await App.LableTextAsync("Nearest_Information", "V_Entry_Distance", "Please enter Distance!")));

            // The id is lowercased to "nearest_information" so it matches form_id, which is
            // trimmed and lowercased in the check below.
            string pageID = "Nearest_Information".ToLower();
            // If some language rows are already held, the page's rows come from the local
            // database. Otherwise they are fetched from the service while the spinner is shown.
            if(App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase_ = new LanguageMasterDatabase();
                await languageMasterDatabase_.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService_ = new HitService();
                await hitService_.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
                #region Static Label

                Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
                Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
                #endregion

                // If no language row has this page's form_id, the page-specific texts keep their
                // XAML values. Only the two common labels are set either way.
                if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
                {
                    //non static Label

                    Lbl_AddNearest_Information.Text = await App.LableTextAsync(pageID, "Lbl_AddNearest_Information", "Unknown");
                    Lbl_ChooseEntity.Text = await App.LableTextAsync(pageID, "Lbl_ChooseEntity", "Unknown");
                    Picker_ChooseEntity.Title = await App.LableTextAsync(pageID, "Picker_ChooseEntity", "Unknown");
                    Lbl_ChooseSubEntity.Text = await App.LableTextAsync(pageID, "Lbl_ChooseSubEntity", "Unknown");
                    Picker_ChooseSubEntity.Title = await App.LableTextAsync(pageID, "Picker_ChooseSubEntity", "Unknown");
                    Lbl_Entry_Name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Name", "Unknown");
                    Entry_Name.Placeholder = await App.LableTextAsync(pageID, "Entry_Name", "Unknown");
                    Lbl_Entry_Distance.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Distance", "Unknown");
                    Entry_Distance.Placeholder = await App.LableTextAsync(pageID, "Entry_Distance", "Unknown");
                    Lbl_Contact_No.Text = await App.LableTextAsync(pageID, "Lbl_Contact_No", "Unknown");
                    Entry_std_code.Placeholder = await App.LableTextAsync(pageID, "Entry_std_code", "Unknown");
                    Entry_telephone_no.Placeholder = await App.LableTextAsync(pageID, "Entry_telephone_no", "Unknown");
                    Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                    Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
                }
        }

        /// <summary>
        /// A rejected non-empty name reverts to its text before this keystroke, so each invalid
        /// character is undone as it is typed. Empty text is never reverted.
        /// </summary>
        private async void Entry_Name_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (!await App.ValidateName(Entry_Name.Text," name!"))
            {
                if (!string.IsNullOrEmpty(Entry_Name.Text))
                    Entry_Name.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Unlike the numeric fields below, an invalid distance is cleared without first checking
        /// whether it is empty.
        /// </summary>
        private async void Entry_Distance_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateDecimal(Entry_Distance.Text, " distance!"))
            {
                Entry_Distance.Text = null;
            }
        }
        /// <summary>
        /// A rejected STD code is cleared only when it has text, so an empty field stays as it is.
        /// </summary>
        private async void Entry_std_code_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_std_code.Text, " STD Code!"))
            {
                if (!string.IsNullOrEmpty(Entry_std_code.Text))
                    Entry_std_code.Text = null;
            }
        }
        private async void Entry_telephone_no_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_telephone_no.Text, " telephone!"))
            {
                if (!string.IsNullOrEmpty(Entry_telephone_no.Text))
                    Entry_telephone_no.Text = null;
            }
        }

        /// <summary>
        /// The pop is started but not awaited.
        /// </summary>
        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Checks run in this order: the mandatory entries, '&lt;' in the name, an entity chosen,
        /// and a sub-entity chosen when the SSID is "6". Then one record is inserted. Each early
        /// return hides the spinner itself before leaving.
        /// </summary>
        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // The four entries in MandatoryFields are checked first, then the entity picker.
            if (await App.Validate_Mandatory(MandatoryFields))
            {
                if ((Entry_Name.Text ?? "").Contains("<"))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                    Loading_activity.IsVisible = false;
                    return;
                }

                // Guards both the case where the dropdown has not loaded yet and the case where
                // nothing is selected.
                if (SocialServiceDropDown == null || Picker_ChooseEntity.SelectedIndex == -1)
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("Nearest_Information", "V_Entity", "Please Select Entity"), App.Btn_OK);
                    Loading_activity.IsVisible = false;
                    return;
                }
                List<SocialServices> SS_ = new List<SocialServices>();
                SocialServices social_Ser = new SocialServices();
                // udise_code is taken from the first entry of App.ListInstituteDetails.
                social_Ser.udise_code = App.ListInstituteDetails.ElementAt(0).udise_code;
                social_Ser.SSID = SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSID;
                // adm_div is set only for SSID "6". For other entities it is left unset on the
                // record.
                if (SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSID == "6")
                {
                    if (Picker_ChooseSubEntity.SelectedIndex == -1)
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("Nearest_Information", "V_Sub_Entity", "Please Select Sub Entity"), App.Btn_OK);
                        Loading_activity.IsVisible = false;
                        return;
                    }
                    // The trim removes the spaces left by the split. For example, "A / B" yields
                    // "A " and " B", which are saved as "A" and "B".
                    social_Ser.adm_div = SubIDDropdown.ElementAt(Picker_ChooseSubEntity.SelectedIndex).Trim();
                }
                social_Ser.name = Entry_Name.Text;
                social_Ser.std = Entry_std_code.Text;
                social_Ser.tel_no = Entry_telephone_no.Text;
                social_Ser.distance = Entry_Distance.Text;
                SS_.Add(social_Ser);
                // On status 200 the root page is replaced by a new NavigationPage, which drops
                // this page's navigation stack. Any other result leaves the page open with the
                // spinner hidden.
                if (await HitService.InsertSocialServices(SS_) == 200)
                {
                    App.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// For SSID "6" this shows and fills the sub-picker, and the entries are filled later by
        /// the sub-entity handler. For any other entity the entries are filled from the first
        /// stored row with that SSID, and the sub-picker is emptied and hidden. If no row is
        /// stored, the entries keep whatever they held.
        /// </summary>
        private void Picker_ChooseEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_ChooseEntity.SelectedIndex != -1)
            {
                if (SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSID == "6")
                {
                    Picker_ChooseSubEntity.IsVisible = true;
                    Lbl_ChooseSubEntity.IsVisible = true;
                    SubIDDropdown = SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSName.Split('/');
                    Picker_ChooseSubEntity.ItemsSource = SubIDDropdown;
                    if (socialServices_ != null)
                    {
                        if (!string.IsNullOrEmpty(socialServices_.adm_div))
                        {
                            // The match ignores case and surrounding spaces. Setting the index
                            // fires Picker_ChooseSubEntity_SelectedIndexChanged, which fills the
                            // entries.
                            Picker_ChooseSubEntity.SelectedIndex = SubIDDropdown.ToList().FindIndex(x => x.ToLower().Trim() == socialServices_.adm_div.ToLower().Trim());
                        }
                    }
                }
                else
                {
                    SocialServicesDatabase socialServicesDatabase = new SocialServicesDatabase();
                    var y = socialServicesDatabase.GetSocialServices("Select * from SocialServices where SSID = ?", SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSID).ToList();
                    if (y.Any())
                    {
                        Entry_Name.Text = y.FirstOrDefault().name;
                        Entry_std_code.Text = y.FirstOrDefault().std;
                        Entry_telephone_no.Text = y.FirstOrDefault().tel_no;
                        Entry_Distance.Text = y.FirstOrDefault().distance;
                    }

                    // Emptying the items means a later Btn_Update or sub-entity lookup never uses
                    // names from a previous "6" selection.
                    SubIDDropdown = new string[0];
                    Picker_ChooseSubEntity.ItemsSource = SubIDDropdown;
                    Picker_ChooseSubEntity.IsVisible = false;
                    Lbl_ChooseSubEntity.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Looks up the stored row for the chosen entity and sub-entity. Unlike the entity handler,
        /// this one clears all four entries when no row matches.
        /// </summary>
        private void Picker_ChooseSubEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_ChooseSubEntity.SelectedIndex != -1)
            {
                SocialServicesDatabase socialServicesDatabase = new SocialServicesDatabase();
                // adm_div is compared after trim and lower on both sides, so " b" matches a stored
                // "B ".
                var y = socialServicesDatabase.GetSocialServices("Select * from SocialServices where SSID = ? and trim(lower(adm_div)) = ?", SocialServiceDropDown.ElementAt(Picker_ChooseEntity.SelectedIndex).SSID, SubIDDropdown.ElementAt(Picker_ChooseSubEntity.SelectedIndex).ToLower().Trim()).ToList();
                if (y.Any())
                {
                    Entry_Name.Text = y.FirstOrDefault().name;
                    Entry_std_code.Text = y.FirstOrDefault().std;
                    Entry_telephone_no.Text = y.FirstOrDefault().tel_no;
                    Entry_Distance.Text = y.FirstOrDefault().distance;
                }
                else
                {
                    Entry_Name.Text = null;
                    Entry_std_code.Text = null;
                    Entry_telephone_no.Text = null;
                    Entry_Distance.Text = null;
                }
            }
        }
    }
}
