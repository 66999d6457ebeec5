/*
 * Shows an institute's details in a list and localizes the page labels. The constructor reads the
 * rows for the given query from the local database, then on the main thread may refresh block data
 * before binding them; FillLable runs alongside and sets the label text.
 */
using System;
using Xamarin.Forms;
using SQLite;
using System.Linq;
using System.Net.Http;

namespace SchoolSafety
{
    public partial class ViewProfilePage : ContentPage
    {
        public ViewProfilePage(string Query)
        {
            InitializeComponent();
            InstituteDetailsDatabase insDB = new InstituteDetailsDatabase();
            // The query joins these lookup tables, which are otherwise made only when their lists
            // are first downloaded (InstPage).
            new InstitutionTypeDatabase();
            new InstitutionFundedByDatabase();

            // The rows are read once here, so the try and the catch paths below bind the same
            // list.
            var mydata = insDB.GetInstituteDetails(Query);

            Device.BeginInvokeOnMainThread(async () =>
            {
                Loading_activity.IsVisible = true;

                try
                {
                    // An empty BlockMaster match or an empty result throws here; the catch still
                    // binds the rows, so only the block refresh is skipped.
                    if (App.requiredUpdatesList.FindAll(x => x.MasterName.Contains("BlockMaster")).ElementAt(0).UpdateY_N == "Y")
                    {
                        await HitService.GetBlocks(mydata.FirstOrDefault().Extra10);
                    }
                    DetailedList.ItemsSource = mydata;
                }
                catch (Exception)
                {
                    DetailedList.ItemsSource = mydata;
                }
                Loading_activity.IsVisible = false;
            });

            // FillLable is async void and not awaited, so the labels are filled after the
            // constructor returns.
            FillLable();
        }

        private async void FillLable()
        {
            string pageID = "ViewProfile".ToLower();

            // Language entries already in memory are refreshed from the local database; when none
            // exist, they are downloaded.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase lngDB = new LanguageMasterDatabase();
                await lngDB.FillLanguageMasterAsync(pageID);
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
            
            // The title is set only when entries for this page exist; otherwise it keeps its XAML
            // text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_Institution_Profile.Text = await App.LableTextAsync(pageID, "Lbl_Institution_Profile", "Unknown");
            }
        }

        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The push is not awaited, and the tapped item is not used.
            Navigation.PushAsync(new InstPage());
        }
    }
    
}
