/*
 * Code-behind for an about and settings page. The constructor shows a default app name with the
 * installed version, then loads localized label text and replaces the labels when language rows
 * exist for the form id "aboutus". Tap handlers open the dialer, browser or store listing, push
 * other pages, refresh language data or change the academic year. Logout drops every SQLite table
 * except LanguageMaster, clears the "udise" preference and makes a new dashboard the root page.
 * The academic-year picker is filled from App.ListAcademicYear, and a confirmed choice is stored
 * under "ay" before the main page is rebuilt.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsPage : ContentPage
    {
        /// <summary>
        /// A new instance is created in each handler that uses it, so no database state carries
        /// over between taps.
        /// </summary>
        AcademicYearDatabase academicYearDatabase;
        public AboutUsPage()
        {
            InitializeComponent();
            Lbl_AppNameWithVersion.Text = "Schools Safety MIS v" + VersionTracking.CurrentVersion;
            // An async void call that is not awaited, so the constructor returns while labels are
            // still loading.
            FillLable();
        }
        private async void FillLable()
        {
            string pageID = "aboutus";
            LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
            // Awaited before the lookups below so they can read the language data.
            await languageMasterDatabase.FillLanguageMasterAsync("");

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait");

            // Texts are replaced only when a language row's form_id matches "aboutus" after
            // trimming and lowercasing. Otherwise the XAML defaults and the constructor's version
            // text stay.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_AppNameWithVersion.Text = await App.LableTextAsync(pageID, "Lbl_AppNameWithVersion") + " v" + VersionTracking.CurrentVersion;
                Lbl_AppDevelopedBy.Text = await App.LableTextAsync(pageID, "Lbl_AppDevelopedBy");
                Lbl_TORTERIO_Landaria.Text = await App.LableTextAsync(pageID, "Lbl_TORTERIO_Landaria");
                Lbl_Logout_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Logout_Tapped");
                Lbl_Changepassword_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Changepassword_Tapped");
                Lbl_Finyear_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Finyear_Tapped");
                Lbl_Dashboard_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Dashboard_Tapped", "View Dashboard");
                Lbl_Refresh_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Refresh_Tapped", "Refresh Masters");
                Lbl_Update_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Update_Tapped");
                Lbl_Other_Tapped.Text = await App.LableTextAsync(pageID, "Lbl_Other_Tapped");
                Picker_academic_year.Title = await App.LableTextAsync(pageID, "Picker_academic_year");
                Lbl_ContactDeveloper.Text = await App.LableTextAsync(pageID, "Lbl_ContactDeveloper");
                Lbl_TORTERIO_Call.Text = await App.LableTextAsync(pageID, "Lbl_TORTERIO_Call");
                Lbl_TORTERIO_Website.Text = await App.LableTextAsync(pageID, "Lbl_TORTERIO_Website");

            }

        }
        private void TORTERIO_Call(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("tel:+15550100199"));
        }
        private void TORTERIO_Website(object sender, EventArgs e)
        {
            Browser.OpenAsync(new Uri("https://www.developer.example/en-IN/"), BrowserLaunchMode.SystemPreferred);
        }
        private void Changepassword_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChangePasswordPage());
        }
        private async void Logout_Tapped(object sender, EventArgs e)
        {
            string title = App.AppName;
            string msg = await App.LableTextAsync("aboutus", "Alert_Logout");
            string btnText = await App.LableTextAsync("aboutus", "Alert_Logout_Button_Yes");
            var answer = await DisplayAlert(title, msg, btnText, App.Btn_Cancel_Text);
            if (answer)
            {
                academicYearDatabase = new AcademicYearDatabase();
                // SQLite builds one "drop table <name>;" statement for each table listed in
                // sqlite_master. Each statement comes back in the Extra1 field of a row.
                var drop = academicYearDatabase.GetAcademicYear("select ('drop table ' || name || ';') as Extra1 from sqlite_master where type = 'table'").ToList();
                for (int i = 0; i < drop.Count(); i++)
                {
                    // The match ignores case, so the LanguageMaster table survives logout and
                    // localized labels stay available.
                    if (drop.ElementAt(i).Extra1.ToLower() != "drop table LanguageMaster;".ToLower())
                    {
                        academicYearDatabase.CustomAcademicYear(drop.ElementAt(i).Extra1);
                    }
                }
                // Replacing MainPage after clearing the preference discards the old navigation
                // stack, so Back cannot return to this page.
                Preferences.Set("udise", "");
                App.Current.MainPage = new NavigationPage(new DashboardPage());
            }
        }
        private async void Finyear_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            academicYearDatabase = new AcademicYearDatabase();
            // The year list is refreshed only when online. Offline, the picker still shows
            // whatever App.ListAcademicYear already holds.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await HitService.GetAcademicYear();
            }
            else
            {
                await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg"), App.Btn_OK);
            }
            Loading_activity.IsVisible = false;
            Picker_academic_year.ItemsSource = App.ListAcademicYear;
            Picker_academic_year.ItemDisplayBinding = new Binding("Academicyearsession");
            // Focusing the picker opens it, so the user can pick a year right after the refresh.
            Picker_academic_year.Focus();
        }

        private async void Dashboard_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DashboardPage());
        }

        private async void Refresh_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // The local variable has the same name as its type. GetLanguageMaster is called on
            // this instance, while GetAcademicYear above is called through the type.
            HitService HitService = new HitService();
            await HitService.GetLanguageMaster("home");
            Loading_activity.IsVisible = false;
            // Making a new tab page the root discards the current navigation stack.
            App.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }
        private void Update_Tapped(object sender, EventArgs e)
        {

            // UWP does nothing. Every other non-iOS platform gets the Play Store link.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/idYOUR_APP_STORE_ID"));
            }
            else if (Device.RuntimePlatform == Device.UWP) { }
            else
            {
                Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID&hl=en"));
            }
        }
        private void RateUs_Tapped(object sender, EventArgs e)
        {

            // Uses the same platform branching and links as Update_Tapped.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/idYOUR_APP_STORE_ID"));
            }
            else if (Device.RuntimePlatform == Device.UWP) { }
            else
            {
                Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID&hl=en"));
            }
        }
        private void Other_Tapped(object sender, EventArgs e)
        {
            Browser.OpenAsync(new Uri("https://apps.developer.example/EN-IN/"), BrowserLaunchMode.SystemPreferred);
        }

        private async void Picker_academic_year_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, for example after ItemsSource is replaced.
            if (Picker_academic_year.SelectedIndex != -1)
            {
                // When "ay" is unset, the default is the calendar year of the date three months
                // back. In February that is the previous year; in April it is the current one. The
                // stored value is compared with Academicyear, while the message shows
                // Academicyearsession.
                if (Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) != (App.ListAcademicYear.ElementAt(Picker_academic_year.SelectedIndex).Academicyear))
                {
                    string title = App.AppName;
                    string msg = await App.LableTextAsync("aboutus", "Alert_Change_Academic_Year") + " " + App.ListAcademicYear.ElementAt(Picker_academic_year.SelectedIndex).Academicyearsession;
                    string btnText = await App.LableTextAsync("aboutus", "Alert_Change_Academic_Year_Yes");
                    var answer = await DisplayAlert(title, msg, btnText, App.Btn_Cancel_Text);
                    if (answer)
                    {
                        // Saved only after the user confirms. Rebuilding the main page then lets
                        // the tab pages be created again.
                        Preferences.Set("ay", App.ListAcademicYear.ElementAt(Picker_academic_year.SelectedIndex).Academicyear);
                        App.Current.MainPage = new NavigationPage(new TabViewPagePage());
                    }
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("aboutus", "Alert_Change_Academic_Year_AlreadyDone"), App.Btn_OK);
                }
            }
        }
        /// <summary>
        /// Follows the same steps as Refresh_Tapped: reload the language master for "home", then
        /// replace the root page.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            HitService HitService = new HitService();
            await HitService.GetLanguageMaster("home");
            Loading_activity.IsVisible = false;
            App.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }
    }
}
