/*
 * Shows the IEC master records for the stored academic year, fills the page's labels in the
 * current language, and handles taps on a record. Records with no attachment open the entry page
 * directly. Others offer a choice between viewing the attached PDF and editing. The constructor
 * loads the list synchronously, then starts label filling without awaiting it, so labels can
 * change after the page appears.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace SchoolSafety
{
    public partial class ViewIECMasterPage : ContentPage
    {
        IECMasterDatabase iECMasterDatabase = new IECMasterDatabase();
        public ViewIECMasterPage()
        {
            InitializeComponent();
            // The academic year comes from the "ay" preference. When that is unset, the default is
            // the year of the date three months back, so from January through March it is the
            // previous calendar year.
            List<IECMaster> iECMasters = iECMasterDatabase.GetIECMaster("select * from IECMaster where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
            DetailedList.ItemsSource = iECMasters;
            FillLable();
        }
        async void FillLable()
        {
            string pageID = "ViewIECMaster".ToLower();
            // If language entries are already cached, this page's entries are loaded through the
            // local database. Otherwise they are fetched from the service while the loading
            // indicator shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase db = new LanguageMasterDatabase();
                await db.FillLanguageMasterAsync(pageID);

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
            // Page-specific labels are set only when a loaded entry belongs to this page;
            // otherwise they keep their existing text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Btn_Add_New.Text = await App.LableTextAsync(pageID, "Btn_Add_New", "Unknown");
                Lbl_PageTitle.Text = await App.LableTextAsync(pageID, "Lbl_PageTitle", "Unknown");
            }
        }

        private void Btn_Add_New_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IECMasterPage("N"));
        }

        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentRecord = e.Item as IECMaster;
            // A record without an Extension skips the action sheet and opens IECMasterPage with
            // "N", the same as the add button.
            if (string.IsNullOrEmpty(currentRecord.Extension))
            {
                await Navigation.PushAsync(new IECMasterPage("N"));
            }
            else
            {
                string ActionChoice = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null,await App.LableTextAsync("common", "Alert_Show_PDF", "View Attached PDF"),await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"));

                string MyAction = ActionChoice;
                if (string.IsNullOrEmpty(MyAction)) { return; }
                // The chosen text is compared with the label text fetched again, so a match
                // depends on the lookup returning the same strings shown in the sheet.
                if (MyAction == await App.LableTextAsync("common", "Alert_Show_PDF", "View Attached PDF"))
                {
                    await App.DownloadPDF(currentRecord.UploadPDF, "IEC Master PDF","A","");
                }
                else if (MyAction == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
                {
                    await Navigation.PushAsync(new IECMasterPage("Y"));
                }
            }

        }
    }

}
