/*
 * xUnit tests of the public dashboard and its detailed lists, and of viewing, sharing and
 * submitting a school's plan PDF. TwoSchools seeds the in-memory server before Start with the
 * session's registered school and a second school, so the eight count tiles can be checked as the
 * year, district and block pickers change. Tapping a tile opens Dashboard_ListPage, whose rows are
 * read through Session.Rows. Plan and form rows are added before the app starts or logs in, so the
 * app receives them with its first requests.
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
    public class DashboardTests
    {
        const string Kangra = "02040400201";

        /// <summary>
        /// The school of the session (Shimla, Mashobra) with its plan submitted for 2026, and a
        /// school of Kangra (Dharamshala) with half of its forms filled and no plan.
        /// </summary>
        static Session TwoSchools()
        {
            var s = new Session().Registered();
            s.Server.Table("Institute").Add(new Row
            {
                ["udise_code"] = Kangra, ["state_cd"] = "02", ["dist_cd"] = "4", ["blk_cd"] = "0404", ["institution_id"] = "2",
                ["institution_name"] = "Government High School Dharamshala"
            });
            // One row in each of the first ten form tables, all for 2026, is what puts this school
            // in the 50-99 % tile, listed as "50 %".
            foreach (var form in Tables.Forms.Take(10))
                s.Server.Table(form).Add(new Row { ["udise"] = Kangra, ["ay"] = "2026" });
            // Status "S" counts the session's school as submitted for 2026; "R" in the last test
            // stands for a returned plan.
            s.Server.Table(Tables.Plans).Add(new Row { ["udise"] = Session.Udise, ["ay"] = "2026", ["submit_status"] = "S", ["Remarks"] = "" });
            return s.Start();
        }

        /// <summary>
        /// The counts of lbl_count1 to lbl_count8, in tile order.
        /// </summary>
        static string[] Tiles(Session s) => Enumerable.Range(1, 8).Select(i => s.Find<Label>("lbl_count" + i).Text).ToArray();

        [Fact]
        public void TheDashboardCountsTheSchoolsOfTheChosenYearDistrictAndBlockAndListsATilesSchools()
        {
            using var s = TwoSchools();
            Assert.Equal(s.Label("common", "Lbl_PleaseWait"), s.Find<Label>("Lbl_PleaseWait").Text);
            // "All" first, then each district of masters.json in file order.
            Assert.Equal(new[] { "All" }.Concat(s.Server.Masters["Districts"].AsArray().Select(x => (string)x["dist_name"])), s.Find<Picker>("Picker_District").Items);
            Assert.Equal("Total Schools: 2", s.Find<Label>("lbl_Total_Schools").Text);
            // Tiles: generated, submitted, approved, returned, not submitted, 100 %, 50-99 %, < 50 %.
            Assert.Equal(new[] { "0", "1", "0", "0", "1", "0", "1", "1" }, Tiles(s));
            s.Pick("Picker_District", "Kangra");
            // Filtering to Kangra leaves only its school: not submitted and 50-99 %.
            Assert.Equal(new[] { "0", "0", "0", "0", "1", "0", "1", "0" }, Tiles(s));
            s.Pick("Picker_Block", "Baijnath");
            Assert.Equal("Total Schools: 0", s.Find<Label>("lbl_Total_Schools").Text);
            s.Pick("Picker_AcYear", "2025-26");
            // After the year changes, both schools count again, so the district and block choices
            // no longer apply. Neither school has a plan or forms for 2025, which gives 2 not
            // submitted and 2 below 50 %.
            Assert.Equal(new[] { "0", "0", "0", "0", "2", "0", "0", "2" }, Tiles(s));
            s.Pick("Picker_AcYear", "2026-27");
            s.Pick("Picker_District", "Shimla");
            // Tile 2 (submitted) for Shimla lists the session's school with its plan status.
            s.Tap("lbl_count2");
            Assert.IsType<Dashboard_ListPage>(s.Screen);
            Assert.Equal("Plan Submitted", s.Find<Label>("lbl_TopLabel").Text);
            var school = Assert.Single(s.Rows<Dashboard_List>("DetailedList"));
            Assert.Equal(("Government Senior Secondary School Mashobra", "Shimla", "Mashobra", "Submitted"),
                (school.institution_name, school.dis_name, school.block_name, school.display_value));
            // Back on the dashboard, the language toggle must reach its filter labels too.
            s.Do(() => s.Screen.Navigation.PopAsync());
            s.Toolbar("Btn_Language");
            Assert.Equal(s.Label("dashboard", "lbl_Filters", hindi: true), s.Find<Label>("lbl_Filters").Text);
        }

        [Fact]
        public void TilesSevenAndEightOpenTheListsTheyCount()
        {
            using var s = TwoSchools();
            s.Pick("Picker_District", "Kangra");
            s.Tap("lbl_count7");
            Assert.Equal("Forms 50-99% Filled", s.Find<Label>("lbl_TopLabel").Text);
            Assert.Equal("50 %", Assert.Single(s.Rows<Dashboard_List>("DetailedList")).display_value);
            s.Do(() => s.Screen.Navigation.PopAsync());
            s.Pick("Picker_District", "Shimla");
            s.Tap("lbl_count8");
            Assert.Equal("Forms below 50% Filled", s.Find<Label>("lbl_TopLabel").Text);
            Assert.Equal(Session.Udise, Assert.Single(s.Rows<Dashboard_List>("DetailedList")).udise_code);
        }

        [Fact]
        public void ASchoolsPlanOpensFromTheDashboardList()
        {
            using var s = new Session().Registered();
            // The plan is put on the server before Start; the trailing slash is trimmed because
            // stored file URLs add "/files/" to this base.
            s.Server.Plan(Session.Udise, "2026", s.Server.Address.TrimEnd('/'));
            s.Start();
            s.Pick("Picker_District", "Shimla");
            s.Tap("lbl_count1");
            // Tile 1 lists the school, and tapping its row fetches the PDF, writes it to
            // SchoolSafety.pdf in app data and keeps that path in PDFPath.
            s.TapRow("DetailedList", 0);
            Assert.IsType<View_PDF_Page>(s.Screen);
            string path = Path.Combine(FileSystem.AppDataDirectory, "SchoolSafety.pdf");
            Assert.Equal(path, Preferences.Get("PDFPath", ""));
            Assert.StartsWith("%PDF", File.ReadAllText(path));
            Assert.Contains("Government Senior Secondary School Mashobra", File.ReadAllText(path));
            // Seen from the dashboard list, the plan cannot be submitted.
            Assert.False(s.Find<Button>("Btn_Submit").IsVisible);
        }

        [Fact]
        public void ASchoolOpensItsReturnedPlanSharesAndSubmitsItAndTheDashboardCountsIt()
        {
            using var s = new Session();
            // A returned plan with remarks is seeded before LoggedIn, so the signed-in school
            // opens it from the home page.
            s.Server.Table(Tables.Plans).Add(new Row { ["udise"] = Session.Udise, ["ay"] = "2026", ["submit_status"] = "R", ["Remarks"] = "Add the drill dates" });
            s.LoggedIn();
            s.Tap("Lbl_Disaster_Plan");
            Assert.IsType<View_PDF_Page>(s.Screen);
            Assert.Equal("Add the drill dates", s.Find<Label>("Lbl_Remakrs").Text);
            Assert.True(s.Find<Button>("Btn_Submit").IsVisible);
            string pdf = File.ReadAllText(Preferences.Get("PDFPath", ""));
            Assert.Contains("Plan status: Returned", pdf);
            Assert.Contains("principal_name: Asha Verma", pdf);
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                // Btn_Dwnld shares the saved PDF, which the stub prints by its path.
                s.Toolbar("Btn_Dwnld");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("[device] share " + Preferences.Get("PDFPath", ""), printed.ToString());
            s.Tap("Btn_Submit");
            Assert.EndsWith("Plan submitted for approval", s.Alerts.Last());
            Assert.IsType<TabViewPagePage>(s.Root);
            // Submitting turns the server's status from "R" to "S" for that year.
            Assert.Equal("S", s.Server.Of(Tables.Plans, Session.Udise, "2026").Single()["submit_status"]);
            s.Tap("Lbl_Disaster_Plan");
            Assert.False(s.Find<Button>("Btn_Submit").IsVisible);
            s.Do(() => s.Screen.Navigation.PopAsync());
            s.OpenTab(1);
            s.Tap("Lbl_Dashboard_Tapped");
            // Only the session's school exists here, so its submitted plan counts as generated and
            // submitted, and no school is left not submitted.
            Assert.Equal(new[] { "1", "1", "0", "0", "0" }, Tiles(s).Take(5));
        }
    }
}
