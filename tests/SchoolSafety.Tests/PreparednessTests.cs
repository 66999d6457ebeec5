/*
 * Drives the app end to end through a scripted `Session` to check the preparedness forms:
 * trainings, awareness activities, mock drills, committee and team members, relief shelters, the
 * evacuation plan, the emergency checklist and IEC material. A passing test typically opens a form
 * from its home tile, fills and saves it, returns to the tab root, reopens the tile to read the
 * listed rows, and then uses the row prompt to view a file, call, mail or edit. A refusing test
 * checks the last alert text and that the matching server table stays empty. The static helpers
 * share one `Session` per test, and that session is disposed by `using`.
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
    public class PreparednessTests
    {
        /// <summary>
        /// Logs in and taps a home tile of a job with nothing saved yet: the service says so and
        /// the app opens the job's empty form.
        /// </summary>
        static Session Empty(string tile)
        {
            var s = new Session().LoggedIn();
            s.Tap(tile);
            Assert.EndsWith("No record found, please add details", s.Alerts.Last());
            return s;
        }

        /// <summary>
        /// Alerts are recorded as "title: message", so this keeps only the text after the first ":
        /// ", which lets tests compare the bare message. For example, "School Safety: Please enter
        /// valid Email ID" gives "Please enter valid Email ID". An alert without ": " makes the
        /// index 1 lookup throw.
        /// </summary>
        static string Last(Session s) => s.Alerts.Last().Split(": ", 2)[1];

        /// <summary>
        /// What the device was asked to open while the action ran.
        /// </summary>
        static string Printed(Action action)
        {
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try { action(); }
            finally { Console.SetOut(console); }
            return printed.ToString();
        }

        /// <summary>
        /// The participant counts are chosen so the saved total can be checked: 20 male plus 15
        /// female gives the 35 asserted later. The staff counts of 5 and 3 are not part of that
        /// figure.
        /// </summary>
        static void FillTraining(Session s, DateTime from, DateTime to)
        {
            s.SetDate("Date_From", from);
            s.SetDate("Date_To", to);
            s.Type("Entry_Male_Participants", "20");
            s.Type("Entry_Female_Participants", "15");
            s.Type("Entry_TeachingStaff", "5");
            s.Type("Entry_NonTeachingStaff", "3");
            s.Type("Entry_trainingDetails", "Fire safety training");
        }

        [Fact]
        public void ATrainingIsSavedWithItsAnnexureAndItsPdfOpensFromTheList()
        {
            using var s = Empty("Lbl_Trainings");
            FillTraining(s, new DateTime(2026, 6, 1), new DateTime(2026, 6, 5));
            s.Pdf();
            s.Tap("Btn_PDF1");
            s.Tap("Btn_Update");
            // After a successful save the app returns to the tab page at the root, which is how
            // the tests tell a save from a refusal.
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_Trainings");
            var training = Assert.Single(s.Rows<Training>("DetailedList"));
            // `Extra1` joins both dates as day-month-year text around "To". The total is male plus
            // female participants only.
            Assert.Equal(("01-06-2026 To 05-06-2026", "35", "Fire safety training"), (training.Extra1, training.total_no_of_participants, training.details_advocacy_training));
            Assert.StartsWith(s.Server.Address + "/files/", training.annexure_i);
            // `Answer` queues the choice that the prompt opened by the next row tap receives. Here
            // that choice is the annexure entry, taken from the localized labels.
            s.Answer(s.Label("ViewTrainingDetails", "Lbl_Annexture1"));
            s.TapRow("DetailedList", 0);
            Assert.IsType<View_PDF_Page>(s.Screen);
            // The viewer reads the file whose path is stored in the "PDFPath" preference. A file
            // that starts with "%PDF" shows that a real PDF was downloaded there.
            Assert.StartsWith("%PDF", File.ReadAllText(Preferences.Get("PDFPath", "")));
        }

        [Fact]
        public void ATrainingThatEndsBeforeItStartsIsRefused()
        {
            using var s = Empty("Lbl_Trainings");
            FillTraining(s, new DateTime(2026, 6, 5), new DateTime(2026, 6, 1));
            s.Tap("Btn_Update");
            // The dates are passed in reverse order, so the from date is later than the to date.
            // The app refuses to save and stays on the training form.
            Assert.StartsWith("From date cannot be greater then To date", Last(s));
            Assert.IsType<TrainingPagePage>(s.Screen);
            Assert.Empty(s.Server.Table(Tables.Trainings));
        }

        [Fact]
        public void AnAwarenessActivityIsSavedWithItsPhotosWhichOpenFromTheList()
        {
            using var s = Empty("Lbl_Awareness_Activity");
            s.Pick("Picker_ConductedFor", "Parents");
            s.Type("Entry_TotalParticipants", "120");
            s.SetDate("DatePicker_ProgramDate", new DateTime(2024, 9, 17));
            // A photo is made available before the photo buttons are tapped. In this test both the
            // first and the second button get one.
            s.Photo();
            s.Tap("Photo1");
            s.Tap("Photo2");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_Awareness_Activity");
            var activity = Assert.Single(s.Rows<AwarenessActivities>("DetailedList"));
            Assert.Equal(("Parents", "120"), (activity.Extra1, activity.Strength_of_participants));
            Assert.StartsWith(s.Server.Address + "/files/", activity.UploadFile2);
            // Choosing the localized "view photo" entry followed by " 2" opens the second photo in
            // the in-app web view, whose URL must match the saved `UploadFile2`.
            s.Answer(s.Label("common", "Alert_ViewPhoto") + " 2");
            s.TapRow("DetailedList", 0);
            Assert.Equal(activity.UploadFile2, ((UrlWebViewSource)s.Find<WebView>("custom_webbrowser").Source).Url);
            // Popping the web view returns to the list, so the next row tap shows the row prompt
            // again, this time for editing.
            s.Do(() => s.Screen.Navigation.PopAsync());
            s.Answer(s.Label("common", "Alert_EditDetails"));
            s.TapRow("DetailedList", 0);
            s.Type("Entry_TotalParticipants", "150");
            s.Tap("Btn_Update");
            var edited = s.Server.Table(Tables.Awareness).Single();
            // Editing keeps the single existing row and does not add a new one. The program date
            // set on creation survives the edit as day-month-year text.
            Assert.Equal(("150", "17-09-2024"), (edited["Strength_of_participants"], edited["Awareness_activity_conduction_date"]));
        }

        [Fact]
        public void AnAwarenessActivityWithoutWhomItWasConductedForIsRefused()
        {
            using var s = Empty("Lbl_Awareness_Activity");
            s.Type("Entry_TotalParticipants", "120");
            s.Tap("Btn_Update");
            // The "conducted for" picker is left unset, so the localized validation message is
            // expected.
            Assert.Equal(s.Label("AwarenessProgram", "Lbl_Validation_ProgramConductedFor"), Last(s));
            Assert.Empty(s.Server.Table(Tables.Awareness));
        }

        /// <summary>
        /// Fills a mock drill with exactly `photos` uploads and ticks one activity checkbox, then
        /// saves. Three photos are needed for the save to go through.
        /// </summary>
        static void FillDrill(Session s, int photos, string activity = "Chk_FirstAid")
        {
            s.Type("Entry_Contact_Person_Name", "Ravi Kumar");
            s.Type("Entry_Email_ID", "ravi@example.org");
            s.Type("Entry_STD_Code", "0177");
            s.Type("Entry_Contact_No", "2740002");
            s.Type("Entry_TotalStudents", "300");
            s.Type("Entry_StepsTakenBefore", "Bell and evacuation");
            s.Check(activity);
            s.Photo();
            for (int i = 1; i <= photos; i++)
                s.Tap("Photo" + i);
            s.Tap("Btn_Update");
        }

        [Fact]
        public void AMockDrillIsSavedWithThreePhotosAndItsContactIsCalledAndMailed()
        {
            using var s = Empty("Lbl_Drills");
            FillDrill(s, 3);
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_Drills");
            var drill = Assert.Single(s.Rows<MockDrill>("DetailedList"));
            // Ticking the first-aid checkbox stores "FA" in `is_first_aid`.
            Assert.Equal(("Ravi Kumar", "300", "FA"), (drill.contact_person_name, drill.No_of_participating_students, drill.is_first_aid));
            Assert.All(new[] { drill.photo1, drill.photo2, drill.photo3 }, url => Assert.StartsWith(s.Server.Address + "/files/", url));
            string printed = Printed(() =>
            {
                s.Answer("Call: 01772740002");
                s.TapRow("DetailedList", 0);
                s.Answer("Email: ravi@example.org");
                s.TapRow("DetailedList", 0);
            });
            Assert.Contains("[device] launch tel://01772740002", printed);
            Assert.Contains("[device] launch mailto:ravi@example.org", printed);

            // The second drill is dated explicitly so the edit below can find it on the server by
            // its drill date.
            s.Tap("Btn_AddNew");
            s.SetDate("DatePicker_DrillDate", new DateTime(2024, 11, 7));
            FillDrill(s, 3, "Chk_Search_Rescue");
            s.Tap("Lbl_Drills");
            // Rows are listed in save order. Each drill sets only the flag of its own activity,
            // and the other flag is null: "FA" for first aid and "SR" for search and rescue.
            Assert.Equal(new[] { ("FA", (string)null), (null, "SR") }, s.Rows<MockDrill>("DetailedList").Select(x => (x.is_first_aid, x.is_search_rescue)));
            s.Answer(s.Label("common", "Alert_EditDetails"));
            s.TapRow("DetailedList", 1);
            // Opening a drill for editing loads its saved date back into the date picker.
            Assert.Equal(new DateTime(2024, 11, 7), s.Find<DatePicker>("DatePicker_DrillDate").Date);
            s.Tap("Btn_Update");
            // The edited drill's search-and-rescue choice is stored under `OtherActivities` as
            // "SR".
            Assert.Equal("SR", s.Server.Table(Tables.MockDrills).Single(x => x["drill_date"] == "07-11-2024")["OtherActivities"]);
        }

        [Fact]
        public void AMockDrillWithFewerThanThreePhotosIsRefused()
        {
            using var s = Empty("Lbl_Drills");
            // Two photos are one short, so the save is refused with the photo message.
            FillDrill(s, 2);
            Assert.Equal("Please upload photos first!", Last(s));
            Assert.Empty(s.Server.Table(Tables.MockDrills));
        }

        /// <summary>
        /// Passing null skips the designation picker, which is how the refusal test leaves it
        /// unset.
        /// </summary>
        static void FillMember(Session s, string designation)
        {
            s.Type("Entry_Name", "Asha Verma");
            if (designation != null)
                s.Pick("picker_Designation", designation);
            s.Type("Entry_Description", "Head of the committee");
            s.Type("Entry_Mobile", "9816000001");
            s.Tap("Btn_Update");
        }

        [Fact]
        public void ADmcMemberIsSavedAndCalled()
        {
            using var s = Empty("Lbl_DMC_Members");
            FillMember(s, "Chairperson");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_DMC_Members");
            var member = Assert.Single(s.Rows<DMCMembers>("DetailedList"));
            Assert.Equal(("Asha Verma", "Chairperson"), (member.name_member, member.Extra1));
            s.Answer("Call: 9816000001");
            Assert.Contains("[device] dial +919816000001", Printed(() => s.TapRow("DetailedList", 0)));
        }

        [Fact]
        public void ADmcMemberWithoutDesignationIsRefused()
        {
            using var s = Empty("Lbl_DMC_Members");
            FillMember(s, null);
            Assert.Equal("Please select Designation!", Last(s));
            Assert.Empty(s.Server.Table(Tables.DMCMembers));
        }

        static void FillTeamMember(Session s, string email)
        {
            s.Pick("Picker_MitigationTeam", "First Aid Team");
            s.Type("Entry_Name", "Ravi Kumar");
            s.Pick("Picker_sex", "Male");
            s.Type("Entry_contact_no", "9816000002");
            s.Type("Entry_email_id", email);
            s.Type("Entry_classs", "9");
            s.Type("Entry_section", "A");
            s.Tap("Btn_Update");
        }

        [Fact]
        public void AMitigationTeamMemberIsSavedCalledAndMailed()
        {
            using var s = Empty("Lbl_Mitigation_Team");
            FillTeamMember(s, "ravi@example.org");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_Mitigation_Team");
            var member = Assert.Single(s.Rows<MitigationTeam>("DetailedList"));
            // The sex picker value "Male" is stored as "M".
            Assert.Equal(("First Aid Team", "Ravi Kumar", "M", "9"), (member.team_description, member.name, member.sex, member.classs));
            string printed = Printed(() =>
            {
                s.Answer("Call: 9816000002");
                s.TapRow("DetailedList", 0);
                s.Answer("Email: ravi@example.org");
                s.TapRow("DetailedList", 0);
            });
            // Mitigation team contacts are dialled as entered, with no prefix, and mailed through
            // the device's "e-mail" action.
            Assert.Contains("[device] dial 9816000002", printed);
            Assert.Contains("[device] e-mail ravi@example.org", printed);
        }

        [Fact]
        public void AMitigationTeamMemberWithABadEmailIsClearedAndAskedFor()
        {
            using var s = Empty("Lbl_Mitigation_Team");
            FillTeamMember(s, "ravi@example");
            // A malformed address is reported as soon as it is entered, and the field is cleared.
            // The save then fails on the required-field check, so its message is the last alert.
            Assert.Contains("School Safety: Please enter valid Email ID", s.Alerts);
            Assert.Equal("Please enter email-ID!", Last(s));
            Assert.True(string.IsNullOrEmpty(s.Find<Entry>("Entry_email_id").Text));
            Assert.Empty(s.Server.Table(Tables.MitigationTeams));
        }

        static void FillShelter(Session s, string distance)
        {
            s.Type("Entry_name", "Community Hall");
            s.Type("Entry_Address", "Mall Road, Shimla");
            s.Type("Entry_Distance", distance);
            s.Type("Entry_Occupancy", "200");
            s.Tap("Btn_Update");
        }

        [Fact]
        public void AReliefShelterIsSavedAndListed()
        {
            using var s = Empty("Lbl_Relief_Shelters");
            // The distance is a decimal string and is stored unchanged as "2.5".
            FillShelter(s, "2.5");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_Relief_Shelters");
            var shelter = Assert.Single(s.Rows<ReliefShelters>("DetailedList"));
            Assert.Equal(("Community Hall", "Mall Road, Shimla", "2.5", "200"), (shelter.relief_Shalter_name, shelter.relief_Shalter_address, shelter.distance_from_school, shelter.occupancy));
        }

        [Fact]
        public void AReliefShelterWithADistanceThatIsNotADecimalIsClearedAndAskedFor()
        {
            using var s = Empty("Lbl_Relief_Shelters");
            FillShelter(s, "abc");
            Assert.Contains("School Safety: Please enter valid distance from school", s.Alerts);
            Assert.Equal("Please enter distance from school (in Km)!", Last(s));
            Assert.True(string.IsNullOrEmpty(s.Find<Entry>("Entry_Distance").Text));
            // The text is set directly while the field has focus instead of going through `Type`.
            // This keeps the entry-time check from clearing it, so the save-time decimal check is
            // the one that refuses "2 km".
            s.Focus("Entry_Distance");
            s.Do(() => s.Find<Entry>("Entry_Distance").Text = "2 km");
            s.Tap("Btn_Update");
            Assert.Equal("Please enter valid distance from school", Last(s));
            Assert.Empty(s.Server.Table(Tables.ReliefShelters));
        }

        [Fact]
        public void TheEvacuationPlanPhotoIsUploadedAndViewed()
        {
            using var s = new Session().LoggedIn();
            s.Photo();
            // The update-plan tile opens the plan page directly, without the empty-record alert.
            s.Tap("Lbl_Update_Plan");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_ViewPlan");
            string url = ((UrlWebViewSource)s.Find<WebView>("custom_webbrowser").Source).Url;
            // Viewing the plan shows the stored `UploadFile` URL in the web view.
            Assert.Equal(s.Server.Table(Tables.EvacuationPlan).Single()["UploadFile"], url);
            Assert.StartsWith(s.Server.Address + "/files/", url);
        }

        [Fact]
        public void WithNoPlanViewingOpensTheUploadWhichRefusesToUpdateWithoutAPhoto()
        {
            // With no plan saved, the view tile falls back to the upload page after the
            // empty-record alert.
            using var s = Empty("Lbl_ViewPlan");
            Assert.IsType<EvaculationPlanPage>(s.Screen);
            s.Tap("Btn_Update");
            Assert.Equal("Please upload evaculation plan photo first!", Last(s));
            Assert.Empty(s.Server.Table(Tables.EvacuationPlan));
        }

        [Fact]
        public void TheChecklistItemsAreAnsweredAndComeBackAnswered()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Emergency_Checklist");
            // The checklist lists five items. Tapping a row toggles its answer.
            Assert.Equal(5, s.Rows<CheckList>("DetailedList").Count);
            s.TapRow("DetailedList", 0);
            s.TapRow("DetailedList", 2);
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);
            // Row indexes start at 0 and item ids start at 1, so tapping rows 0 and 2 saves items
            // 1 and 3 as "Y". Untouched items are not sent.
            Assert.Equal(new[] { "1:Y", "3:Y" }, s.Server.Table(Tables.Checklist).Select(x => x["item_id"] + ":" + x["yes_no"]).OrderBy(x => x));

            s.Tap("Lbl_Emergency_Checklist");
            // Reopening shows each item's answer in `Extra1` as "True" or "False".
            Assert.Equal(new[] { "True", "False", "True", "False", "False" }, s.Rows<CheckList>("DetailedList").Select(x => x.Extra1));
        }

        [Fact]
        public void UpdatingTheChecklistWithNothingChangedIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Emergency_Checklist");
            s.Tap("Btn_Update");
            // Saving with no item toggled is refused and nothing is stored.
            Assert.Equal("Please select/unselect atleast one from the checklist !", Last(s));
            Assert.Empty(s.Server.Table(Tables.Checklist));
        }

        [Fact]
        public void IecMaterialIsSavedWithItsPdfWhichOpensFromTheList()
        {
            using var s = Empty("Lbl_IECMaster");
            s.Type("Entry_Remarks", "Posters on fire safety");
            s.Pdf();
            s.Tap("Btn_Upload");
            s.Tap("Btn_Update");
            Assert.IsType<TabViewPagePage>(s.Root);

            s.Tap("Lbl_IECMaster");
            Assert.Equal("Posters on fire safety", Assert.Single(s.Rows<IECMaster>("DetailedList")).Remarks);
            s.Answer(s.Label("common", "Alert_Show_PDF"));
            s.TapRow("DetailedList", 0);
            Assert.IsType<View_PDF_Page>(s.Screen);
            Assert.StartsWith("%PDF", File.ReadAllText(Preferences.Get("PDFPath", "")));
            s.Do(() => s.Screen.Navigation.PopAsync());
            // The second entry is uploaded without another `Pdf()` call. Both entries are still
            // expected, listed in save order.
            s.Tap("Btn_Add_New");
            s.Type("Entry_Remarks", "Leaflets on floods");
            s.Tap("Btn_Upload");
            s.Tap("Btn_Update");
            s.Tap("Lbl_IECMaster");
            Assert.Equal(new[] { "Posters on fire safety", "Leaflets on floods" }, s.Rows<IECMaster>("DetailedList").Select(x => x.Remarks));
        }

        [Fact]
        public void IecMaterialWithoutAnUploadedPdfIsRefused()
        {
            using var s = Empty("Lbl_IECMaster");
            s.Type("Entry_Remarks", "Posters on fire safety");
            s.Tap("Btn_Update");
            // Saving remarks without first tapping the upload button is refused.
            Assert.Equal("Please Upload PDF First!", Last(s));
            Assert.Empty(s.Server.Table(Tables.IEC));
        }
    }
}
