/*
 * Lets the user pick an evacuation plan photo and submit it. Building the page starts a photo
 * prompt and loads the localized label texts. The picked image string and its extension are held
 * in two fields, which the Update button sends through HitService.InsertEvacuationPlan. A 200
 * result swaps in a new navigation root, while Cancel just pops the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class EvaculationPlanPage : ContentPage
    {
        /// <summary>
        /// Stays empty until a photo has been picked, and Update refuses to submit while it is.
        /// </summary>
        string Extension1 = "";
        string ImportImg1 = "";
        public EvaculationPlanPage()
        {
            InitializeComponent();
            // The task is discarded, so the constructor does not wait for the prompt. A null
            // result keeps the previous values.
            _ = Device.InvokeOnMainThreadAsync(async () =>
            {
                string[] val = await App.UploadPhoto(Img_photo1);
                if (val == null)
                    return;
               
                ImportImg1 = val[0];
                Extension1 = val[1];
            });
          

            FillLable();

        }
        private async void FillLable()
        {
            string pageID = "EvaculationPlan".ToLower();
            // Labels come from the local database when the language list already has entries, and
            // from the service otherwise, with the spinner shown.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase database = new LanguageMasterDatabase();
                await database.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                var hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page-specific labels are set only when a trimmed, lower-cased form_id equals pageID.
            // The common labels above are set either way.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Photo1.Text = await App.LableTextAsync(pageID, "Photo1", "Unknown");
                Lbl_PageTitle.Text = await App.LableTextAsync(pageID, "Lbl_PageTitle", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }
        private async void Photo1_Clicked(object sender, EventArgs e)
        {
            string[] val = await App.UploadPhoto(Img_photo1);
            if (val == null)
                return;
          
            ImportImg1 = val[0];
            Extension1 = val[1];
        }
        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            if (string.IsNullOrEmpty(Extension1))
            {
                // Hides the spinner before the alert so it does not stay visible behind it.
                Loading_activity.IsVisible = false;
                await DisplayAlert(App.AppName, "Please upload evaculation plan photo first!", App.Btn_OK);
                return;
            }
            // Any status other than 200 leaves the user on this page with no message.
            if (await HitService.InsertEvacuationPlan(ImportImg1, Extension1) == 200)
            {
                App.Current.MainPage = new NavigationPage(new TabViewPagePage());
            }
            Loading_activity.IsVisible = false;
        }
    }
}
