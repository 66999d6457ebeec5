/*
 * Drives the app's infrastructure, building, floor, DM kit, disaster severity and structural and
 * non-structural mitigation pages through a Session, as a user would. Each test then reopens the
 * page to check what is listed or filled back, or checks the last alert and an empty service table
 * when a form is refused. Forms a test only needs as a starting point are put straight into the
 * service through Saved, bypassing HTTP and encryption. Every test makes its own Session, with a
 * new service and device folder, and disposes it through using. The mitigation tests also stop the
 * service to check that the page still fills in without it.
 */
using System;
using System.Linq;
using SchoolSafety.Server;
using Xamarin.Forms;
using Xunit;

namespace SchoolSafety.Tests
{
    public class HazardTests
    {
        /// <summary>
        /// A form of the school for 2026 saved on the service as the app sends it ("field=value").
        /// </summary>
        static void Saved(Session s, Func<Call, object> endpoint, params string[] fields)
        {
            // The call is handed straight to the endpoint, so field values go in as plain text and
            // skip the decryption that WebService.Answer applies; the service address as base URL
            // makes any stored file URL point at this service.
            var call = new Call(s.Server, s.Server.Address);
            call.Fields["udise_code"] = Session.Udise;
            // The names are the first ones Call.Udise and Call.Year look for, and 2026 is the year
            // of the Principal row that Session.Registered stores.
            call.Fields["academic_yr"] = "2026";
            foreach (var field in fields)
                call.Fields[field.Split('=')[0]] = field.Split('=')[1];
            // The endpoint's reply is dropped, so a seed that the endpoint refuses goes unnoticed
            // here.
            endpoint(call);
        }

        /// <summary>
        /// Building 7, "Main Block", of two floors; with its ground floor when floors is true.
        /// </summary>
        static Session WithBuilding(Session s, bool floors = false)
        {
            // The field names are spelled as the endpoint reads them; id 7 is what the floor row
            // below points back to through buiding_id.
            Saved(s, Endpoints.InsertInstBuilding, "buildings_id=7", "buidling_desc=Main Block", "no_of_floors=2", "Any_structural_hazard_identified=No");
            if (floors)
                Saved(s, Endpoints.InsertFloorDetails, "buiding_id=7", "floor_id=1", "no_of_rooms=6", "whether_any_disaster_prone_area_located=No");
            return s;
        }

        /// <summary>
        /// Takes everything after the first ": " of the newest alert, so a message that itself
        /// holds ": " stays whole; it throws when there is no alert or no separator.
        /// </summary>
        static string Message(Session s) => s.Alerts.Last().Split(": ", 2)[1];

        [Fact]
        public void InfrastructureIsSavedWithItsMapAndShownBack()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Infrastructure");
            Assert.IsType<InfrastructurePage>(s.Screen);
            s.Type("Entry_Year_of_Establishment", "1965");
            s.Type("Entry_Buildings", "2");
            s.Type("Entry_rooms", "24");
            // The photo is set up before Photo1 is tapped, so the device picker hands back the
            // small PNG.
            s.Photo();
            s.Tap("Photo1");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_Infrastructure");
            var row = s.Rows<Infrastructure>("DetailedList").Single();
            Assert.Equal(("1965", "2", "24"), (row.Year_of_Establishment, row.No_of_buildings, row.No_of_rooms));
            // The PNG signature makes WebService.File store the upload as a .png and return its
            // /files/ URL.
            Assert.StartsWith(s.Server.Address + "/files/", row.Infrastructure_map);
            // The answer is queued before the row is tapped, ready for the choice that the tap
            // brings up.
            s.Answer(s.Label("common", "Alert_ViewMap"));
            s.TapRow("DetailedList", 0);
            // The map opens in the page's web view at the very URL stored in the row.
            Assert.Equal(row.Infrastructure_map, ((UrlWebViewSource)s.Find<WebView>("custom_webbrowser").Source).Url);
        }

        [Fact]
        public void AYearOfEstablishmentNotInYyyyFormIsQueried()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Infrastructure");
            // Type leaves the field when done, and the two digits "95" are queried then, without
            // tapping Update.
            s.Type("Entry_Year_of_Establishment", "95");
            // The example year in the message follows the clock, so the expected text is built
            // from DateTime.Now.
            Assert.Equal($"Please Enter Year in 'YYYY' format. e.g. ('{DateTime.Now:yyyy}')", Message(s));
        }

        [Fact]
        public void ABuildingIsAddedAndListed()
        {
            using var s = new Session().LoggedIn();
            // Infrastructure is seeded directly so that only the building page is driven through
            // the screen.
            Saved(s, Endpoints.InsertInstInfrastructure, "Year_of_Establishment=1965", "No_of_buildings=2", "No_of_rooms=24");
            s.Tap("Lbl_Building");
            Assert.IsType<BuildingPage>(s.Screen);
            s.Type("Entry_Building_name", "Main Block");
            s.Type("Entry_Building_floors", "2");
            s.Check("Rdo_Building_yes");
            s.Type("Entry_Building_hazardDesc", "Cracked parapet");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_Building");
            var building = s.Rows<Building>("DetailedList").Single();
            // The yes radio is saved as "Yes" together with the hazard description typed after it.
            Assert.Equal(("Main Block", "2", "Yes", "Cracked parapet"),
                (building.buidling_desc, building.no_of_floors, building.Any_structural_hazard_identified, building.structural_hazard_identified_desc));
            Assert.True(s.Find<Button>("Btn_AddNew").IsVisible);
        }

        [Fact]
        public void ABuildingWithoutNameIsRefused()
        {
            using var s = new Session().LoggedIn();
            Saved(s, Endpoints.InsertInstInfrastructure, "Year_of_Establishment=1965", "No_of_buildings=2", "No_of_rooms=24");
            s.Tap("Lbl_Building");
            s.Type("Entry_Building_floors", "2");
            s.Tap("Btn_Update");
            Assert.Equal("Please enter building name first!", Message(s));
            // An empty table shows that the refused form never reached the service.
            Assert.Empty(s.Server.Table(Tables.Buildings));
        }

        [Fact]
        public void AFloorIsSavedWithAreasAndItemsFromThePopUps()
        {
            using var s = WithBuilding(new Session().LoggedIn());
            s.Tap("Lbl_Floors");
            Assert.IsType<ViewFloorDetailsPage>(s.Screen);
            s.Tap("Btn_AddNew");
            s.Pick("Picker_Floor", "Ground Floor");
            s.Type("Entry_rooms", "6");
            s.Check("Rdo_Prone_yes");
            // Focusing the editor opens its pop-up list, and the rows tapped next are ticked in
            // it.
            s.Focus("Editor_Pronearea");
            s.TapRow("DetailedList", 0);
            s.TapRow("DetailedList", 2);
            // Add closes the pop-up; ticking rows 0 and 2 yields names "Staircase,Kitchen" and ids
            // "1,3" in the saved floor.
            s.Tap("Add_Areas");
            s.Type("Entry_proneareadesc", "Narrow stairs");
            s.Type("Entry_PrimaryExitPoints", "2");
            s.Focus("Editor_Hazardousitems");
            s.TapRow("DetailedList", 0);
            s.Tap("Add_Areas");
            // One ticked hazardous item makes the count field read "1".
            Assert.Equal("1", s.Find<Entry>("Entry_NoofItems").Text);
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_Floors");
            var floor = s.Rows<Floor>("DetailedList").Single();
            Assert.Equal(("Ground Floor", "6", "Staircase,Kitchen", "Narrow stairs"), (floor.floor_desc, floor.no_of_rooms, floor.Area_desc, floor.details_disaster_prione_area));
            Assert.Equal(("1,3", "Yes"), (floor.dp_area_id, floor.whether_any_disaster_prone_area_located));
            Assert.Equal(("Almirah", "1"), (floor.details_h_item, floor.no_h_item));

            s.Tap("Btn_AddNew");
            s.Pick("Picker_Floor", "Ground Floor");
            // Picking a floor already saved fills in its stored rooms, here 6, while a floor not
            // yet saved leaves the field empty.
            Assert.Equal("6", s.Find<Entry>("Entry_rooms").Text);
            s.Pick("Picker_Floor", "Floor 2");
            Assert.True(string.IsNullOrEmpty(s.Find<Entry>("Entry_rooms").Text));
            s.Type("Entry_rooms", "4");
            s.Tap("Btn_Update");
            s.Tap("Lbl_Floors");
            // Both floors are listed, the ground floor first.
            Assert.Equal(new[] { ("Ground Floor", "6"), ("Floor 2", "4") }, s.Rows<Floor>("DetailedList").Select(x => (x.floor_desc, x.no_of_rooms)));
        }

        [Fact]
        public void AddInAPopUpWithNothingTickedIsRefused()
        {
            using var s = WithBuilding(new Session().LoggedIn());
            s.Tap("Lbl_Floors");
            s.Tap("Btn_AddNew");
            s.Check("Rdo_Prone_yes");
            s.Focus("Editor_Pronearea");
            s.Tap("Add_Areas");
            Assert.Equal("Pleasse select atleast one from the list", Message(s));
            // After the refusal the pop-up stays open so a row can still be ticked.
            Assert.True(s.Find<ContentView>("popupList").IsVisible);
        }

        [Fact]
        public void ADMKitOfAFloorIsSavedAndListed()
        {
            using var s = WithBuilding(new Session().LoggedIn(), floors: true);
            s.Tap("Lbl_Floors");
            s.Do(() => s.Screen.Navigation.PopAsync());
            s.Tap("Lbl_Equipments");
            Assert.IsType<EquipmentsPage>(s.Screen);
            s.Pick("picker_Building", "Main Block");
            s.Pick("picker_Floor", "Ground Floor");
            s.Pick("picker_DMKit", "First Aid Kit");
            s.Type("Entry_PersonInCharge", "Ravi Sharma");
            s.Check("Rdo_Available_Yes");
            s.Type("Entry_Quantity", "3");
            s.Check("Rdo_Repair_No");
            s.Type("Entry_location", "Staff room");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_Equipments");
            var kit = s.Rows<DM_EquipmentsDetails>("DetailedList").Single();
            // Extra1 to Extra3 carry the display names of the building, the floor and the kit, not
            // their ids.
            Assert.Equal(("Main Block", "Ground Floor", "First Aid Kit"), (kit.Extra1, kit.Extra2, kit.Extra3));
            Assert.Equal(("Ravi Sharma", "Yes", "3", "Yes", "No", "Staff room"), (kit.person_in_charge, kit.available, kit.quantity, kit.whether_working, kit.need_repair, kit.location_on_floor));
        }

        [Fact]
        public void ADMKitWithoutBuildingIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Equipments");
            s.Tap("Btn_Update");
            Assert.Equal("Please select a building", Message(s));
            Assert.Empty(s.Server.Table(Tables.DMKit));
        }

        [Fact]
        public void ADisasterSeverityIsSavedAndListed()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Disaster_Severity");
            Assert.IsType<DisasterSeverityPage>(s.Screen);
            s.Pick("picker_Disaster", "Flood");
            s.Check("Rdo_Affected_Yes");
            s.Pick("picker_Severity", "High");
            // The date comes back from the service as dd-MM-yyyy, 11 July 2023 giving
            // "11-07-2023", and the affected radio as "Y".
            s.SetDate("Date_occurance", new DateTime(2023, 7, 11));
            s.Type("Entry_Casualties", "0");
            s.Type("Entry_Casualties_Description", "Retaining wall collapsed");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_Disaster_Severity");
            var severity = s.Rows<DisasterSeverity>("DetailedList").Single();
            Assert.Equal(("Flood", "High", "11-07-2023", "Y", "Retaining wall collapsed"),
                (severity.disaster_desc, severity.dis_severity_desc, severity.Previous_occurance_dt, severity.Whether_Institute_Affected, severity.Previous_occurance_desciption));
        }

        [Fact]
        public void ADisasterSeverityWithoutDisasterIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_Disaster_Severity");
            s.Pick("picker_Severity", "High");
            s.Tap("Btn_Update");
            Assert.Equal("Please select Disaster", Message(s));
            // Disaster severity is one of the yearless tables, but the check only needs it to hold
            // no rows at all.
            Assert.Empty(s.Server.Table(Tables.DisasterSeverity));
        }

        [Fact]
        public void StructuralMitigationOfABuildingIsSavedWithItsPhotoAndShownBack()
        {
            using var s = WithBuilding(new Session().LoggedIn());
            s.Tap("Lbl_S_Mitigation");
            Assert.IsType<StructuralMitigationPage>(s.Screen);
            s.Pick("Picker_Building", "Main Block");
            s.Check("Chk_1");
            s.Type("Entry_Description", "Cracks in walls");
            s.Check("Chk_7");
            s.Photo();
            s.Tap("Photo1");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_S_Mitigation");
            s.Pick("Picker_Building", "Main Block");
            // The saved ticks come back exactly: Chk_1 and Chk_7 ticked, Chk_2, never touched,
            // left clear.
            Assert.Equal((true, false, true), (s.Find<CheckBox>("Chk_1").IsChecked, s.Find<CheckBox>("Chk_2").IsChecked, s.Find<CheckBox>("Chk_7").IsChecked));
            Assert.Equal("Cracks in walls", s.Find<Entry>("Entry_Description").Text);
            string photo = s.Find<Label>("Lbl_PDF_Uploeaded1").Text;
            Assert.StartsWith(s.Server.Address + "/files/", photo);
            s.Tap("Lbl_PDF_Uploeaded1");
            // Tapping the uploaded-file label opens the stored URL in the web view.
            Assert.Equal(photo, ((UrlWebViewSource)s.Find<WebView>("custom_webbrowser").Source).Url);

            // A service that does not answer leaves the stored answers to be shown.
            s.Do(() => s.Screen.Navigation.PopAsync());
            // Cancel returns to the home page, so the next tap opens the page anew.
            s.Tap("Btn_Cancel");
            // Stopping the host makes every request that follows fail, which brings up the offline
            // message on the next load.
            s.Server.Stop();
            s.Tap("Lbl_S_Mitigation");
            Assert.Equal(s.Label("common", "server_not_responding_showing_offline"), Message(s));
            s.Pick("Picker_Building", "Main Block");
            // Picking the building still fills in the answers saved while the service was up.
            Assert.True(s.Find<CheckBox>("Chk_1").IsChecked);
        }

        [Fact]
        public void StructuralMitigationWithoutBuildingIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_S_Mitigation");
            s.Tap("Btn_Update");
            Assert.Equal("Please Select building First!", Message(s));
            Assert.Empty(s.Server.Table(Tables.Structural));
        }

        [Fact]
        public void NonStructuralMitigationOfAFloorIsSavedWithItsPhotoAndShownBack()
        {
            using var s = WithBuilding(new Session().LoggedIn(), floors: true);
            s.Tap("Lbl_NS_Mitigation");
            Assert.IsType<NonStructuralMitigationPage>(s.Screen);
            s.Pick("Picker_Floor", "Ground Floor");
            s.Focus("Editor_Pronearea");
            // Row 1 of the prone-area list is "Laboratory", as the editor shows after reopening.
            s.TapRow("DetailedList", 1);
            s.Tap("Add_Areas");
            s.Focus("Editor_Hazardousitems");
            s.TapRow("DetailedList", 0);
            s.Tap("Add_Areas");
            s.Check("Rdo_ActionTaken_Yes");
            s.Type("Entry_Description", "Shelves anchored");
            s.Photo();
            s.Tap("Photo1");
            s.Tap("Btn_Update");
            Assert.IsType<HomePage>(s.Screen);

            s.Tap("Lbl_NS_Mitigation");
            s.Pick("Picker_Floor", "Ground Floor");
            Assert.Equal("Laboratory", s.Find<Editor>("Editor_Pronearea").Text);
            Assert.True(s.Find<RadioButton>("Rdo_ActionTaken_Yes").IsChecked);
            Assert.Equal("Shelves anchored", s.Find<Entry>("Entry_Description").Text);
            Assert.StartsWith(s.Server.Address + "/files/", s.Find<Label>("Lbl_PDF_Uploeaded1").Text);

            // A service that does not answer leaves the stored answers to be shown.
            s.Tap("Btn_Cancel");
            // Stopped after leaving the page, so the reopened page gets no answer from the
            // service.
            s.Server.Stop();
            s.Tap("Lbl_NS_Mitigation");
            Assert.Equal(s.Label("common", "server_not_responding_showing_offline"), Message(s));
            s.Pick("Picker_Floor", "Ground Floor");
            Assert.Equal("Shelves anchored", s.Find<Entry>("Entry_Description").Text);
        }

        [Fact]
        public void ALessThanSignInTheNonStructuralDescriptionIsRefused()
        {
            using var s = new Session().LoggedIn();
            s.Tap("Lbl_NS_Mitigation");
            s.Check("Rdo_ActionTaken_Yes");
            // Typed, and Update tapped while the field still has the focus.
            s.Focus("Entry_Description");
            var entry = s.Find<Entry>("Entry_Description");
            // The text is set in one step rather than through Type, which would take the focus off
            // the field when done.
            s.Do(() => entry.Text = "Shelves <b>anchored</b>");
            s.Tap("Btn_Update");
            Assert.Equal("'<' is not allowded!", Message(s));
            // The '<' is caught on Update, and the form never reaches the service.
            Assert.Empty(s.Server.Table(Tables.NonStructural));
        }
    }
}
