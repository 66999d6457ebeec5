/*
 * Shows principal records for a query, filtered by the year preference stored under "ay", fills
 * its labels from the language master, and opens PrinciplePage when a row is tapped.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    public partial class ViewPrincipalPage : ContentPage

    {
        public ViewPrincipalPage(string query)

        {

            InitializeComponent();
            InstitutePrincipleDatabase databaseAccess = new InstitutePrincipleDatabase();
            // With no stored "ay" value, the filter uses the year of the date three months back,
            // so January to March fall back to the previous calendar year.
            DetailedList.ItemsSource = databaseAccess.GetInstitutePrinciple(query, new string[] { Xamarin.Essentials.Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) });
            // FillLable is not awaited, so the constructor returns before the labels are filled.
            FillLable();
        }

        private async void FillLable()
        {
            var pageID = "ViewPrincipal".ToLower();
            // If language entries are already loaded, this page's texts come from the local
            // database; otherwise they are fetched from the service while the loading indicator
            // shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase databaseAccess = new LanguageMasterDatabase();
                await databaseAccess.FillLanguageMasterAsync(pageID);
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

            // The page-specific label is set only when the list holds an entry for this page id;
            // otherwise it keeps its markup text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_Principal_Details.Text = await App.LableTextAsync(pageID, "Lbl_Principal_Details", "Unknown");
            }
        }

        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is not passed on, so every row opens the same page.
            Navigation.PushAsync(new PrinciplePage());
        }
    }
}
