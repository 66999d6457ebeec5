/*
 * xUnit tests of login, registration, password change, language, academic year, logout and outside
 * links. Each test drives the app through a Session, typing into, tapping and picking controls by
 * their names, then checks the page shown, the last alert, the values kept in Preferences and the
 * rows held by the in-memory WebService. Session.Start alone opens the app with no school.
 * Registered prepares a known school, and LoggedIn also brings the app up signed in as
 * Session.Udise. Server rows changed before the login steps are what the app receives, so tests
 * shape each case by editing tables first. An alert is read as a prefix, then ": ", then the
 * message, which is why checks use EndsWith or split once on ": ".
 */
using System;
using System.IO;
using System.Linq;
using SchoolSafety.Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SchoolSafety.Tests
{
    public class AccessTests
    {
        /// <summary>
        /// A code with no school row at start (see the null checks in the mismatch test), yet one
        /// whose name, district, block and type the registration page fills in.
        /// </summary>
        const string NewSchool = "02040400201";

        /// <summary>
        /// Fills the registration form with valid values. The password typed is Dharam123, so any
        /// other confirm value makes the pair differ.
        /// </summary>
        static void FillRegistration(Session s, string confirm)
        {
            s.Type("Entry_institution_address", "Near Bus Stand, Dharamshala");
            s.Type("Entry_institution_pin_code", "176215");
            s.Type("Entry_email_id", "ghs.dharamshala@example.org");
            s.Type("Entry_password", "Dharam123");
            s.Type("Entry_Confrm_password", confirm);
            s.Pick("Picker_academic_year", "2026-27");
            s.Type("Entry_principal_name", "Ravi Kumar");
            s.Pick("Picker_sex", "Male");
            s.Type("Entry_principal_email", "ravi@example.org");
            s.Type("Entry_mobile_no", "9816000002");
        }

        /// <summary>
        /// The position is set before anything is opened, because registration stores the latitude
        /// read from the device. The first Btn_Login tap leads from the dashboard to the login
        /// page; the second sends only the code, which leads to registration for this unregistered
        /// school.
        /// </summary>
        static void OpenRegistration(Session s)
        {
            Environment.SetEnvironmentVariable("ESSENTIALS_LOCATION", "32.2,76.3");
            s.Tap("Btn_Login");
            s.Type("Entry_UDise", NewSchool);
            s.Tap("Btn_Login");
        }

        [Fact]
        public void ASchoolOfTheDirectoryRegistersAndIsLoggedIn()
        {
            using var s = new Session().Start();
            OpenRegistration(s);
            Assert.IsType<AddNewInstititePage>(s.Screen);
            Assert.Equal("Government High School Dharamshala", s.Find<Entry>("Entry_institution_name").Text);
            // Pickers hold model objects, so the selected item is cast to its master type before
            // its name is read; any other type gives null and fails the check.
            Assert.Equal("Kangra", s.Find<Picker>("Picker_District").SelectedItem is DistrictMaster d ? d.dist_name : null);
            Assert.Equal("Dharamshala", (s.Find<Picker>("Picker_Block").SelectedItem as BlockMaster)?.block_name);
            Assert.Equal("High School", (s.Find<Picker>("Picker_institution_type").SelectedItem as InstitutionType)?.institution_type_desc);
            FillRegistration(s, "Dharam123");
            s.Tap("Btn_Next");
            s.Tap("Btn_Next");

            // Success is checked on Root rather than Screen: after the second Next the tabbed home
            // is the app's root page.
            Assert.IsType<TabViewPagePage>(s.Root);
            var school = s.Server.School(NewSchool);
            // The server keeps the SHA-256 of the password, not its text, so the expected value is
            // hashed the same way.
            Assert.Equal(Crypto.Sha256("Dharam123"), school["password"]);
            // Compared as one tuple; 32.2 is the latitude from ESSENTIALS_LOCATION in
            // OpenRegistration.
            Assert.Equal(("4", "0404", "32.2"), (school["dist_cd"], school["blk_cd"], school["latitude"]));
            // The picker's "Male" is stored as the code "M".
            Assert.Contains(s.Server.Table(Tables.Principal), p => p["udise_code"] == NewSchool && p["principal_name"] == "Ravi Kumar" && p["sex"] == "M");
            // Registering also signs the school in on the device.
            Assert.Equal(NewSchool, Preferences.Get("udise", ""));
        }

        [Fact]
        public void AConfirmPasswordThatDoesNotMatchIsClearedAndNothingIsSaved()
        {
            using var s = new Session().Start();
            OpenRegistration(s);
            FillRegistration(s, "Dharam124");
            // The mismatch is reported while the form is being filled, before any tap, and the
            // confirmation field is emptied.
            Assert.Equal(s.Label("AddNewInstitite", "V_Entry_Confrm_password_Notmatched"), s.Alerts.Last().Split(": ", 2)[1]);
            Assert.True(string.IsNullOrEmpty(s.Find<Entry>("Entry_Confrm_password").Text));
            // With the confirmation emptied, the two Next taps must not save: the page stays and
            // no school row appears.
            s.Tap("Btn_Next");
            s.Tap("Btn_Next");
            Assert.IsType<AddNewInstititePage>(s.Screen);
            Assert.Null(s.Server.School(NewSchool));
            // A matching confirmation followed by a different password still raises the same alert
            // on Next, so both fields are compared again rather than only when the confirmation is
            // typed.
            s.Type("Entry_Confrm_password", "Dharam123");
            s.Type("Entry_password", "Dharam125");
            s.Tap("Btn_Next");
            Assert.Equal(s.Label("AddNewInstitite", "V_Entry_Confrm_password_Notmatched"), s.Alerts.Last().Split(": ", 2)[1]);
            Assert.Null(s.Server.School(NewSchool));
        }

        [Fact]
        public void ASchoolLogsInWithItsCodeAndPassword()
        {
            using var s = new Session().LoggedIn();
            Assert.Equal(Session.Udise, Preferences.Get("udise", ""));
            // "ay" holds the starting year of the chosen academic year: 2026 for 2026-27.
            Assert.Equal("2026", Preferences.Get("ay", ""));
            Assert.Equal("Asha Verma", App.ListInstitutePrinciple.Single().principal_name);
        }

        /// <summary>
        /// The code and the password are each followed by a tap on Btn_Login, after a first tap
        /// that opens the login page.
        /// </summary>
        static void LogIn(Session s)
        {
            s.Tap("Btn_Login");
            s.Type("Entry_UDise", Session.Udise);
            s.Tap("Btn_Login");
            s.Type("Entry_Password", Session.Password);
            s.Tap("Btn_Login");
        }

        [Fact]
        public void LoginSendsASchoolWithoutPrincipalToThePrincipalPage()
        {
            using var s = new Session().Registered().Start();
            // With no principal row for the school, login leads to PrinciplePage instead of the
            // home; saving there with Btn_Update then reaches the tabbed home.
            s.Server.Table(Tables.Principal).Clear();
            LogIn(s);
            Assert.IsType<PrinciplePage>(s.Root);
            s.Type("Entry_principal_name", "Ravi Kumar");
            s.Pick("Picker_sex", "Male");
            s.Type("Entry_principal_email", "ravi@example.org");
            s.Type("Entry_mobile_no", "9816000002");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            Assert.Equal("Ravi Kumar", App.ListInstitutePrinciple.Single().principal_name);
        }

        [Fact]
        public void LoginSendsASchoolThatMustChangeItsPasswordToChangePassword()
        {
            using var s = new Session().Registered().Start();
            // The flag "N" on the school's row is what sends login to ChangePasswordPage.
            s.Server.School(Session.Udise)["PasswordChange"] = "N";
            LogIn(s);
            Assert.IsType<ChangePasswordPage>(s.Root);
        }

        [Fact]
        public void LoginRefusesAnEmptyCodeAndAWrongPassword()
        {
            using var s = new Session().Registered().Start();
            // The first tap opens the login page and the second sends an empty code.
            s.Tap("Btn_Login");
            s.Tap("Btn_Login");
            Assert.EndsWith(s.Label("login", "nullUdise"), s.Alerts.Last());
            s.Type("Entry_UDise", Session.Udise);
            s.Tap("Btn_Login");
            s.Type("Entry_Password", "Wrong123");
            s.Tap("Btn_Login");
            // The server's message for a wrong password is shown as it is, and the app stays on
            // LoginPage.
            Assert.EndsWith("Invalid UDISE code or password", s.Alerts.Last());
            Assert.IsType<LoginPage>(s.Screen);
        }

        /// <summary>
        /// Reaches the change-password page from tab 1 and always gives the session's real old
        /// password, so only the new pair varies between tests.
        /// </summary>
        static void ChangePassword(Session s, string password, string confirm)
        {
            s.OpenTab(1);
            s.Tap("Lbl_Changepassword_Tapped");
            s.Type("Entry_old_Password", Session.Password);
            s.Type("Entry_New_Password", password);
            s.Type("Entry_New_Password_R", confirm);
            s.Tap("Btn_ChangePassword");
        }

        [Fact]
        public void TheMoreTabChangesThePassword()
        {
            using var s = new Session().LoggedIn();
            ChangePassword(s, "Newpass456", "Newpass456");
            Assert.EndsWith("Password changed successfully", s.Alerts.Last());
            Assert.IsType<TabViewPagePage>(s.Root);
            // Both the server's hash and the local login row take the new password.
            Assert.Equal(Crypto.Sha256("Newpass456"), s.Server.School(Session.Udise)["password"]);
            Assert.Equal("Newpass456", App.ListLoginData.Single().password);
        }

        [Fact]
        public void ANewPasswordThatDiffersFromItsConfirmationIsRefused()
        {
            using var s = new Session().LoggedIn();
            ChangePassword(s, "Newpass456", "Newpass457");
            Assert.EndsWith("New password and confirm passwords should be same !", s.Alerts.Last());
            Assert.IsType<ChangePasswordPage>(s.Screen);
            // The server still holds the hash of the old password, so a differing confirmation
            // saves nothing.
            Assert.Equal(Crypto.Sha256(Session.Password), s.Server.School(Session.Udise)["password"]);
        }

        [Fact]
        public void TheLanguageButtonReloadsTheLabelsInHindiAndBack()
        {
            using var s = new Session().Registered().Start();
            s.Tap("Btn_Login");
            // Each Btn_Language tap toggles: the first shows Hindi, the second English again.
            // After login a third tap turns Hindi on, which the dashboard opened from tab 1 also
            // shows, until a fourth tap returns to English.
            s.Toolbar("Btn_Language");
            Assert.Equal(s.Label("login", "Btn_Login", hindi: true), s.Find<Button>("Btn_Login").Text);
            s.Toolbar("Btn_Language");
            Assert.Equal(s.Label("login", "Btn_Login"), s.Find<Button>("Btn_Login").Text);
            s.Type("Entry_UDise", Session.Udise);
            s.Tap("Btn_Login");
            s.Type("Entry_Password", Session.Password);
            s.Tap("Btn_Login");
            s.Toolbar("Btn_Language");
            Assert.Equal(s.Label("home", "Lbl_Hazard_Risk", hindi: true), s.Find<Label>("Lbl_Hazard_Risk").Text);
            s.OpenTab(1);
            s.Tap("Lbl_Dashboard_Tapped");
            Assert.Equal(s.Label("dashboard", "Btn_Login", hindi: true), s.Find<Button>("Btn_Login").Text);
            s.Toolbar("Btn_Language");
            Assert.Equal(s.Label("dashboard", "lbl_Filters"), s.Find<Label>("lbl_Filters").Text);
        }

        [Fact]
        public void TheMoreTabChangesTheAcademicYearButNotToTheYearInUse()
        {
            using var s = new Session().LoggedIn();
            s.OpenTab(1);
            s.Tap("Lbl_Finyear_Tapped");
            // Picking the year already in use only raises the AlreadyDone alert. The Yes answer is
            // set before the next pick, so choosing 2025-26 is confirmed and its starting year
            // 2025 becomes "ay".
            s.Pick("Picker_academic_year", "2026-27");
            Assert.EndsWith(s.Label("aboutus", "Alert_Change_Academic_Year_AlreadyDone"), s.Alerts.Last());
            s.Answer(s.Label("aboutus", "Alert_Change_Academic_Year_Yes"));
            s.Pick("Picker_academic_year", "2025-26");
            Assert.Equal("2025", Preferences.Get("ay", ""));
            Assert.IsType<TabViewPagePage>(s.Root);
        }

        [Fact]
        public void LoggingOutDropsTheSchoolsTablesAndReturnsToTheDashboard()
        {
            using var s = new Session().LoggedIn();
            s.OpenTab(1);
            // No answer is set, so the logout question is declined and the tabbed home stays; with
            // Yes set by Answer the second tap logs out.
            s.Tap("Lbl_Logout_Tapped");
            Assert.IsType<TabViewPagePage>(s.Root);
            s.Answer(s.Label("aboutus", "Alert_Logout_Button_Yes"));
            s.Tap("Lbl_Logout_Tapped");
            Assert.IsType<DashboardPage>(s.Root);
            // The code is emptied, not removed: Get returns "" rather than the default "x".
            Assert.Equal("", Preferences.Get("udise", "x"));
            Assert.True(s.Find<Button>("Btn_Login").IsVisible);
            // Starting the app again still opens the dashboard, so the logout holds past a
            // restart.
            s.Start();
            Assert.IsType<DashboardPage>(s.Root);
        }

        [Fact]
        public void TheLinksOfLoginPageAndTheMoreTabReachTheDevice()
        {
            using var s = new Session().Registered().Start();
            // The device stubs print what they would open, so Console.Out is captured. It is
            // restored in finally so that a failing tap does not leave later output going into
            // this writer.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                s.Tap("Btn_Login");
                s.Tap("Btn_FindUdise");
                s.Type("Entry_UDise", Session.Udise);
                s.Tap("Btn_Login");
                s.Type("Entry_Password", Session.Password);
                s.Tap("Btn_Login");
                s.OpenTab(1);
                // The four links of tab 1; each printed line is checked below, together with the
                // one from Btn_FindUdise tapped on the login page.
                foreach (var link in new[] { "Lbl_Update_Tapped", "Lbl_Other_Tapped", "Lbl_TORTERIO_Call", "Lbl_TORTERIO_Website" })
                    s.Tap(link);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("[device] browser http://src.udiseplus.gov.in", printed.ToString());
            Assert.Contains("[device] launch https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID&hl=en", printed.ToString());
            Assert.Contains("[device] browser https://apps.developer.example/EN-IN/", printed.ToString());
            Assert.Contains("[device] launch tel:+15550100199", printed.ToString());
            Assert.Contains("[device] browser https://www.developer.example/en-IN/", printed.ToString());
        }

        [Fact]
        public void UpdateChecksTheVersionAndTheMastersToRefresh()
        {
            using var s = new Session().Start();
            // A server version of 2.5, unlike the 1.0 the device stub reports, makes the first tap
            // announce a new version. The update check also fills App.requiredUpdatesList, where
            // BlockMaster must be marked "Y".
            s.Server.AppVersion = "2.5";
            s.Tap("Btn_Login");
            Assert.EndsWith("A new version is available. Please download for best experience!", s.Alerts.Last());
            Assert.Contains(App.requiredUpdatesList, x => x.MasterName == "BlockMaster" && x.UpdateY_N == "Y");
        }
    }
}
