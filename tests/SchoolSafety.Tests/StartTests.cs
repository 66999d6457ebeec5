/*
 * Checks which page the app opens on: with no login it is the dashboard inside a navigation page;
 * after a login and a restart it is the school's two tabs, whose profile's first row shows the
 * registered district.
 */
using Xamarin.Forms;
using Xunit;

namespace SchoolSafety.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithNoSchoolLoggedInTheAppStartsOnTheDashboard()
        {
            using var s = new Session().Start();
            Assert.IsType<NavigationPage>(s.Phone.App.MainPage);
            Assert.IsType<DashboardPage>(s.Root);
        }

        [Fact]
        public void WithAStoredLoginTheAppStartsOnTheSchoolsTabs()
        {
            using var s = new Session().LoggedIn();
            // Start stops the running phone and starts a new one on the same folder, so the login
            // must outlast the restart.
            s.Start();
            var tabs = Assert.IsType<TabViewPagePage>(s.Root);
            Assert.Collection(tabs.Children, home => Assert.IsType<HomePage>(home), more => Assert.IsType<AboutUsPage>(more));
            s.Tap("Lbl_View_Profile");
            s.TapRow("DetailedList", 0);
            Assert.Equal("Shimla", (s.Find<Picker>("Picker_District").SelectedItem as DistrictMaster)?.dist_name);
        }
    }
}
