/*
 * Lists disaster severity records and fills the page's labels with localized text, and tapping a
 * record or the add button opens DisasterSeverityPage. The constructor loads the rows, then starts
 * label filling without awaiting it.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;

namespace SchoolSafety
{
    public partial class ViewDisasterSeverityPage : ContentPage
    {

        public ViewDisasterSeverityPage()
        {
            InitializeComponent();

            DisasterSeverityDatabase DisasterSevdb = new DisasterSeverityDatabase();
            // All rows are loaded synchronously while the page is being constructed.
            DetailedList.ItemsSource = DisasterSevdb.GetDisasterSeverity("Select * from DisasterSeverity");

            // FillLable is async void, so the constructor returns before the labels are set.
            FillLable();
        }

        private async void FillLable()
        {
            string pageID = "ViewDisasterSeverity".ToLower();
            // Cached language entries are refreshed for this page from the local database; with an
            // empty cache they are fetched from the service while the spinner shows.
            if (App.ListLanguageMaster.Any())
            {
                var languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                var hit = new HitService();
                await hit.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page-specific labels are set only when some cached entry has this page's form id.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_ViewDisasterSeverity.Text = await App.LableTextAsync(pageID, "Lbl_ViewDisasterSeverity", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }


        void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The as-cast yields null for a non-DisasterSeverity item, which opens the page as for
            // Add New.
            var ObjDiasterSev = e.Item as DisasterSeverity;
            Navigation.PushAsync(new DisasterSeverityPage(ObjDiasterSev));
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DisasterSeverityPage(null));
        }


    }
}
