/*
 * Root tabbed page that shows the Home and About Us tabs with the tab bar at the bottom on
 * Android, fills its navigation label with localized text, and asks for location on the main
 * thread. Its language button switches the stored code between "en" and "hi" and rebuilds the page
 * so the text loads again.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabViewPagePage : TabbedPage
    {
        public TabViewPagePage()
        {
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            InitializeComponent();
            // Not awaited, so the constructor finishes and the tabs are added before the label
            // text arrives.
            FillLable();
            Device.InvokeOnMainThreadAsync(async () =>
            {
                await HitService.GetLocation();
            });
            Children.Add(new HomePage());
            Children.Add(new AboutUsPage());
        }

        private async void FillLable()
        {
            // Skips loading when the language list has no entries, which leaves the label's XAML
            // text in place.
            if (App.ListLanguageMaster.Any())
            {
                var objLanguageMaster = new LanguageMasterDatabase();
                await objLanguageMaster.FillLanguageMasterAsync("home");
                Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            }
        }

        private void Btn_Language_Clicked(object sender, EventArgs e)
        {
            // An unset preference counts as "en", so the first click switches to "hi".
            if (Preferences.Get("LanguageCode", "en") == "en")
                Preferences.Set("LanguageCode", "hi");
            else
                Preferences.Set("LanguageCode", "en");

            // A new instance runs the constructor again, which reloads the label for the new
            // language code.
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }
    }
}
