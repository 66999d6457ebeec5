/*
 * Runs the change-password screen: it fills localized label text, checks the three password
 * fields, and on server success stores the new password locally before moving to the tabbed main
 * page. The constructor starts FillLable without awaiting it, because FillLable is async void, so
 * the page can appear before its labels arrive. The click handler stops at the first failed check
 * with an alert and focus on the offending field. Local LoginData and InstituteDetails rows change
 * only when the server returns status 200.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        LoginDataDatabase loginDataDatabase;
        public ChangePasswordPage()
        {
            InitializeComponent();
            // Being async void, any exception thrown inside FillLable is not caught by this
            // constructor.
            FillLable();
            App.update();
        }

        private async void FillLable()
        {
            string pageID = "changepassword";

            // A non-empty shared language list is filled for this page through
            // LanguageMasterDatabase. An empty one is fetched through HitService while the loading
            // indicator shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase database = new LanguageMasterDatabase();
                await database.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hit = new HitService();
                await hit.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page-specific captions are set only if some entry's form_id, trimmed and lowercased,
            // equals "changepassword". Otherwise these controls keep their XAML text, while the
            // two common labels above are set either way.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_ChangePassword.Text = await App.LableTextAsync(pageID, "Lbl_ChangePassword", "Unknown");
                Lbl_Entry_old_Password.Text = await App.LableTextAsync(pageID, "Lbl_Entry_old_Password", "Unknown");
                Entry_old_Password.Placeholder = await App.LableTextAsync(pageID, "Entry_old_Password", "Unknown");
                Lbl_Entry_New_Password.Text = await App.LableTextAsync(pageID, "Lbl_Entry_New_Password", "Unknown");
                Entry_New_Password.Placeholder = await App.LableTextAsync(pageID, "Entry_New_Password", "Unknown");
                Lbl_Entry_New_Password_R.Text = await App.LableTextAsync(pageID, "Lbl_Entry_New_Password_R", "Unknown");
                Entry_New_Password_R.Placeholder = await App.LableTextAsync(pageID, "Entry_New_Password_R", "Unknown");
                Btn_ChangePassword.Text = await App.LableTextAsync(pageID, "Btn_ChangePassword", "Unknown");
            }
        }

        private async void Btn_ChangePassword_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_old_Password.Text))
            {
                await DisplayAlert(App.AppName, "Please provide old password", App.Btn_OK);
                Entry_old_Password.Focus();
                return;
                
            }

            if (string.IsNullOrEmpty(Entry_New_Password.Text))
            {
                await DisplayAlert(App.AppName, "Please provide new password", App.Btn_OK);
                Entry_New_Password.Focus();
                return;
            }

            if (string.IsNullOrEmpty(Entry_New_Password_R.Text))
            {
                await DisplayAlert(App.AppName, "Please confirm new password", App.Btn_OK);
                Entry_New_Password_R.Focus();
                return;
            }

            // String equality here is ordinal and case-sensitive, so "Abc" and "abc" count as
            // different passwords.
            if (Entry_old_Password.Text == Entry_New_Password.Text)
            {
                await DisplayAlert(App.AppName, "Old and new password cannot be same!", App.Btn_OK);
                Entry_New_Password.Focus();
                return;
            }

            if (Entry_New_Password_R.Text != Entry_New_Password.Text)
            {
                await DisplayAlert(App.AppName, "New password and confirm passwords should be same !", App.Btn_OK);
                Entry_New_Password_R.Focus();
                return;
            }

            // When the complexity check returns false, this page shows no alert of its own and
            // simply returns.
            if (!await App.IsPasswordComplex(Entry_New_Password.Text))
                return;

            Loading_activity.IsVisible = true;
            // The confirm text is sent, which equals the new password after the check above. Any
            // status other than 200 skips the local updates and leaves the user on this page.
            if(await HitService.reset_password(Entry_old_Password.Text,Entry_New_Password_R.Text)==200)
            {
                InstituteDetailsDatabase instituteDetailsDatabase = new InstituteDetailsDatabase();
                loginDataDatabase = new LoginDataDatabase();
                // This UPDATE has no WHERE clause, so it applies to every LoginData row.
                loginDataDatabase.CustomLoginData("update LoginData set password = ? ", new string[] { Entry_New_Password_R.Text });
                // This runs through loginDataDatabase and sets passwrdupdated to "U" on every
                // InstituteDetails row.
                loginDataDatabase.CustomLoginData("update InstituteDetails set passwrdupdated = ? ", new string[] { "U" });
                // The App lists are reloaded so they match the rows just written.
                App.ListLoginData = loginDataDatabase.GetLoginData("Select * from LoginData", new string[] { }).ToList();
                App.ListInstituteDetails = instituteDetailsDatabase.GetInstituteDetails("Select * from InstituteDetails", new string[] { }).ToList();
                // Replacing MainPage drops this page from navigation, so Back cannot return to it.
                Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                Loading_activity.IsVisible = false;
            }
            // This hides the indicator on the non-200 path, which skips the block above.
            Loading_activity.IsVisible = false;
        }
    }
}
