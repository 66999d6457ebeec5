/*
 * Drives the institution details form. The constructor fills the entries from the first saved
 * institute record and loads the district list. It then loads the type and funded-by lists,
 * refreshing them from the service when online and otherwise reading only the local tables, and
 * starts FillLable without awaiting it. FillLable builds the mandatory entry and picker lists with
 * localized messages and then sets the page's captions. Choosing a district fetches that
 * district's blocks and preselects the saved block. Update validates the input, builds one
 * InstituteDetails from the entries and selections, posts it, and on a result of 200 logs in again
 * with the stored credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstPage : ContentPage
    {

        /// <summary>
        /// Local database accessors. The block, type and funded-by ones supply the picker lists
        /// below.
        /// </summary>
        BlockMasterDatabase blockMasterDatabase;
        InstitutionFundedByDatabase institutionFundedByDatabase;
        InstitutionTypeDatabase institutionTypeDatabase;
        InstituteDetailsDatabase instituteDetailsDatabase;
        InstitutePrincipleDatabase institutePrincipleDatabase;

        /// <summary>
        /// Item lists behind the block, type and funded-by pickers. A picker's SelectedIndex is
        /// used directly as an index into its list, so each list must stay the one assigned as that
        /// picker's ItemsSource.
        /// </summary>
        List<BlockMaster> ListBlockMasters;
        List<InstitutionFundedBy> ListInstitutionFundedBy;
        List<InstitutionType> ListInstitutionType;

        /// <summary>
        /// Each pair holds a control and the localized message shown when that control is left
        /// empty. FillLable adds the pairs in order, and validation reports the first failing pair
        /// in that order.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        List<KeyValuePair<Picker, string>> MandatoryPickers;



        public InstPage()
        {
            InitializeComponent();


            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            MandatoryPickers = new List<KeyValuePair<Picker, string>>();


            blockMasterDatabase = new BlockMasterDatabase();
            institutionFundedByDatabase = new InstitutionFundedByDatabase();
            institutionTypeDatabase = new InstitutionTypeDatabase();
            instituteDetailsDatabase = new InstituteDetailsDatabase();
            institutePrincipleDatabase = new InstitutePrincipleDatabase();

            // The Udise entry is read-only: it shows the saved code, and Update sends that code
            // unchanged.
            Entry_Udise.IsEnabled = false;
            Picker_District.ItemsSource = App.ListDistrictMasters;

            // Any language code other than "en" binds to the _hi display field. The same choice is
            // repeated for the other pickers.
            if (Preferences.Get("LanguageCode", "en") == "en")
            {
                Picker_District.ItemDisplayBinding = new Binding("dist_name");
            }
            else
            {
                Picker_District.ItemDisplayBinding = new Binding("dist_name_hi");
            }



            // The form is filled from the first element of App.ListInstituteDetails; if that list
            // is empty, ElementAt throws and the catch leaves the form blank. Setting
            // Picker_District.SelectedIndex raises SelectedIndexChanged, which loads the blocks
            // for that district. If no district matches, FindIndex gives -1 and nothing is
            // selected.
            try
            {
                Entry_Udise.Text = App.ListInstituteDetails.ElementAt(0).udise_code;
                Picker_District.SelectedIndex = App.ListDistrictMasters.FindIndex(X => X.dist_code == App.ListInstituteDetails.ElementAt(0).dist_cd);

                Entry_officeid_genpmis.Text = App.ListInstituteDetails.ElementAt(0).officeid_genpmis;
                Entry_institution_name.Text = App.ListInstituteDetails.ElementAt(0).institution_name;
                Entry_institution_address.Text = App.ListInstituteDetails.ElementAt(0).institution_address;
                Entry_institution_pin_code.Text = App.ListInstituteDetails.ElementAt(0).institution_pin_code;
                Entry_email_id.Text = App.ListInstituteDetails.ElementAt(0).email_id;

                // Any failure here is swallowed so the entry text set above is kept. The type and
                // funded-by selections are set again once their lists load in the main-thread
                // block below.
                try
                {
                    Picker_institution_type.SelectedIndex = ListInstitutionType.FindIndex(x => x.institution_type_id == App.ListInstituteDetails.ElementAt(0).institution_type);
                    Picker_institution_funded_by.SelectedIndex = ListInstitutionFundedBy.FindIndex(x => x.institution_funded_by == App.ListInstituteDetails.ElementAt(0).institution_funded_by);
                }
                catch
                {

                }

            }
            catch (Exception)
            {

            }

            // This call is not awaited, so the constructor continues to FillLable while the lists
            // are still loading. Until this block assigns them, ListInstitutionType and
            // ListInstitutionFundedBy are unset.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                //Picker_institution_type
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The service call is awaited before the local table is queried, and the
                    // picker is filled from that query.
                    await HitService.GetInstitutionType();
                    ListInstitutionType = institutionTypeDatabase.GetInstitutionType("select * from InstitutionType").ToList();
                    Picker_institution_type.ItemsSource = ListInstitutionType;

                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        Picker_institution_type.ItemDisplayBinding = new Binding("institution_type_desc");
                    }
                    else
                    {
                        Picker_institution_type.ItemDisplayBinding = new Binding("institution_type_desc_hi");
                    }

                    //Picker_institution_funded_by
                    await HitService.GetInstitutionFundedBy();
                    ListInstitutionFundedBy = institutionFundedByDatabase.GetInstitutionFundedBy("select * from InstitutionFundedBy").ToList();
                    Picker_institution_funded_by.ItemsSource = ListInstitutionFundedBy;

                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        Picker_institution_funded_by.ItemDisplayBinding = new Binding("institution_funded_by_desc");
                    }
                    else
                    {
                        Picker_institution_funded_by.ItemDisplayBinding = new Binding("institution_funded_by_desc_hi");
                    }

                    // Reselects the saved type and funded-by values. A value with no match gives
                    // -1 and leaves the picker empty.
                    Picker_institution_type.SelectedIndex = ListInstitutionType.FindIndex(x => x.institution_type_id == App.ListInstituteDetails.ElementAt(0).institution_type);
                    Picker_institution_funded_by.SelectedIndex = ListInstitutionFundedBy.FindIndex(x => x.institution_funded_by == App.ListInstituteDetails.ElementAt(0).institution_funded_by);
                }
                else
                {
                    // Offline path: once the alert is dismissed, both lists come from whatever the
                    // local tables already hold.
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);

                    ListInstitutionType = institutionTypeDatabase.GetInstitutionType("select * from InstitutionType").ToList();
                    Picker_institution_type.ItemsSource = ListInstitutionType;
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        Picker_institution_type.ItemDisplayBinding = new Binding("institution_type_desc");
                    }
                    else
                    {
                        Picker_institution_type.ItemDisplayBinding = new Binding("institution_type_desc_hi");
                    }

                    //Picker_institution_funded_by

                    ListInstitutionFundedBy = institutionFundedByDatabase.GetInstitutionFundedBy("select * from InstitutionFundedBy").ToList();
                    Picker_institution_funded_by.ItemsSource = ListInstitutionFundedBy;
                    // This binding is replaced right below by the language-dependent one.
                    Picker_institution_funded_by.ItemDisplayBinding = new Binding("institution_funded_by_desc");
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        Picker_institution_funded_by.ItemDisplayBinding = new Binding("institution_funded_by_desc");
                    }
                    else
                    {
                        Picker_institution_funded_by.ItemDisplayBinding = new Binding("institution_funded_by_desc_hi");
                    }

                    Picker_institution_type.SelectedIndex = ListInstitutionType.FindIndex(x => x.institution_type_id == App.ListInstituteDetails.ElementAt(0).institution_type);
                    Picker_institution_funded_by.SelectedIndex = ListInstitutionFundedBy.FindIndex(x => x.institution_funded_by == App.ListInstituteDetails.ElementAt(0).institution_funded_by);
                }



            });

            // FillLable is async void and not awaited. It runs up to its first incomplete await,
            // and the rest finishes after the constructor returns.
            FillLable();
        }

        /// <summary>
        /// Fills MandatoryFields and MandatoryPickers with localized messages, falling back to the
        /// given English text. It then makes sure this page's language rows are loaded before
        /// reading any captions. Because the lists fill across awaits, validation run very early
        /// may see only part of them.
        /// </summary>
        async void FillLable()
        {
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Udise, await App.LableTextAsync("Inst", "V_Entry_Udise", "Please enter Udise code!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_name, await App.LableTextAsync("Inst", "V_Entry_institution_name", "Please enter institution name!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_address, await App.LableTextAsync("Inst", "V_Entry_institution_address", "Please enter institution address!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_institution_pin_code, await App.LableTextAsync("Inst", "V_Entry_institution_pin_code", "Please enter institution pin code!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_email_id, await App.LableTextAsync("Inst", "V_Entry_email_id", "Please enter institution email id!")));


            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_District, await App.LableTextAsync("Inst", "V_Picker_District", "Please choose District!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_Block, await App.LableTextAsync("Inst", "V_Picker_Block", "Please choose Block!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_institution_type, await App.LableTextAsync("Inst", "V_Picker_institution_type", "Please choose institution type!")));
            MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_institution_funded_by, await App.LableTextAsync("Inst", "V_Picker_institution_funded_by", "Please choose institution funded by!")));


            // "inst" serves both as the form id requested from the language source and as the
            // value matched against form_id below.
            string pageID = "Inst".ToLower();

            // If any language rows are already in memory, this page's rows are filled from the
            // local database. Otherwise they are fetched from the service while the loading
            // indicator is shown.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                this.Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                this.Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");

            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Captions are replaced only when at least one language row belongs to this form,
            // matched after trimming and lowercasing form_id. Otherwise the XAML texts remain.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_OnlineInstitutionRegistrationForm.Text = await App.LableTextAsync(pageID, "Lbl_OnlineInstitutionRegistrationForm", "Unknown");
                Lbl_Entry_Udise.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Udise", "Unknown");
                Entry_Udise.Placeholder = await App.LableTextAsync(pageID, "Entry_Udise", "Unknown");
                Lbl_Picker_District.Text = await App.LableTextAsync(pageID, "Lbl_Picker_District", "Unknown");
                Picker_District.Title = await App.LableTextAsync(pageID, "Picker_District", "Unknown");
                Lbl_Picker_Block.Text = await App.LableTextAsync(pageID, "Lbl_Picker_Block", "Unknown");
                Picker_Block.Title = await App.LableTextAsync(pageID, "Picker_Block", "Unknown");
                Lbl_Entry_officeid_genpmis.Text = await App.LableTextAsync(pageID, "Lbl_Entry_officeid_genpmis", "Unknown");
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
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        /// <summary>
        /// Checks the pickers in MandatoryPickers order. For the first one with no selection, it
        /// shows that picker's message, focuses it and returns false. It returns true when none is
        /// unselected, including when the list is empty.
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

        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            // Checks run in this order: empty mandatory entries, then '<' in free-text entries,
            // then the pickers. Each failure stops the update before anything is sent.
            if (await App.Validate_Mandatory(MandatoryFields))
            {
                // Null text counts as empty. The Udise entry is not checked because it cannot be
                // edited.
                if ((Entry_officeid_genpmis.Text ?? "").Contains('<') || (Entry_institution_name.Text ?? "").Contains('<') || (Entry_institution_address.Text ?? "").Contains('<') || (Entry_institution_pin_code.Text ?? "").Contains('<') || (Entry_email_id.Text ?? "").Contains('<'))
                {
                    await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                    return;
                }

                if (!await Validate_Mandatory_Pickers())
                {
                    return;
                }

                // This explicit index check guards the ElementAt lookups below, even if
                // MandatoryPickers is not yet fully filled. It returns without a message.
                if (Picker_District.SelectedIndex == -1 || Picker_Block.SelectedIndex == -1 || Picker_institution_type.SelectedIndex == -1 || Picker_institution_funded_by.SelectedIndex == -1)
                {
                    return;
                }


                this.Loading_activity.IsVisible = true;
                InstituteDetails x = new InstituteDetails();


                x.udise_code = Entry_Udise.Text;
                // Each SelectedIndex is mapped to the item at the same position in the list bound
                // to that picker. For example, index 2 in Picker_Block gives
                // ListBlockMasters[2].block_cd.
                x.dist_cd = App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code;
                x.blk_cd = ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd;
                x.officeid_genpmis = Entry_officeid_genpmis.Text;
                x.institution_name = Entry_institution_name.Text;
                x.institution_address = Entry_institution_address.Text;
                x.institution_pin_code = Entry_institution_pin_code.Text;
                x.institution_type = ListInstitutionType.ElementAt(Picker_institution_type.SelectedIndex).institution_type_id;
                x.institution_funded_by = ListInstitutionFundedBy.ElementAt(Picker_institution_funded_by.SelectedIndex).institution_funded_by;
                x.email_id = Entry_email_id.Text;
                x.mac_address = null;
                x.latitude = App.Latitude;
                x.logitude = App.Longitude;
                // A fixed state code and the password from the first login record are sent with
                // every update.
                x.state_cd = "02";
                x.passwrd = App.ListLoginData.ElementAt(0).password;

                List<InstituteDetails> instituteDetails = new List<InstituteDetails>();
                instituteDetails.Add(x);

                // The pickers are checked again. Nothing has changed since the earlier check, so
                // it gives the same result.
                if (await Validate_Mandatory_Pickers())
                {
                    // Only a result of 200 triggers a fresh login with the stored Udise and
                    // password. Any other result just hides the loading indicator.
                    if (await HitService.RegisterInst(instituteDetails) == 200)
                    {
                        await HitService.ValidateLogin(App.ListLoginData.ElementAt(0).Udise, App.ListLoginData.ElementAt(0).password);
                    }
                }

                this.Loading_activity.IsVisible = false;

            }
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Cancel leaves the page without sending anything. PopAsync is not awaited.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Runs both on user choice and when the constructor preselects the saved district. A
        /// cleared selection (-1) changes nothing.
        /// </summary>
        private async void Picker_District_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_District.SelectedIndex != -1)
            {
                this.Loading_activity.IsVisible = true;
                // The service call for the district's blocks is awaited before the local block
                // table is read for the same district code.
                await HitService.GetBlocks(App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code);
                ListBlockMasters = blockMasterDatabase.GetBlockMaster(
                    App.ListDistrictMasters.ElementAt(Picker_District.SelectedIndex).dist_code).ToList();

                Picker_Block.ItemsSource = ListBlockMasters;
                Picker_Block.ItemDisplayBinding = new Binding("block_name");
                // Preselects the block saved in the first institute record. If that block is not
                // in this district's list, the result is -1 and no block is selected.
                Picker_Block.SelectedIndex = ListBlockMasters.FindIndex(x => x.block_cd == App.ListInstituteDetails.ElementAt(0).blk_cd);
                this.Loading_activity.IsVisible = false;
            }
        }

        private async void Entry_institution_name_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private async void Entry_institution_address_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Restores the previous text only when the new text is non-empty and
            // App.ValidateAddress rejects it. Clearing the entry is therefore always allowed.
            if ((!await App.ValidateAddress(this.Entry_institution_address.Text, "institution address!")) && (!string.IsNullOrEmpty(this.Entry_institution_address.Text)))
            {
                this.Entry_institution_address.Text = e.OldTextValue;
            }
        }

        private async void Entry_institution_pin_code_Unfocused(object sender, FocusEventArgs e)
        {
            // When focus leaves the entry, a non-empty PIN that App.ValidatePIN rejects is
            // cleared. An empty entry is left to the mandatory check on Update.
            if ((!await App.ValidatePIN(this.Entry_institution_pin_code.Text, "institution PIN Code!")) && (!string.IsNullOrEmpty(this.Entry_institution_pin_code.Text)))
            {
                this.Entry_institution_pin_code.Text = null;
            }
        }

        private async void Entry_email_id_Unfocused(object sender, FocusEventArgs e)
        {
            // When focus leaves the entry, a non-empty email that App.ValidateEmail rejects is
            // cleared. An empty entry is caught by the mandatory check on Update.
            if ((!await App.ValidateEmail(this.Entry_email_id.Text, "institution email-ID!")) && (!string.IsNullOrEmpty(this.Entry_email_id.Text)))
            {
                this.Entry_email_id.Text = null;
            }
        }
    }
}
