/*
 * Shows a form for one DMC member. Given a dmcid, it fills the entries from the first matching
 * local row and locks the designation picker once that designation is found; otherwise it shows an
 * empty form with designations read from the local table. The constructor starts FillLable without
 * awaiting it, and FillLable loads the localized labels and fills MandatoryFields, which the
 * Update handler later passes to App.Validate_Mandatory. Update builds a one-item list, sends it
 * through HitService and returns to the tab page on status 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DMCMembersPage : ContentPage
    {
        /// <summary>
        /// Created only when a dmcid is given; it stays null for a blank form.
        /// </summary>
        DMCMembersDatabase dMCMembersDatabase;
        DMCMemberDesignationDatabase dMCMemberDesignationDatabase;
        /// <summary>
        /// Null or empty means a blank form; the value is copied into the dmcid of the record sent
        /// on Update.
        /// </summary>
        string DMC_ID = null;
        /// <summary>
        /// Pairs each required Entry with its localized message; filled by FillLable.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        /// <summary>
        /// The same list is bound to the picker, so picker_Designation.SelectedIndex indexes
        /// straight into it on Update.
        /// </summary>
        List<DMCMemberDesignation> DesignationForPicker;
        public DMCMembersPage(string dmcid)
        {        
            InitializeComponent();

            dMCMemberDesignationDatabase = new DMCMemberDesignationDatabase();

            DMC_ID = dmcid;

            //DMC memebers ======================
            MandatoryFields = new List<KeyValuePair<Entry, string>>();

            if (!string.IsNullOrEmpty(DMC_ID))
            {
                dMCMembersDatabase = new DMCMembersDatabase();
                // The criteria hold the id and the academic year, so the in-memory filter keeps
                // rows whose dmcid equals either one. The default year is taken three months back,
                // so a date in a year's first three months yields the previous year.
                var mylist = dMCMembersDatabase.GetDMCMembers("Select * from DMCMembers where dmcid = ? and  academic_yr = ?", new string[] { DMC_ID, Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) });

                // Assumes at least one row passed the filter, because ElementAt(0) throws on an
                // empty sequence. mylist is a deferred LINQ sequence, so each ElementAt(0) call
                // runs the filter again.
                Entry_Name.Text = mylist.ElementAt(0).name_member;
                Entry_Description.Text = mylist.ElementAt(0).member_description;
                Entry_Mobile.Text = mylist.ElementAt(0).mobile_no;

                Entry_STDCode.Text = mylist.ElementAt(0).std_cd;
                Entry_Telephone.Text = mylist.ElementAt(0).telephone_no;
                Entry_email.Text = mylist.ElementAt(0).email_address;

                DesignationForPicker = App.ListDMCMemberDesignation;
                picker_Designation.ItemsSource = DesignationForPicker;

                // Any language code other than "en" shows the NM_hi property.
                if (Preferences.Get("LanguageCode", "en") == "en")
                {
                    picker_Designation.ItemDisplayBinding = new Binding("NM");
                }
                else
                {
                    picker_Designation.ItemDisplayBinding = new Binding("NM_hi");
                }

                // FindIndex gives -1 when no designation ID equals member_desg_cd, which leaves
                // the picker with no selection.
                picker_Designation.SelectedIndex = DesignationForPicker.FindIndex(x => x.ID == mylist.ElementAt(0).member_desg_cd);

                if (picker_Designation.SelectedIndex != -1)
                {
                    // Only a matched designation is locked; an unmatched picker stays editable so
                    // Update's selection check can still pass.
                    picker_Designation.IsEnabled = false;
                }
            }
            else
            {
                //for Desg

                DesignationForPicker = dMCMemberDesignationDatabase.GetDMCMemberDesignation("select * from DMCMemberDesignation").ToList();
                picker_Designation.ItemsSource = DesignationForPicker;

                if (Preferences.Get("LanguageCode", "en") == "en")
                {
                    picker_Designation.ItemDisplayBinding = new Binding("NM");
                }
                else
                {
                    picker_Designation.ItemDisplayBinding = new Binding("NM_hi");
                }
            }
          

            // Runs until its first await and then returns, so the constructor finishes before the
            // labels and MandatoryFields are ready.
            FillLable();
        }

        async void FillLable()
        {
            // Each message has an English fallback in case the key is not found.
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Name, await App.LableTextAsync("DMCMembers", "Validation_Entry_Name", "Please enter name!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Description, await App.LableTextAsync("DMCMembers", "Validation_Entry_Description", "Please enter description!")));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Mobile, await App.LableTextAsync("DMCMembers", "Validation_Entry_Mobile", "Please enter mobile number!")));

            string pageID = "dmcmembers";

            // If language rows are already cached, the page's texts are refreshed from the local
            // database; otherwise they are fetched through HitService while the loading indicator
            // is shown.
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

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");

            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Labels are overwritten only when a cached row's form_id, trimmed and lowercased,
            // equals pageID; otherwise the texts set in XAML remain.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_DMC_Members.Text = await App.LableTextAsync(pageID, "Lbl_DMC_Members", "Unknown");

                Lbl_Entry_Name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Name", "Unknown");
                Entry_Name.Placeholder = await App.LableTextAsync(pageID, "Entry_Name", "Unknown");

                Lbl_picker_Designation.Text = await App.LableTextAsync(pageID, "Lbl_picker_Designation", "Unknown");
                picker_Designation.Title = await App.LableTextAsync(pageID, "picker_Designation", "Unknown");

                Lbl_Entry_Description.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Description", "Unknown");
                Entry_Description.Placeholder = await App.LableTextAsync(pageID, "Entry_Description", "Unknown");


                Lbl_Entry_Mobile.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Mobile", "Unknown");
                Entry_Mobile.Placeholder = await App.LableTextAsync(pageID, "Entry_Mobile", "Unknown");

                Lbl_Entry_STDCode.Text = await App.LableTextAsync(pageID, "Lbl_Entry_STDCode", "Unknown");
                Entry_STDCode.Placeholder = await App.LableTextAsync(pageID, "Entry_STDCode", "Unknown");

                Lbl_Entry_Telephone.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Telephone", "Unknown");
                Entry_Telephone.Placeholder = await App.LableTextAsync(pageID, "Entry_Telephone", "Unknown");

                Lbl_Entry_email.Text = await App.LableTextAsync(pageID, "Lbl_Entry_email", "Unknown");
                Entry_email.Placeholder = await App.LableTextAsync(pageID, "Entry_email", "Unknown");

                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");

            }
        }

        async void Entry_Name_Unfocused(object sender, FocusEventArgs e)
        {
            // A rejected value is blanked, so it never reaches Update. For name, description and
            // mobile, the blank field then fails the mandatory check.
            if (!await App.ValidateName(Entry_Name.Text, "Name"))
            {
                Entry_Name.Text = null;
            }
        }

        async void Entry_Description_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateAlphaNumeric(Entry_Description.Text, "Description"))
            {
                Entry_Description.Text = null;
            }
        }

        async void Entry_Mobile_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidatePhoneNumber(Entry_Mobile.Text, "Mobile Number"))
            {
                Entry_Mobile.Text = null;
            }
        }


        async void Entry_STDCode_Unfocused(object sender, FocusEventArgs e)
        {
            // STD code and telephone use the same numeric check but are not in MandatoryFields, so
            // they may stay empty.
            if (!await App.ValidateNumaric(Entry_STDCode.Text, "STD Code"))
            {
                Entry_STDCode.Text = null;
            }
        }

        async void Entry_Telephone_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_Telephone.Text, "Contact Number"))
            {
                Entry_Telephone.Text = null;
            }
        }

        async void Entry_email_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateEmail(Entry_email.Text, "Email"))
            {
                Entry_email.Text = null;
            }
        }

        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack with a new tab page, discarding whatever was
            // typed.
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }

        async void Btn_Update_Clicked(object sender, EventArgs e)
        {

            // Designation is checked first because it is not an Entry and so cannot be in
            // MandatoryFields.
            if (picker_Designation.SelectedIndex == -1)
            {
                await DisplayAlert(App.AppName, "Please select Designation!", App.Btn_OK);
                picker_Designation.Focus();
                return;
            }

            // Mobile is checked here with a fixed English message, before the localized mandatory
            // check runs.
            if (string.IsNullOrEmpty(Entry_Mobile.Text))
            {
                await DisplayAlert(App.AppName, "Please Enter Mobile Number !", App.Btn_OK);
                return;
            }

            if (await App.Validate_Mandatory(MandatoryFields))
            {
                Loading_activity.IsVisible = true;
                List<DMCMembers> dMCMembers = new List<DMCMembers>();
                DMCMembers DMCMember = new DMCMembers();

                DMCMember.name_member = Entry_Name.Text;
                // The picker index maps back to the designation ID through the list bound as
                // ItemsSource.
                DMCMember.member_desg_cd = DesignationForPicker.ElementAt(picker_Designation.SelectedIndex).ID;

                DMCMember.member_description = Entry_Description.Text;
                DMCMember.mobile_no = Entry_Mobile.Text;

                DMCMember.std_cd = Entry_STDCode.Text;
                DMCMember.telephone_no = Entry_Telephone.Text;
                DMCMember.email_address = Entry_email.Text;
                DMCMember.dmcid = DMC_ID;

                dMCMembers.Add(DMCMember);

                // ID is left at its default of 0; the record goes to the service, not to the local
                // table.
                int status = await HitService.InsertDMCMembers(dMCMembers);

                // On any other status the page stays open with its entries intact and only the
                // indicator is hidden.
                if (status == 200)
                {
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
                Loading_activity.IsVisible = false;
            }
        }
    }



}
