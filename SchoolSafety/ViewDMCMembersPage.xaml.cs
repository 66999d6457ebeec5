/*
 * Shows a list of DMC member records, fills the page's labels from a language table, and lets the
 * user add a member, edit one, or dial its mobile or landline number. The constructor binds the
 * list and starts label loading without awaiting it. A tap opens an action sheet, and the chosen
 * text is matched against the same label strings built again, so each branch depends on those
 * calls returning the same text both times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{

    public partial class ViewDMCMembersPage : ContentPage
    {
        public ViewDMCMembersPage(List<DMCMembers> ListDMC)
        {
            InitializeComponent();
            DetailedList.ItemsSource = ListDMC;
            // FillLable is async void, so the constructor returns before the labels are filled,
            // and any exception it raises is not observed here.
            FillLable();
        }

        private async void FillLable()
        {
            var pageID = "ViewDMCMembers".ToLower();
            // If the language list already has entries, this page's labels are loaded through
            // LanguageMasterDatabase; otherwise they are fetched through HitService while the
            // loading indicator is visible.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase objLanguageMasterDatabase = new LanguageMasterDatabase();
                await objLanguageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService objHitService = new HitService();
                await objHitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav");


            // Page-specific labels are set only when some entry's form_id, trimmed and lowercased,
            // equals "viewdmcmembers".
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_DMCommitteeMembers.Text = await App.LableTextAsync(pageID, "Lbl_DMCommitteeMembers");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew");
            }
        }

        void Btn_AddNew_Clicked(System.Object sender, System.EventArgs e)
        {
            // Null opens the member form with no existing id, whereas the edit path passes the
            // record's dmcid.
            Navigation.PushAsync(new DMCMembersPage(null));
        }

        async void DetailedList_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var currentrecord = e.Item as DMCMembers;

            var action = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"), await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.mobile_no, await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.std_cd + currentrecord.telephone_no);
            if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                await Navigation.PushAsync(new DMCMembersPage(currentrecord.dmcid));
            }
            else if (action == await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.mobile_no)
            {
                try
                {
                    // Only the mobile number gets the "+91" prefix. Any dialer error is silently
                    // ignored.
                    PhoneDialer.Open("+91" + currentrecord.mobile_no);
                }
                catch (Exception)
                {
                }
            }
            else if (action == await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.std_cd + currentrecord.telephone_no)
            {
                try
                {
                    PhoneDialer.Open(currentrecord.std_cd + currentrecord.telephone_no);
                }
                catch (Exception)
                {
                }
            }
          

        }
    }
}
