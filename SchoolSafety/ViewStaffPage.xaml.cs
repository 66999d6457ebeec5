/*
 * Shows a list of staff records for a query and the selected academic year, with page labels
 * loaded in the current language. Label text is filled asynchronously after the list is bound,
 * loading the language master from the local store when one is cached, or else from the service.
 * Tapping a row offers an action sheet to edit details or download either staff PDF that has been
 * uploaded.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewStaffPage: ContentPage
    {
        // Built in code by InitializeComponent (ViewStaffPage.2.xaml.cs).
        StackLayout Custom_Navigation;
        Label Lbl_app_nav, Lbl_StaffDetailsTitle, Lbl_StaffDetailsDesc, Lbl_PleaseWait;
        ListView DetailedList;
        ContentView Loading_activity;

        public ViewStaffPage( string Query )
        {
            InitializeComponent();

            // The year comes from the "ay" preference; when it is unset, the year three months
            // back is used, so in January through March it falls on the previous calendar year.
            DetailedList.ItemsSource = new StaffDetailsDatabase().GetStaffDetails(Query, Xamarin.Essentials.Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()));
            FillLable();




        }
        /// <summary>
        /// Started from the constructor without being awaited, so the labels fill in after the page
        /// is shown. The loader is only visible while fetching from the service.
        /// </summary>
        async void FillLable()
        {
            var pageID = "ViewStaff".ToLower();
            if (App.ListLanguageMaster.Any( ))
            {
                var languageMaster = new LanguageMasterDatabase();
                await languageMaster.FillLanguageMasterAsync(pageID);

            }
            else
            {
                Loading_activity.IsVisible = true;
                var HitService = new HitService();
                await HitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;

            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // The page-specific labels are only set when the master list has rows for this form
            // id, matched after trimming and lowercasing.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_StaffDetailsTitle.Text = await App.LableTextAsync(pageID, "Lbl_StaffDetailsTitle", "Unknown");
                Lbl_StaffDetailsDesc.Text = await App.LableTextAsync(pageID, "Lbl_StaffDetailsDesc", "Unknown");

            }

        }
        async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            string TS_PDFLink = null;
            string NS_PDFLink = null;

            StaffDetails staffDetails = e.Item as StaffDetails;

            // A value of "N" means no PDF was uploaded, so the button text stays null.
            if (staffDetails.TS_Upload_PDF != "N")
            {
                TS_PDFLink = await App.LableTextAsync("ViewStaff", "TS_PDFLink", "Unknown");

            }

            if (staffDetails.NS_Upload_PDF != "N")
            {
                NS_PDFLink = await App.LableTextAsync("ViewStaff", "NS_PDFLink", "View Specially Abled Staff(NT) PDF");
            }

            var Edit_Detail_Text = await App.LableTextAsync("ViewStaff", "Edit_Details", "Edit Details");


            String MySelection = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, TS_PDFLink, NS_PDFLink, Edit_Detail_Text);

            if (string.IsNullOrEmpty(MySelection))
            {
                return;
            }

            // Edit is matched first, and the NS link before the TS one, so if two labels read the
            // same, the earlier branch wins.
            if (MySelection == await App.LableTextAsync("ViewStaff", "Edit_Details", "Edit Details"))
            {
                await Navigation.PushAsync(new StaffDetailsPage());
            }


            else if (MySelection == NS_PDFLink)
            {
                Loading_activity.IsVisible = true;
                // The stored upload value is passed on as the PDF source, with the button text
                // alongside it.
                await App.DownloadPDF(staffDetails.NS_Upload_PDF, NS_PDFLink, "A", "");
                Loading_activity.IsVisible = false;
            }
            else if (MySelection == TS_PDFLink)
            {
                Loading_activity.IsVisible = true;
                await App.DownloadPDF(staffDetails.TS_Upload_PDF, TS_PDFLink, "A", "");
                Loading_activity.IsVisible = false;
            }




        }
    }
}
