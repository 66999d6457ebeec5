/*
 * Checks the school's profile side of the app through the scripted `Session`: the home page header
 * and completion percentage, the page each home tile opens, and editing of the institute profile,
 * principal, student and staff counts and nearby service entities. Most tests log in, open a tile,
 * type into named entries, and then assert on the server's stored row, the app's cached lists, or
 * the last alert. Validation tests show that some checks run as a field is entered, clearing it,
 * while others run only at update. Console output is captured to see what the device was asked to
 * launch.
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
    public class ProfileTests
    {
        /// <summary>
        /// Reads the text of a named label on the current screen.
        /// </summary>
        static string Text(Session s, string name) => s.Find<Label>(name).Text;

        [Fact]
        public void TheHomePageShowsTheSchoolItsYearAndTheShareOfFormsFilled()
        {
            using var s = new Session().LoggedIn();
            Assert.Equal("Government Senior Secondary School Mashobra", Text(s, "Lbl_School_Title"));
            Assert.Equal("2026-27", Text(s, "Lbl_Academicyear"));
            // A freshly logged-in school shows 5% of forms filled.
            Assert.Equal("5%", Text(s, "Lbl_percentage"));
            foreach (var label in new[] { "Lbl_Progress_Completed", "Lbl_View_Profile_Btn", "Lbl_Nearest_Information", "Lbl_Emergency_Checklist" })
                Assert.Equal(s.Label("home", label), Text(s, label));
            // One student row for the year and one social-services row with an empty year are
            // added on the server. The home page only shows the new figure after `Start` reloads
            // it: 5% becomes 15%, an increase of 5 points per added row.
            s.Server.Table(Tables.Students).Add(new Row { ["udise"] = Session.Udise, ["ay"] = "2026" });
            s.Server.Table(Tables.SocialServices).Add(new Row { ["udise"] = Session.Udise, ["ay"] = "" });
            s.Start();
            Assert.Equal("15%", Text(s, "Lbl_percentage"));
        }

        [Fact]
        public void EveryTileOfTheHomePageOpensItsPage()
        {
            using var s = new Session().LoggedIn();
            // All 23 home tiles, each with the page type it must push. Both plan tiles lead to the
            // evacuation plan page.
            var tiles = new (string Tile, Type Page)[]
            {
                ("Lbl_Disaster_Plan", typeof(View_PDF_Page)), ("Lbl_View_Profile", typeof(ViewProfilePage)),
                ("Lbl_Principal_Details", typeof(ViewPrincipalPage)), ("Lbl_Staff_Details", typeof(StaffDetailsPage)),
                ("Lbl_Student_Details", typeof(StudentDetailsPage)), ("Lbl_Nearest_Information", typeof(View_Nearest_Information_Page)),
                ("Lbl_Infrastructure", typeof(InfrastructurePage)), ("Lbl_Building", typeof(BuildingPage)),
                ("Lbl_Floors", typeof(ViewFloorDetailsPage)), ("Lbl_Equipments", typeof(EquipmentsPage)),
                ("Lbl_Disaster_Severity", typeof(DisasterSeverityPage)), ("Lbl_S_Mitigation", typeof(StructuralMitigationPage)),
                ("Lbl_NS_Mitigation", typeof(NonStructuralMitigationPage)), ("Lbl_Trainings", typeof(TrainingPagePage)),
                ("Lbl_Awareness_Activity", typeof(AwarenessProgramPage)), ("Lbl_Drills", typeof(MockDrillsPage)),
                ("Lbl_DMC_Members", typeof(DMCMembersPage)), ("Lbl_Mitigation_Team", typeof(MitigationTeamsPage)),
                ("Lbl_Relief_Shelters", typeof(ReliefSheltersPage)), ("Lbl_IECMaster", typeof(IECMasterPage)),
                ("Lbl_Emergency_Checklist", typeof(EmergencyChecklistPage)), ("Lbl_ViewPlan", typeof(EvaculationPlanPage)),
                ("Lbl_Update_Plan", typeof(EvaculationPlanPage))
            };
            var navigation = (NavigationPage)s.Phone.App.MainPage;
            var opened = new System.Collections.Generic.List<Type>();
            // Records the type of every page pushed on the main navigation stack, so a tile that
            // pushes several pages can still be checked.
            navigation.Pushed += (sender, e) => opened.Add(e.Page.GetType());
            foreach (var (tile, page) in tiles)
            {
                opened.Clear();
                // Two "Yes" answers are queued for tiles that ask before opening.
                s.Answer(s.Label("common", "lbl_Yes"), s.Label("common", "lbl_Yes"));
                s.Tap(tile);
                Assert.True(opened.Contains(page), tile + " opened " + string.Join(", ", opened));
                // Unused answers are cleared so they do not answer a prompt raised by the next
                // tile. The stack is then popped back to the home page.
                s.Phone.Answers.Clear();
                s.Do(() => navigation.PopToRootAsync());
            }
        }

        [Fact]
        public void TheProfileIsViewedAndEditedThenTheSchoolLogsInAgain()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_View_Profile");
            var profile = s.Rows<InstituteDetails>("DetailedList").Single();
            Assert.Equal(("Government Senior Secondary School Mashobra", "Shimla", "171007"), (profile.institution_name, profile.dist_cd, profile.institution_pin_code));
            s.TapRow("DetailedList", 0);
            Assert.IsType<InstPage>(s.Screen);
            s.Type("Entry_institution_address", "The Mall, Mashobra");
            s.Type("Entry_institution_pin_code", "171008");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            // After a profile update only the root page remains on the navigation stack.
            Assert.Single(s.Stack);
            var school = s.Server.School(Session.Udise);
            // Saving the profile keeps the stored password equal to the SHA-256 of the login
            // password, alongside the new address and PIN.
            Assert.Equal(("The Mall, Mashobra", "171008", Crypto.Sha256(Session.Password)), (school["institution_address"], school["institution_pin_code"], school["password"]));
            // The app's cached institute details are refreshed with the new PIN code, not just the
            // server row.
            Assert.Equal("171008", App.ListInstituteDetails.Single().institution_pin_code);
        }

        [Fact]
        public void APinCodeThatIsNotSixDigitsIsClearedAndTheProfileIsNotSaved()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_View_Profile");
            s.TapRow("DetailedList", 0);
            // A five-digit PIN is rejected as it is entered and the field is emptied. The later
            // update then fails on the required-PIN message, and the server keeps the old PIN.
            s.Type("Entry_institution_pin_code", "17100");
            Assert.EndsWith("Please enter valid institution PIN Code!", s.Alerts.Last());
            Assert.True(string.IsNullOrEmpty(s.Find<Entry>("Entry_institution_pin_code").Text));
            s.Tap("Btn_Update");
            Assert.EndsWith(s.Label("Inst", "V_Entry_institution_pin_code"), s.Alerts.Last());
            Assert.IsType<InstPage>(s.Screen);
            Assert.Equal("171007", s.Server.School(Session.Udise)["institution_pin_code"]);
        }

        [Fact]
        public void ThePrincipalIsViewedAndEdited()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Principal_Details");
            var principal = s.Rows<InstitutePrinciple>("DetailedList").Single();
            Assert.Equal(("Asha Verma", "Female"), (principal.principal_name, principal.sex));
            s.TapRow("DetailedList", 0);
            Assert.Equal("Asha Verma", s.Find<Entry>("Entry_principal_name").Text);
            s.Type("Entry_principal_name", "Asha Sharma");
            s.Type("Entry_mobile_no", "9816000009");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            var saved = s.Server.Table(Tables.Principal).Single();
            // Gender "Female" is stored as "F", and the principal row carries academic year
            // "2026", matching the "2026-27" shown on the home page.
            Assert.Equal(("Asha Sharma", "9816000009", "F", "2026"), (saved["principal_name"], saved["mobile_no"], saved["sex"], saved["academic_year"]));
            Assert.Equal("Asha Sharma", App.ListInstitutePrinciple.Single().principal_name);
        }

        [Fact]
        public void APrincipalWithoutGenderIsRefused()
        {
            using var s = new Session().Registered().Start();
            // With the principal row removed, logging in lands on the principal form as the root
            // page instead of the tab page. Login takes the UDISE code and then the password, each
            // followed by a tap on the login button.
            s.Server.Table(Tables.Principal).Clear();
            s.Tap("Btn_Login");
            s.Type("Entry_UDise", Session.Udise);
            s.Tap("Btn_Login");
            s.Type("Entry_Password", Session.Password);
            s.Tap("Btn_Login");
            s.Type("Entry_principal_name", "Ravi Kumar");
            s.Type("Entry_principal_email", "ravi@example.org");
            s.Type("Entry_mobile_no", "9816000002");
            s.Tap("Btn_Update");
            Assert.EndsWith("Please choose gender!", s.Alerts.Last());
            Assert.IsType<PrinciplePage>(s.Root);
            Assert.Empty(s.Server.Table(Tables.Principal));
        }

        [Fact]
        public void StudentDetailsAreEnteredWithTheirPdfThenViewed()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Student_Details");
            Assert.EndsWith("No record found, please add details", s.Alerts.Last());
            Assert.IsType<StudentDetailsPage>(s.Screen);
            s.Type("Entry_Male_Students", "120");
            s.Type("Entry_Female_Students", "115");
            s.Type("Entry_ThirdGender_Students", "2");
            // The total is filled in automatically from the three counts: 120 + 115 + 2 = 237.
            Assert.Equal("237", s.Find<Entry>("Entry_Total_Students").Text);
            s.Type("Entry_SpeciallAbled_Students", "3");
            s.Type("Entry_SpeciallyAbledStudentsDetails_Students", "Low vision");
            s.Pdf();
            s.Tap("Btn_UploadFile");
            Assert.Equal("PDF Uploaded!", Text(s, "Lbl_PDF_Uploeaded"));
            s.Type("Entry_MedicationRequired_Students", "1");
            s.Type("Entry_MedicationRequiredDetails_Students", "Asthma");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            var saved = s.Server.Table(Tables.Students).Single();
            Assert.Equal(("120", "237", "Low vision", "2026"), (saved["male_students_no"], saved["total_students_no"], saved["specially_abled_students_details"], saved["academic_year"]));
            // Saving the student details raises the home figure from 5% to 10%.
            Assert.Equal("10%", Text(s, "Lbl_percentage"));

            s.Tap("Lbl_Student_Details");
            Assert.IsType<ViewStudentPage>(s.Screen);
            Assert.Equal("120", s.Rows<StudentDetails>("DetailedList").Single().male_students_no);
            s.Answer(s.Label("ViewStudent", "PDFLink"));
            s.TapRow("DetailedList", 0);
            Assert.IsType<View_PDF_Page>(s.Screen);
            Assert.StartsWith("%PDF", File.ReadAllText(Preferences.Get("PDFPath", "")));
        }

        [Fact]
        public void AnEmptyCountOfMaleStudentsBecomesZeroOrIsRefusedAtUpdateAndAZeroCountNeedsNoDetails()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Student_Details");
            s.Type("Entry_Male_Students", "");
            // An emptied count is turned into "0" when entered.
            Assert.Equal("0", s.Find<Entry>("Entry_Male_Students").Text);
            s.Focus("Entry_Male_Students");
            // Setting the text directly while the field is focused leaves it empty, so the
            // update-time required-count check is reached.
            s.Do(() => s.Find<Entry>("Entry_Male_Students").Text = "");
            s.Tap("Btn_Update");
            Assert.EndsWith("Please enter count of male students!", s.Alerts.Last());
            Assert.Empty(s.Server.Table(Tables.Students));
            s.Type("Entry_Male_Students", "120");
            s.Type("Entry_SpeciallAbled_Students", "3");
            s.Tap("Btn_Update");
            // A non-zero count of specially abled students requires details. A count of 0 saves
            // without them.
            Assert.EndsWith("Please provide details of specialy abled students!", s.Alerts.Last());
            s.Type("Entry_SpeciallAbled_Students", "0");
            s.Tap("Btn_Update");
            Assert.Equal("120", s.Server.Table(Tables.Students).Single()["male_students_no"]);
            s.Tap("Lbl_Student_Details");
            s.TapRow("DetailedList", 0);
            // With no PDF uploaded, the row prompt does not offer the PDF link.
            Assert.DoesNotContain(s.Label("ViewStudent", "PDFLink"), s.Alerts.Last());
        }

        [Fact]
        public void StaffDetailsAreEnteredWithBothPdfsThenViewed()
        {
            using var s = new Session().LoggedIn();
            // "OK" and "Yes" are queued for the prompts shown while the staff page opens.
            s.Answer("OK", s.Label("common", "lbl_Yes"));
            s.Tap("Lbl_Staff_Details");
            Assert.IsType<StaffDetailsPage>(s.Screen);
            s.Type("Entry_Male_Teachers", "10");
            s.Type("Entry_Female_Teachers", "14");
            s.Type("Entry_SpeciallAbled_Teachers", "1");
            s.Type("Entry_SpeciallyAbledTeachersDetails_Teachers", "Hearing aid");
            s.Pdf();
            s.Tap("Btn_UploadFile");
            s.Type("Entry_Male_NT_Teachers", "3");
            s.Type("Entry_Female_NT_Teachers", "2");
            // Teaching and non-teaching totals are computed separately: 10 + 14 = 24 and 3 + 2 =
            // 5.
            Assert.Equal(("24", "5"), (s.Find<Entry>("Entry_Total_Teachers").Text, s.Find<Entry>("Entry_Total_NT_Teachers").Text));
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            var saved = s.Server.Table(Tables.Staff).Single();
            Assert.Equal(("24", "5", "2026"), (saved["total_teaching_staff_no"], saved["total_non_teaching_staff_no"], saved["academic_yr"]));
            Assert.Contains("/files/", saved["UploadPDF"]);

            s.Tap("Lbl_Staff_Details");
            Assert.IsType<ViewStaffPage>(s.Screen);
            Assert.Equal("Hearing aid", s.Rows<StaffDetails>("DetailedList").Single().specially_abled_teaching_st_details);
            s.Answer(s.Label("ViewStaff", "Edit_Details"));
            s.TapRow("DetailedList", 0);
            // Before a non-teaching PDF exists, the row prompt does not offer its link.
            Assert.DoesNotContain(s.Label("ViewStaff", "NS_PDFLink"), s.Alerts.Last());
            s.Type("Entry_SpeciallAbled_NT_Teachers", "1");
            s.Type("Entry_SpeciallyAbledTeachersDetails_NT_Teachers", "Wheelchair");
            // The non-teaching upload runs without another `Pdf()` call, and the saved row is then
            // expected to hold its file URL.
            s.Tap("Btn_UploadFileNT");
            s.Tap("Btn_Update");
            Assert.Contains("/files/", s.Server.Table(Tables.Staff).Single()["UploadPDF_NT"]);
            s.Tap("Lbl_Staff_Details");
            s.Answer(s.Label("ViewStaff", "NS_PDFLink"));
            s.TapRow("DetailedList", 0);
            Assert.IsType<View_PDF_Page>(s.Screen);
            Assert.StartsWith("%PDF", File.ReadAllText(Preferences.Get("PDFPath", "")));
        }

        [Fact]
        public void ATeachersCountThatIsNotANumberIsReportedAndNotTotalled()
        {
            using var s = new Session().LoggedIn();
            s.Answer("OK", s.Label("common", "lbl_Yes"));
            s.Tap("Lbl_Staff_Details");
            s.Type("Entry_Male_Teachers", "10");
            s.Type("Entry_Female_Teachers", "1a");
            // A non-numeric count is reported and left out of the total. Totals then follow the
            // other fields: 10 with "1a" ignored, 12 after adding 2, and 2 once the male count is
            // emptied.
            Assert.EndsWith("Please enter valid Female teachers count", s.Alerts.Last());
            Assert.Equal("10", s.Find<Entry>("Entry_Total_Teachers").Text);
            s.Type("Entry_ThirdGender_Teachers", "2");
            Assert.Equal("12", s.Find<Entry>("Entry_Total_Teachers").Text);
            s.Type("Entry_Male_Teachers", "");
            Assert.Equal("2", s.Find<Entry>("Entry_Total_Teachers").Text);
        }

        /// <summary>
        /// Adds one nearby entity from the list page. A null entity or sub-entity leaves that
        /// picker unset, which the refusal tests rely on.
        /// </summary>
        static void AddEntity(Session s, string entity, string subEntity, string name)
        {
            s.Tap("Btn_AddNew");
            if (entity != null)
                s.Pick("Picker_ChooseEntity", entity);
            if (subEntity != null)
                s.Pick("Picker_ChooseSubEntity", subEntity);
            s.Type("Entry_Name", name);
            s.Type("Entry_Distance", "2.5");
            s.Type("Entry_std_code", "0177");
            s.Type("Entry_telephone_no", "2650001");
            s.Tap("Btn_Update");
        }

        [Fact]
        public void AnEntityOfEachTypeIsAddedListedAndCalled()
        {
            using var s = new Session().LoggedIn();
            // The entity types come from the server's "SocialServicePopUp" master list as pairs of
            // `SSID` and `SSName`.
            var types = s.Server.Masters["SocialServicePopUp"].AsArray().Select(x => ((string)x["SSID"], (string)x["SSName"])).ToList();
            foreach (var (id, name) in types)
            {
                s.Tap("Lbl_Nearest_Information");
                // Only type "6" needs a sub-entity, which is taken as the second '/'-separated
                // part of its name, for example "Sub Division". The office name gets a letter
                // offset by the numeric id, so id 1 gives "Office B".
                AddEntity(s, name, id == "6" ? name.Split('/')[1] : null, "Office " + (char)('A' + int.Parse(id)));
                Assert.IsType<TabViewPagePage>(s.Root);
            }
            // The sixth master entry is expected to be type "6". Its saved row keeps the
            // sub-entity in `admdiv`.
            Assert.Contains(s.Server.Table(Tables.SocialServices), x => x["SSID"] == "6" && x["admdiv"] == "Sub Division" && x["SSName"] == types[5].Item2);

            s.Tap("Lbl_Nearest_Information");
            var rows = s.Rows<SocialServices>("DetailedList");
            // Rows are listed in save order. `Extra1` shows each type's name, except type six,
            // which shows its sub-entity.
            Assert.Equal(new[] { "Hospital", "Police Station", "Fire Station", "Primary Health Centre", "Ambulance Service", "Sub Division" }, rows.Select(x => x.Extra1));
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                s.Answer(s.Label("common", "Alert_Call") + " 01772650001");
                s.TapRow("DetailedList", 1);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("[device] launch tel://01772650001", printed.ToString());
        }

        [Fact]
        public void AnEntityWithoutItsTypeIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Nearest_Information");
            AddEntity(s, null, null, "Tehsil Office");
            Assert.EndsWith("Please Select Entity", s.Alerts.Last());
            // After this refusal the loading indicator is hidden again.
            Assert.False(s.Find<VisualElement>("Loading_activity").IsVisible);
            Assert.Empty(s.Server.Table(Tables.SocialServices));
        }

        [Fact]
        public void TypeSixWithoutItsSubEntityIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Nearest_Information");
            AddEntity(s, "District Administration/Sub Division/Tehsil", null, "Tehsil Office");
            // Type six chosen without a sub-entity gives the localized sub-entity message, and the
            // app stays on the entry page.
            Assert.EndsWith(s.Label("Nearest_Information", "V_Sub_Entity"), s.Alerts.Last());
            Assert.IsType<Nearest_Information_Page>(s.Screen);
            Assert.Empty(s.Server.Table(Tables.SocialServices));
        }
    }
}
