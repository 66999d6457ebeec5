using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http.Headers;
using Newtonsoft.Json;
namespace SchoolSafety
{
    public partial class ViewStudentPage : ContentPage
    {
        public ViewStudentPage(string Query)
        {
            InitializeComponent();
            StudentDetailsDatabase studentDetailsDatabase = new StudentDetailsDatabase();
            // The academic year comes from the "ay" preference; its default is the year of the
            // date three months back, so in February 2024 it is "2023" and in May 2024 it is
            // "2024".
            DetailedList.ItemsSource = studentDetailsDatabase.GetStudentDetails(Query, Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()));
            FillLable();
        }
       
        /// <summary>
        /// Called without await from the constructor, so the labels are filled after the page is
        /// built and the list is already bound.
        /// </summary>
        private async void FillLable()
        {
            string pageID = "ViewStudent".ToLower();
            // If language entries are already in memory, they are loaded from the local database;
            // otherwise they are fetched through the service while the loading indicator shows.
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
            // The common labels are always set, but the page heading is set only when some entry's
            // trimmed, lower-cased form_id equals "viewstudent".
            int itemID = App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID);
            if (itemID != -1)
            {
                Lbl_StudentDetails.Text = await App.LableTextAsync(pageID, "Lbl_StudentDetails", "Unknown");

            }
        }

        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
                string PDFLink = null;
            var item = e.Item as StudentDetails;
            // A null Uploaded_PDF counts as "N", so the PDF option appears only when a value other
            // than "N" is stored.
            if ((item.Uploaded_PDF ?? "N") != "N")
            {
                PDFLink = await App.LableTextAsync("ViewStudent", "PDFLink", "View Specially Abled Student(s) PDF");
            }
            var MySelection = await DisplayActionSheet(
                     App.AppName,
                     App.Btn_Cancel_Text,
                     null,
                     PDFLink,
                     await App.LableTextAsync("ViewStudent", "Edit_Details", "Edit Details"));
                if (string.IsNullOrEmpty(MySelection))
                {
                    return;
                }
                else if (MySelection == await App.LableTextAsync("ViewStudent", "Edit_Details", "Edit Details"))
                {
                    await Navigation.PushAsync(new StudentDetailsPage());
                }
                else if (MySelection == PDFLink)
                {
                    await App.DownloadPDF(item.Uploaded_PDF, PDFLink, "A", "");
                }
        }
    }
}
