/*
 * Lists social service contacts read from a local database and labels the page in the current
 * language. The constructor posts a main-thread task that awaits the social-service refresh call
 * and then binds the query result to the list, while FillLable loads label text from the cached
 * language list or from the web service. Tapping a row offers to dial the number or to open the
 * edit page for that record; the add button opens the same edit page with null.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_Nearest_Information_Page : ContentPage
    {
        SocialServicesDatabase socialServicesDatabase;
        public View_Nearest_Information_Page()
        {
            InitializeComponent();

            socialServicesDatabase = new SocialServicesDatabase();

            // Posting this work lets the constructor return first, so it can overlap FillLable,
            // which also toggles Loading_activity.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Loading_activity.IsVisible = true;
                await HitService.SocialServicePopUp();
                // Only rows with a non-empty name are kept, and Extra1 holds adm_div, or SSName
                // when adm_div is null or empty; for example, null adm_div and SSName "X" give
                // Extra1 "X".
                DetailedList.ItemsSource = socialServicesDatabase.GetSocialServices("Select *,(case ifnull(adm_div,'') when '' then SSName else adm_div end)Extra1 from SocialServices where ifnull(name,'') <> ''");
                Loading_activity.IsVisible = false;
            });

            FillLable();
        }

        async void FillLable()
        {
            string pageID = "View_Nearest_Information".ToLower();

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

            // Page-specific labels are set only when the language list has rows for this page id;
            // otherwise they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_NearestInformation.Text = await App.LableTextAsync(pageID, "Lbl_NearestInformation", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }

        }

        async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            SocialServices socialServices = e.Item as SocialServices;

            string MyOption = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + socialServices.std + socialServices.tel_no, await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"));

            // The choice is matched by rebuilding the same caption, so both lookups must yield
            // identical text; cancel matches neither branch.
            if (MyOption == await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + socialServices.std + socialServices.tel_no)
            {
                await Launcher.OpenAsync("tel://" + socialServices.std + socialServices.tel_no);
            }
            else if (MyOption == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                await Navigation.PushAsync(new Nearest_Information_Page(socialServices));
            }
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Nearest_Information_Page(null));
        }
    }
}
