/*
 * Runs the sign-up form for a new institution and its principal, which opens with a UDISE code
 * already filled in. The constructor fills the pickers from master lists that HitService loads
 * into App, and preselects any values found in App.ListInstituteDetails. FillLable builds the
 * required-field lists and sets the localized labels. Choosing a district loads that district's
 * blocks into ListBlockMasters. Btn_Next_Clicked then checks the location and all input, builds
 * one InstituteDetails and one InstitutePrinciple, and sends them to the server in order,
 * finishing with a login.
 */
using SchoolSafety.Models;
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
    public partial class AddNewInstititePage : ContentPage
    {
        /// <summary>
        /// Local block store, read right after HitService.GetBlocks has run for the chosen
        /// district.
        /// </summary>
        BlockMasterDatabase blockMasterDatabase;
        /// <summary>
        /// Blocks of the selected district, in the same order as Picker_Block's items, so
        /// Picker_Block.SelectedIndex indexes this list directly; it stays null until a district is
        /// chosen.
        /// </summary>
        List<BlockMaster> ListBlockMasters;
        /// <summary>
        /// Pairs each required Entry with the localized message to show when it is empty;
        /// App.Validate_Mandatory receives the whole list, in the order FillLable added it.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// Required pickers with their messages; Validate_Mandatory_Pickers walks them in insertion
        /// order and reports only the first one that has no selection.
        /// </summary>
        List<KeyValuePair<Picker, string>> MandatoryPickers;

        /// <summary>
        /// Opens the form for a UDISE code the directory knows. The pickers are filled from the
        /// masters, and the fields the directory gave (App.ListInstituteDetails) are preselected.
        /// </summary>
        public AddNewInstititePage(string udise)
        {
            InitializeComponent();

            // Both lists are created here, before FillLable or any event handler can add to them
            // or read them.
            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            MandatoryPickers = new List<KeyValuePair<Picker, string>>();
            blockMasterDatabase = new BlockMasterDatabase();
            Entry_Udise.Text = udise;
            // Any stored language code other than "en" selects the Hindi gender list and the *_hi
            // display bindings.
            bool english = Preferences.Get("LanguageCode", "en") == "en";
            Picker_sex.ItemsSource = english ? App.Gender_En : App.Gender_Hi;

            // The constructor does not wait for this work, so FillLable starts before the masters
            // arrive; the four requests run one after another, and the pickers are bound only once
            // all four have finished.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Loading_activity.IsVisible = true;
                await HitService.GetDistrictMaster();
                await HitService.GetInstitutionType();
                await HitService.GetInstitutionFundedBy();
                await HitService.GetAcademicYear();
                // Each picker shows the App list itself, so its SelectedIndex is also an index
                // into that list; Btn_Next_Clicked uses this to map a selection back to its code.
                Picker_District.ItemsSource = App.ListDistrictMasters;
                Picker_District.ItemDisplayBinding = new Binding(english ? "dist_name" : "dist_name_hi");
                Picker_institution_type.ItemsSource = App.ListInstitutionType;
                Picker_institution_type.ItemDisplayBinding = new Binding(english ? "institution_type_desc" : "institution_type_desc_hi");
                Picker_institution_funded_by.ItemsSource = App.ListInstitutionFundedBy;
                Picker_institution_funded_by.ItemDisplayBinding = new Binding(english ? "institution_funded_by_desc" : "institution_funded_by_desc_hi");
                Picker_academic_year.ItemsSource = App.ListAcademicYear;
                Picker_academic_year.ItemDisplayBinding = new Binding("Academicyearsession");
                // Only the first directory record is used for preselection.
                if (App.ListInstituteDetails.Any())
                {
                    InstituteDetails known = App.ListInstituteDetails.ElementAt(0);
                    Entry_institution_name.Text = known.institution_name;
                    // FindIndex gives -1 when no item matches, which leaves the picker empty so
                    // the user must choose a value.
                    Picker_institution_type.SelectedIndex = App.ListInstitutionType.FindIndex(x => x.institution_type_id == known.institution_type);
                    Picker_institution_funded_by.SelectedIndex = App.ListInstitutionFundedBy.FindIndex(x => x.institution_funded_by == known.institution_funded_by);
                    // Fires Picker_District_SelectedIndexChanged, which loads the blocks and
                    // selects the known block.
                    Picker_District.SelectedIndex = App.ListDistrictMasters.FindIndex(x => x.dist_code == known.dist_cd);
                }
                Loading_activity.IsVisible = false;
            });

            // Not awaited: the required-field lists grow as each await inside FillLable completes,
            // so a check made before it finishes sees only the entries added so far.
            FillLable();
        }

        /// <summary>
        /// Builds the required-field lists, makes sure the language master for this page is loaded,
        /// and then sets the localized texts. The page-specific labels change only if
        /// App.ListLanguageMaster has a row whose trimmed, lower-cased form_id equals the page id;
        /// otherwise the texts from the XAML stay.
        /// </summary>
        private async void FillLable()
        {
            // The third argument is the English text LableTextAsync falls back to when no
            // translation is found.
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Udise, await App.LableTextAsync("AddNewInstitite", "V_Entry_Udise", "Please enter Udise code!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_name, await App.LableTextAsync("AddNewInstitite", "V_Entry_institution_name", "Please enter institution name!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_address, await App.LableTextAsync("AddNewInstitite", "V_Entry_institution_address", "Please enter institution address!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_pin_code, await App.LableTextAsync("AddNewInstitite", "V_Entry_institution_pin_code", "Please enter institution pin code!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_email_id, await App.LableTextAsync("AddNewInstitite", "V_Entry_email_id", "Please enter institution email id!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_password, await App.LableTextAsync("AddNewInstitite", "V_Entry_password", "Please enter password!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Confrm_password, await App.LableTextAsync("AddNewInstitite", "V_Entry_Confrm_password", "Please confirm your password first!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_principal_name, await App.LableTextAsync("AddNewInstitite", "V_Entry_principal_name", "Please enter principal name!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_principal_email, await App.LableTextAsync("AddNewInstitite", "V_Entry_principal_email", "Please enter principal email!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_mobile_no, await App.LableTextAsync("AddNewInstitite", "V_Entry_mobile_no", "Please enter principal mobile number!")));

            // District comes first, so if nothing is selected the district message appears first;
            // with a district chosen but no block, the block message appears.
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_District, await App.LableTextAsync("AddNewInstitite", "V_Picker_District", "Please choose District!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_Block, await App.LableTextAsync("AddNewInstitite", "V_Picker_Block", "Please choose Block!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_institution_type, await App.LableTextAsync("AddNewInstitite", "V_Picker_institution_type", "Please choose institution type!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_institution_funded_by, await App.LableTextAsync("AddNewInstitite", "V_Picker_institution_funded_by", "Please choose institution funded by!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_academic_year, await App.LableTextAsync("AddNewInstitite", "V_Picker_academic_year", "Please choose academic year!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_sex, await App.LableTextAsync("AddNewInstitite", "V_Picker_sex", "Please choose gender!")));

            // Lower-cased so it matches the lower-cased form_id comparison below, giving
            // "addnewinstitite".
            string pageID = "AddNewInstitite".ToLower();
            // If some language rows are already held, this page's rows come from the local
            // database; otherwise they are fetched from the service while the spinner shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService objHitService = new HitService();
                await objHitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            // The common labels are set whether or not this page has rows of its own.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");


            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_OnlineInstitutionRegistrationFormTitle.Text = await App.LableTextAsync(pageID, "Lbl_OnlineInstitutionRegistrationFormTitle", "Unknown");

                Lbl_Entry_Udise.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Udise", "Unknown");
                Entry_Udise.Placeholder = await App.LableTextAsync(pageID, "Entry_Udise", "Unknown");

                Lbl_Picker_District.Text = await App.LableTextAsync(pageID, "Lbl_Picker_District", "Unknown");
                Picker_District.Title = await App.LableTextAsync(pageID, "Picker_District", "Unknown");

                Lbl_Picker_Block.Text = await App.LableTextAsync(pageID, "Picker_Block", "Unknown");
                Picker_Block.Title = await App.LableTextAsync(pageID, "Picker_Block", "Unknown");

                Lbl_Entry_officeid_genpmis.Text = await App.LableTextAsync(pageID, "Entry_officeid_genpmis", "Unknown");
                Entry_officeid_genpmis.Placeholder = await App.LableTextAsync(pageID, "Entry_officeid_genpmis", "Unknown");

                Lbl_Entry_institution_name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_institution_name", "Unknown");
                Entry_institution_name.Placeholder = await App.LableTextAsync(pageID, "Entry_institution_name", "Unknown");

                Lbl_Entry_institution_address.Text = await App.LableTextAsync(pageID, "Lbl_Entry_institution_address", "Unknown");
                Entry_institution_address.Placeholder = await App.LableTextAsync(pageID, "Entry_institution_address", "Unknown");

                Lbl_Entry_institution_pin_code.Text = await App.LableTextAsync(pageID, "Lbl_Entry_institution_pin_code", "Unknown");
                Entry_institution_pin_code.Placeholder = await App.LableTextAsync(pageID, "Entry_institution_pin_code", "Unknown");

                Lbl_Picker_institution_type.Text = await App.LableTextAsync(pageID, "Lbl_Picker_institution_type", "Unknown");
                Picker_institution_type.Title = await App.LableTextAsync(pageID, "Picker_institution_type", "Unknown");

                Lbl_Picker_institution_funded_by.Text = await App.LableTextAsync(pageID, "Lbl_Picker_institution_funded_by", "Unknown");
                Picker_institution_funded_by.Title = await App.LableTextAsync(pageID, "Picker_institution_funded_by", "Unknown");

                Lbl_Entry_email_id.Text = await App.LableTextAsync(pageID, "Lbl_Entry_email_id", "Unknown");
                Entry_email_id.Placeholder = await App.LableTextAsync(pageID, "Entry_email_id", "Unknown");

                Lbl_Entry_password.Text = await App.LableTextAsync(pageID, "Lbl_Entry_password", "Unknown");
                Entry_password.Placeholder = await App.LableTextAsync(pageID, "Entry_password", "Unknown");

                Lbl_Entry_Confrm_password.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Confrm_password", "Unknown");
                Entry_Confrm_password.Placeholder = await App.LableTextAsync(pageID, "Entry_Confrm_password", "Unknown");

                Lbl_PrincipalDetails.Text = await App.LableTextAsync(pageID, "Lbl_PrincipalDetails", "Unknown");

                Lbl_Picker_academic_year.Text = await App.LableTextAsync(pageID, "Lbl_Picker_academic_year", "Unknown");
                Picker_academic_year.Title = await App.LableTextAsync(pageID, "Picker_academic_year", "Unknown");

                Lbl_Entry_principal_name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_principal_name", "Unknown");
                Entry_principal_name.Placeholder = await App.LableTextAsync(pageID, "Entry_principal_name", "Unknown");

                Lbl_Picker_sex.Text = await App.LableTextAsync(pageID, "Lbl_Picker_sex", "Unknown");
                Picker_sex.Title = await App.LableTextAsync(pageID, "Picker_sex", "Unknown");

                Lbl_Entry_principal_email.Text = await App.LableTextAsync(pageID, "Lbl_Entry_principal_email", "Unknown");
                Entry_principal_email.Placeholder = await App.LableTextAsync(pageID, "Entry_principal_email", "Unknown");

                Lbl_Entry_mobile_no.Text = await App.LableTextAsync(pageID, "Lbl_Entry_mobile_no", "Unknown");
                Entry_mobile_no.Placeholder = await App.LableTextAsync(pageID, "Entry_mobile_no", "Unknown");

                // One label covers the landline pair; STD code and number have only placeholders.
                Lbl_Landline.Text = await App.LableTextAsync(pageID, "Lbl_Landline", "Unknown");
                Entry_std_code.Placeholder = await App.LableTextAsync(pageID, "Entry_std_code", "Unknown");
                Entry_telephone_no.Placeholder = await App.LableTextAsync(pageID, "Entry_telephone_no", "Unknown");
            }
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Replaces the root page with a new navigation stack on the login page, so the back
            // button cannot return to this form.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        /// <summary>
        /// Submits the form through these gates in order: location, required entries, '&lt;' check,
        /// pickers, then password match. Each failed gate hides the spinner and returns without
        /// sending anything. Only after every gate passes are the server calls made.
        /// </summary>
        private async void Btn_Next_Clicked(object sender, EventArgs e)
        {
            // An empty latitude, or a latitude equal to the longitude (for example "0" and "0"),
            // only starts a location fetch; nothing is submitted, and the user must tap Next
            // again.
            if (string.IsNullOrEmpty(App.Latitude) || App.Latitude == App.Longitude)
            {
                Loading_activity.IsVisible = true;
                await HitService.GetLocation();
                Loading_activity.IsVisible = false;
            }
            else
            {
                if (await App.Validate_Mandatory(MandatoryFields))
                {
                    Loading_activity.IsVisible = true;
                    InstituteDetails instituteDetails = new InstituteDetails();

                    // A missing (null) text counts as "" here. The address is checked, but the
                    // password, mobile, STD code and telephone fields are not.
                    if ((Entry_officeid_genpmis.Text ?? "").Contains("<") || (Entry_institution_name.Text ?? "").Contains("<") || (Entry_institution_address.Text ?? "").Contains("<") ||
                        (Entry_institution_pin_code.Text ?? "").Contains("<") || (Entry_email_id.Text ?? "").Contains("<") || (Entry_principal_name.Text ?? "").Contains("<") || (Entry_principal_email.Text ?? "").Contains("<"))
                    {
                        Loading_activity.IsVisible = false;
                        await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                        return;
                    }

                    // Runs before any SelectedIndex is passed to ElementAt below, so each of those
                    // indexes is at least 0 at that point.
                    if (!await Validate_Mandatory_Pickers())
                    {
                        Loading_activity.IsVisible = false;
                        return;
                    }

                    instituteDetails.udise_code = Entry_Udise.Text;
                    instituteDetails.dist_cd = App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code;
                    // A block can be selected only after the district handler has filled
                    // ListBlockMasters, so by this point the list is not null.
                    instituteDetails.blk_cd = ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd;
                    instituteDetails.officeid_genpmis = Entry_officeid_genpmis.Text;
                    instituteDetails.institution_name = Entry_institution_name.Text;
                    instituteDetails.institution_address = Entry_institution_address.Text;
                    instituteDetails.institution_pin_code = Entry_institution_pin_code.Text;
                    instituteDetails.institution_type = App.ListInstitutionType.ElementAt(Picker_institution_type.SelectedIndex).institution_type_id;
                    instituteDetails.institution_funded_by = App.ListInstitutionFundedBy.ElementAt(Picker_institution_funded_by.SelectedIndex).institution_funded_by;
                    instituteDetails.email_id = Entry_email_id.Text;
                    // Checked after most fields are copied; on a mismatch the half-filled object
                    // is dropped and nothing is sent.
                    if (Entry_password.Text != Entry_Confrm_password.Text)
                    {
                        Loading_activity.IsVisible = false;
                        await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("AddNewInstitite", "V_Entry_Confrm_password_Notmatched", "Password and confirm password not matched!"), App.Btn_OK);
                        return;
                    }
                    instituteDetails.passwrd = Entry_password.Text;
                    // The object carries both the plain password and its SHA-256 hash; the plain
                    // one is used again for the login call below.
                    instituteDetails.Hpasswrd = Models.Sha256Hash.Sha256(Entry_password.Text);
                    instituteDetails.mac_address = null;
                    instituteDetails.latitude = App.Latitude;
                    instituteDetails.logitude = App.Longitude;
                    // The state code is fixed at "02" for every registration.
                    instituteDetails.state_cd = "02";
                    List<InstituteDetails> instituteDetailslist = new List<InstituteDetails>();
                    // Academic year and UDISE are saved to Preferences before any server call, so
                    // they remain even if registration later fails.
                    Preferences.Set("ay", App.ListAcademicYear.ElementAt(Picker_academic_year.SelectedIndex).Academicyear);
                    Preferences.Set("udise", instituteDetails.udise_code);
                    instituteDetailslist.Add(instituteDetails);

                    if (await Validate_Mandatory_Pickers())
                    {
                        string Gender = null;
                        // Maps by position in the gender list: index 0 becomes "M", 1 becomes "F",
                        // and any other index becomes "T". The picker check above rules out -1.
                        if (Picker_sex.SelectedIndex == 0)
                        {
                            Gender = "M";
                        }
                        else if (Picker_sex.SelectedIndex == 1)
                        {
                            Gender = "F";
                        }
                        else
                        {
                            Gender = "T";
                        }
                        InstitutePrinciple institutePrinciple = new InstitutePrinciple();
                        institutePrinciple.udise_code = Entry_Udise.Text;
                        institutePrinciple.academic_year = App.ListAcademicYear.ElementAt(Picker_academic_year.SelectedIndex).Academicyear;
                        institutePrinciple.principal_name = Entry_principal_name.Text;
                        institutePrinciple.principal_email = Entry_principal_email.Text;
                        institutePrinciple.mobile_no = Entry_mobile_no.Text;
                        institutePrinciple.std_code = Entry_std_code.Text;
                        institutePrinciple.telephone_no = Entry_telephone_no.Text;
                        institutePrinciple.sex = Gender;
                        institutePrinciple.mac_address = null;
                        List<InstitutePrinciple> institutePrincipleList = new List<InstitutePrinciple>();
                        institutePrincipleList.Add(institutePrinciple);
                        // The calls are chained: the principal is sent only if the institute
                        // registration returns 200, and login is attempted only if both return
                        // 200. Any other status produces no message here.
                        if (await HitService.RegisterInst(instituteDetailslist) == 200)
                        {
                            if (await HitService.RegisterPrinciple(institutePrincipleList) == 200)
                            {
                                await HitService.ValidateLogin(instituteDetailslist.ElementAt(0).udise_code, instituteDetailslist.ElementAt(0).passwrd);
                            }
                        }


                        // The spinner is hidden after the chain whatever its outcome.
                        Loading_activity.IsVisible = false;
                        Loading_activity.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the blocks for the newly chosen district and rebinds Picker_Block. A SelectedIndex
        /// of -1, meaning the selection was cleared, leaves the blocks as they were.
        /// </summary>
        private async void Picker_District_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_District.SelectedIndex != -1)
            {
                Loading_activity.IsVisible = true;
                // Blocks are fetched from the service first, then read back from the local store
                // by the same district code.
                await HitService.GetBlocks(App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code);
                // Materialized as a List so that FindIndex below and ElementAt in Btn_Next_Clicked
                // work on a stable order.
                ListBlockMasters = blockMasterDatabase.GetBlockMaster(App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code).ToList();
                Picker_Block.ItemsSource = ListBlockMasters;
                if (Preferences.Get("LanguageCode", "en") == "en")
                {
                    Picker_Block.ItemDisplayBinding = new Binding("block_name");
                }
                else
                {
                    Picker_Block.ItemDisplayBinding = new Binding("block_name_hi");
                }
                // When the directory supplied a record, its block is preselected; if that block is
                // not in the district, FindIndex gives -1 and the picker stays empty.
                if (App.ListInstituteDetails.Any())
                {
                    Picker_Block.SelectedIndex = ListBlockMasters.FindIndex(x => x.block_cd == App.ListInstituteDetails.ElementAt(0).blk_cd);
                }
                Loading_activity.IsVisible = false;
            }
        }

        private void Entry_institution_name_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every keystroke. If the new text fails App.ValidateAddress, it is replaced with
        /// the previous text; setting Text raises this event again with the old value. Empty text
        /// is never reverted.
        /// </summary>
        private async void Entry_institution_address_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!await App.ValidateAddress(Entry_institution_address.Text, "institution address!"))
            {
                if (!string.IsNullOrEmpty(Entry_institution_address.Text))
                {
                    Entry_institution_address.Text = e.OldTextValue;
                }
            }
        }

        /// <summary>
        /// Checked only when the field loses focus. An invalid, non-empty PIN is cleared rather
        /// than reverted, so the user must retype it.
        /// </summary>
        private async void Entry_institution_pin_code_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidatePIN(Entry_institution_pin_code.Text, "institution PIN Code!"))
            {
                if (!string.IsNullOrEmpty(Entry_institution_pin_code.Text))
                {
                    Entry_institution_pin_code.Text = null;
                }
            }
        }

        /// <summary>
        /// Same pattern as the PIN field: an invalid, non-empty email is cleared on losing focus.
        /// </summary>
        private async void Entry_email_id_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateEmail(Entry_email_id.Text, "institution email-ID!"))
            {
                if (!string.IsNullOrEmpty(Entry_email_id.Text))
                {
                    Entry_email_id.Text = null;
                }
            }
        }

        /// <summary>
        /// Checked per keystroke like the address: an invalid name goes back to its previous text,
        /// and empty text is left alone.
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
        /// An invalid, non-empty mobile number is cleared on losing focus; App.ValidatePhoneNumber
        /// decides what counts as valid.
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
        /// STD code and landline number are not in the required lists; they are only checked as
        /// numeric when present.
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

        /// <summary>
        /// Alerts with the first unselected picker's message, moves focus to that picker and
        /// returns false. It returns true when every picker has a selection, and also when the list
        /// is still empty.
        /// </summary>
        public async Task<bool> Validate_Mandatory_Pickers()
        {
            for (int i = 0; i < MandatoryPickers.Count(); i++)
            {
                if (MandatoryPickers.ElementAt(i).Key.SelectedIndex == -1)
                {
                    await DisplayAlert(App.AppName, MandatoryPickers.ElementAt(i).Value, App.Btn_OK);
                    MandatoryPickers.ElementAt(i).Key.Focus();
                    return false;
                }
            }
            return true;
        }
    }
}
