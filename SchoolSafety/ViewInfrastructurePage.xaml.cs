/*
 * Shows the infrastructure records held in App.ListInfrastructure and fills the page's labels with
 * localized text. The constructor binds the list, then starts label loading without awaiting it,
 * so the list can appear before the label texts arrive. Label text comes from the language master
 * data, which is loaded from the local database when it is already present and fetched from the
 * service otherwise. Tapping a record opens an action sheet that leads to the edit page or to the
 * record's map image.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class ViewInfrastructurePage : ContentPage
    {
        public ViewInfrastructurePage()
        {
            InitializeComponent();
            DetailedList.ItemsSource = App.ListInfrastructure;
            FillLable();

        }

        private async void FillLable()
        {
           
            // The page id is lowercased so it can match form_id values, which are compared below
            // after trimming and lowercasing.
            String pageID = "ViewInfrastructure".ToLower();
            if (App.ListLanguageMaster.Any())
            {
                var languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                // The spinner is shown only while the service fetch runs.
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait",  "Unknown");
       
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // The page-specific titles are set only when the language data holds an entry for this
            // page; otherwise they are left unchanged.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) is -1) { }
            else
            {
                Lbl_ViewInfrastructureDetailsTitle.Text = await App.LableTextAsync(pageID, "Lbl_ViewInfrastructureDetailsTitle", "Unknown");
                Lbl_ViewInfrastructureDetailsTitleDesc.Text = await App.LableTextAsync(pageID, "Lbl_ViewInfrastructureDetailsTitleDesc", "Unknown");
            }



        }
        async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentrecord = e.Item as Infrastructure;

            string action = await DisplayActionSheet(App.AppName,
            App.Btn_Cancel_Text,
            null,
             await App.LableTextAsync("common", "Alert_EditDetails", "Edit"),
             await App.LableTextAsync("common", "Alert_ViewMap", "View Map"));

        // The returned button text is matched against the same label lookups that built the sheet,
        // so cancelling or dismissing the sheet falls through both branches.
        if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit"))
            {
                await Navigation.PushAsync(new InfrastructurePage());
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewMap", "View Map"))
            {
                // Passes the tapped record's map and the localized caption to the image page.
                await Navigation.PushAsync(new View_Image_Page(currentrecord.Infrastructure_map, await App.LableTextAsync("common", "Alert_ViewMap", "View Map")));
            }
        }
    }
}
