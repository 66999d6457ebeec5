/*
 * Edits one non-structural mitigation record for a chosen building and floor, then submits it
 * through HitService. The building picker is filled once in the constructor, and picking a
 * building loads its floors. Picking a floor loads that floor's saved record into the radios,
 * editors and photo reference, or clears them when none exists. The two multi-select fields share
 * one popup: each tap flips an Extra1 flag in a master table, and Add turns the flagged rows into
 * comma-joined names for the editor and comma-joined IDs kept in DP_IDS or H_IDS.
 * Btn_Update_Clicked reads these fields, the picker selections and ImportImg1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class NonStructuralMitigationPage : ContentPage
    {
        /// <summary>
        /// DP_IDS and H_IDS hold comma-separated master-row IDs, set by Add_Areas_Clicked or copied
        /// from a saved record, and are what the update sends. BUILDING_ID and FLOOR_ID are the
        /// keys Picker_Floor_SelectedIndexChanged uses to look up the saved record.
        /// </summary>
        string DP_IDS, H_IDS, FLOOR_ID, BUILDING_ID;
        FloorDisasterProneareaMasterDatabase floorDisasterProneareaMasterDatabase;
        FloorHazardousitemMasterDatabase floorHazardousitemMasterDatabase;
        FloorDatabase floorDatabase = new FloorDatabase();
        /// <summary>
        /// Floors of the selected building, indexed in step with Picker_Floor. It stays null until
        /// a building has loaded its floors, which Btn_Update_Clicked checks.
        /// </summary>
        List<Floor> ListFloor;
        /// <summary>
        /// One floor row per building, indexed in step with Picker_Building; its building id and
        /// description stand in for a building list.
        /// </summary>
        List<Floor> ListBuildingDesc;
        string Extension1, hazardious;
        /// <summary>
        /// Either uploadfile1 from the saved record or the first element returned by
        /// App.UploadPhoto; sent as Photo1 on update.
        /// </summary>
        string ImportImg1;
        BuildingDatabase buildingDatabase;
        public NonStructuralMitigationPage(string _BuildingID = null, string _FloorID = null)
        {
            InitializeComponent();
            FLOOR_ID = _FloorID; BUILDING_ID = _BuildingID;
            floorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
            floorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();
            floorDatabase = new FloorDatabase();
            // Grouping the floor table by buiding_id gives one row per building, so the floor
            // table doubles as the building source. The column names are spelled as the query and
            // binding use them.
            ListBuildingDesc = floorDatabase.GetFloor("Select * from floor group by buiding_id").ToList();
            Picker_Building.ItemsSource = ListBuildingDesc;
            Picker_Building.ItemDisplayBinding = new Binding("buidling_desc");
            // Preselects the first building so its floors can be loaded without the user picking
            // one.
            Picker_Building.SelectedIndex = 0;
            // FillLable is async void and is not awaited, so the constructor returns at its first
            // await and the labels are filled in afterwards.
            FillLable();
        }

        /// <summary>
        /// Loads the translations for this page: from the local LanguageMasterDatabase when
        /// App.ListLanguageMaster already has entries, otherwise from HitService behind the
        /// spinner. Common labels are always set. Page labels are set only when some entry matches
        /// this page, so otherwise the XAML text stays.
        /// </summary>
        async void FillLable()
        {
            // Lowercased so it can be compared against form_id values that are trimmed and
            // lowercased below.
            string pageID = "NonStructuralMitigation".ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase _languagemasterDatabase = new LanguageMasterDatabase();
                await _languagemasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService _hitService = new HitService();
                await _hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            //Menu Items
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav");

            // FindIndex returns -1 when no entry's form_id matches this page.
            if(App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_NonStructuralMitigation.Text = await App.LableTextAsync(pageID, "Lbl_NonStructuralMitigation");
                Lbl_Picker_Building.Text = await App.LableTextAsync(pageID, "Lbl_Picker_Building");
                Picker_Building.Title = await App.LableTextAsync(pageID, "Picker_Building");
                Lbl_Picker_Floor.Text = await App.LableTextAsync(pageID, "Lbl_Picker_Floor");
                Picker_Floor.Title = await App.LableTextAsync(pageID, "Picker_Floor");
                Lbl_Editor_Pronearea.Text = await App.LableTextAsync(pageID, "Lbl_Editor_Pronearea");
                Editor_Pronearea.Placeholder = await App.LableTextAsync(pageID, "Editor_Pronearea");
                Lbl_Editor_Hazardousitems.Text = await App.LableTextAsync(pageID, "Lbl_Editor_Hazardousitems");
                Editor_Hazardousitems.Placeholder = await App.LableTextAsync(pageID, "Editor_Hazardousitems");
                Lbl_WheatherNonStructuredMitigationActionTaken.Text = await App.LableTextAsync(pageID, "Lbl_WheatherNonStructuredMitigationActionTaken");
                Rdo_ActionTaken_Yes.Content = await App.LableTextAsync(pageID, "Rdo_ActionTaken_Yes");
                Rdo_ActionTaken_No.Content = await App.LableTextAsync(pageID, "Rdo_ActionTaken_No");
                Lbl_Entry_Description.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Description");
                Entry_Description.Placeholder = await App.LableTextAsync(pageID, "Entry_Description");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update");
            }
        }

        /// <summary>
        /// Reloads the floor list for the selected building and records its id. If anything throws,
        /// the previous floor list and BUILDING_ID are left as they were.
        /// </summary>
        void Picker_Building_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            floorDatabase = new FloorDatabase();
            if (Picker_Building.SelectedIndex != -1)
            {
                try
                {
                    // The building id is passed as a query parameter for the ?, and ElementAt
                    // relies on ListBuildingDesc having the same order as the picker.
                    ListFloor = floorDatabase.GetFloor("Select * from Floor where buiding_id = ?",
                        ListBuildingDesc.ElementAt(Picker_Building.SelectedIndex).buiding_id).ToList();
                    Picker_Floor.ItemsSource = ListFloor;
                    Picker_Floor.ItemDisplayBinding = new Binding("floor_desc");
                    // Set here so Picker_Floor_SelectedIndexChanged looks up saved records under
                    // the building now shown.
                    BUILDING_ID = ListBuildingDesc.ElementAt(Picker_Building.SelectedIndex).buiding_id;
                }
                catch (Exception) { }
            }
        }

        void Btn_Cancel_Clicked(object sender, System.EventArgs e)
        { Navigation.PopAsync(); }

        /// <summary>
        /// Rejects a description containing '&lt;', then requires both pickers to have a selection.
        /// It builds one record from the form and sends it as a one-item list. Only a 200 result
        /// replaces MainPage with a new NavigationPage rooted at TabViewPagePage, which drops the
        /// current stack. Any other result just hides the spinner and leaves the user on this page
        /// with no message from this method.
        /// </summary>
        async void Btn_Update_Clicked(object sender, System.EventArgs e)
        {
            // The ?? "" lets a null description pass the check instead of throwing.
            if ((Entry_Description.Text ?? "").Contains("<"))
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                Loading_activity.IsVisible = false;
                return;
            }
            Loading_activity.IsVisible = true;
            List<Non_StructuredMitigation> Lis_Non_SM = new List<Non_StructuredMitigation>();
            Non_StructuredMitigation _Non_StructuredMitigation = new Non_StructuredMitigation();
            // ListFloor is null if no building has loaded floors yet, so indexing it below would
            // fail.
            if (Picker_Building.SelectedIndex == -1 || Picker_Floor.SelectedIndex == -1 || ListFloor == null)
            {
                Loading_activity.IsVisible = false;
                await Application.Current.MainPage.DisplayAlert(App.AppName, "Please select building and floor", App.Btn_OK);
                return;
            }
            // The ids come from the lists by picker index, not from the BUILDING_ID and FLOOR_ID
            // fields.
            _Non_StructuredMitigation.building_id = ListBuildingDesc.ElementAt(Picker_Building.SelectedIndex).buiding_id;
            _Non_StructuredMitigation.floor_id = ListFloor.ElementAt(Picker_Floor.SelectedIndex).floor_id;
            // Anything except Yes being checked, including neither radio checked, is stored as
            // "No".
            if (Rdo_ActionTaken_Yes.IsChecked)
            {
                _Non_StructuredMitigation.whether_non_structural_mitigation_action_taken = "Yes";
            }
            else
            {
                _Non_StructuredMitigation.whether_non_structural_mitigation_action_taken = "No";
            }
            // These ID strings are null if nothing was picked in the popup and no saved record
            // supplied them; the editors carry the matching names.
            _Non_StructuredMitigation.dp_area_id = DP_IDS;
            _Non_StructuredMitigation.AreaDetails = Editor_Pronearea.Text;
            _Non_StructuredMitigation.falling_hazards_id = H_IDS;
            _Non_StructuredMitigation.falling_hazards_Details = Editor_Hazardousitems.Text;
            _Non_StructuredMitigation.non_structural_mitigation_action_taken_description = Entry_Description.Text;
            //>>>>>>>>Photogalary
            _Non_StructuredMitigation.Photo1 = ImportImg1;
            Lis_Non_SM.Add(_Non_StructuredMitigation);
            // The result is compared as an HTTP-style status code; 200 counts as success.
            if (await HitService.Insertnon_structuredmitigation(Lis_Non_SM) == 200)
            {
                Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                Loading_activity.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// When App.ValidateAlphaNumeric rejects the text, the description is cleared and focus is
        /// put back so the user must re-enter it.
        /// </summary>
        async void Entry_Description_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateAlphaNumeric(Entry_Description.Text, "Description"))
            {
                Entry_Description.Text = null;
                Entry_Description.Focus();
            }
        }

        /// <summary>
        /// Toggles the tapped row's selection flag in its master table and reloads the list. Extra1
        /// is NULL for unselected and '1' for selected, so a row whose Extra1 is NULL becomes '1'
        /// and shows 'True', and a second tap sets it back to NULL and shows 'False'. The popup
        /// title decides which table is used.
        /// </summary>
        void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // "Select Hazardous items" contains "hazardous" once lowercased; "Select Disaster
            // Prone area's" does not, so it falls to the else branch.
            if (Lbl_popupListName.Text.ToLower().Contains("hazardous"))
            {
                floorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();
                FloorHazardousitemMaster _floorhazardousitemmaster = e.Item as FloorHazardousitemMaster;
                floorHazardousitemMasterDatabase.CustomFloorHazardousitemMaster("update FloorHazardousitemMaster set Extra1 = (case when Extra1 ISNULL then  '1' else NULL END) where ID = ?", _floorhazardousitemmaster.ID);
                // The ? is the saved LanguageCode, defaulting to "en". Extra2 is Name for 'en' and
                // Name_hi for any other code, and Extra1 is re-emitted as the text 'True' or
                // 'False' for the list to bind.
                DetailedList.ItemsSource = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select *,(case ? when  'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorHazardousitemMaster",
                    Xamarin.Essentials.Preferences.Get("LanguageCode", "en"));
            }
            else
            {
                floorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
                FloorDisasterProneareaMaster _floordisasterproneareamaster = e.Item as FloorDisasterProneareaMaster;
                floorDisasterProneareaMasterDatabase.CustomFloorDisasterProneareaMaster("update floorDisasterProneareaMaster set Extra1 = (case when Extra1 ISNULL then  '1' else NULL END) where ID = ?", _floordisasterproneareamaster.ID);
                DetailedList.ItemsSource = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select *,(case ? when  'en' then Name else Name_hi END)Extra2 ,(case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorDisasterProneareaMaster",
                    Xamarin.Essentials.Preferences.Get("LanguageCode", "en"));
            }
        }

        /// <summary>
        /// The editor is only a launcher: its text is cleared and focus dropped so the popup opens
        /// instead of the keyboard. The list shows whatever flags are currently set in the table.
        /// </summary>
        void Editor_Pronearea_Focused(object sender, FocusEventArgs e)
        {
            Lbl_popupListName.Text = "Select Disaster Prone area's";
            Editor_Pronearea.Text = null;
            Editor_Pronearea.Unfocus();
            popupList.IsVisible = true;
            // Uses the database object created in the constructor; the query is the same one
            // DetailedList_ItemTapped uses to refresh.
            DetailedList.ItemsSource = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select *,(case ? when  'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorDisasterProneareaMaster",
                    Xamarin.Essentials.Preferences.Get("LanguageCode", "en"));
        }

        void Editor_Hazardousitems_Focused(object sender, FocusEventArgs e)
        {
            Lbl_popupListName.Text = "Select Hazardous items";
            Editor_Hazardousitems.Text = null;
            Editor_Hazardousitems.Unfocus();
            popupList.IsVisible = true;
            DetailedList.ItemsSource = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select *,(case ? when  'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorHazardousitemMaster",
                    Xamarin.Essentials.Preferences.Get("LanguageCode", "en"));
        }

        /// <summary>
        /// Collects the flagged rows of the table named by the popup title and joins them in row
        /// order. For example, rows (ID 2, Name Stairs) and (ID 5, Name Corridor) give editor text
        /// "Stairs,Corridor" and IDs "2,5". The flags are then cleared, so the next popup starts
        /// with nothing selected. With no flagged rows, an alert is shown and the popup stays open.
        /// </summary>
        async void Add_Areas_Clicked(object sender, EventArgs e)
        {
            if (Lbl_popupListName.Text.ToLower().Contains("hazardous"))
            {
                List<FloorHazardousitemMaster> ListBytes = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster where Extra1 notnull").ToList();
                if (ListBytes.Any())
                {
                    string Appinternet = null;
                    for (int i = 0; i < ListBytes.Count(); i++)
                    {
                        // The accumulated name string decides whether a row starts both strings.
                        // If the first rows have empty names, a later row starts the ID string
                        // over.
                        if (string.IsNullOrEmpty(Appinternet))
                        {
                            Appinternet = ListBytes.ElementAt(i).Name;
                            H_IDS = ListBytes.ElementAt(i).ID;
                        }
                        else
                        {
                            Appinternet = Appinternet + ',' + ListBytes.ElementAt(i).Name;
                            H_IDS = H_IDS + ',' + ListBytes.ElementAt(i).ID;
                        }
                    }
                    Editor_Hazardousitems.Text = Appinternet;
                    popupList.IsVisible = false;
                    // Clears every flag only after the names and IDs have been read out.
                    floorHazardousitemMasterDatabase.CustomFloorHazardousitemMaster("update FloorHazardousitemMaster set Extra1 = null");
                }
                else
                {
                    await DisplayAlert(App.AppName, "Pleasse select atleast one from the list", App.Btn_OK);
                }
            }
            else
            {
                List<FloorDisasterProneareaMaster> ListBytes = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster where Extra1 notnull").ToList();
                if (ListBytes.Any())
                {
                    string Appinternet = null;
                    for (int i = 0; i < ListBytes.Count(); i++)
                    {
                        if (string.IsNullOrEmpty(Appinternet))
                        {
                            Appinternet = ListBytes.ElementAt(i).Name;
                            DP_IDS = ListBytes.ElementAt(i).ID;
                        }
                        else
                        {
                            Appinternet = Appinternet + ',' + ListBytes.ElementAt(i).Name;
                            DP_IDS = DP_IDS + ',' + ListBytes.ElementAt(i).ID;
                        }
                    }
                    Editor_Pronearea.Text = Appinternet;
                    popupList.IsVisible = false;
                    floorDisasterProneareaMasterDatabase.CustomFloorDisasterProneareaMaster("update floorDisasterProneareaMaster set Extra1 = null");
                }
                else
                {
                    await DisplayAlert(App.AppName, "Pleasse select atleast one from the list", App.Btn_OK);
                }
            }
        }

        /// <summary>
        /// Only hides the popup; flags set by taps remain in the table until Add clears them.
        /// </summary>
        void Btn_PopUp_Cancel_Clicked(object sender, EventArgs e) { popupList.IsVisible = false; }

        /// <summary>
        /// Records the floor id and loads any saved record for BUILDING_ID and FLOOR_ID. Only the
        /// first match is used. If none is found, every field resets to No and empty. Any exception
        /// leaves the form as it was at that point.
        /// </summary>
        void Picker_Floor_SelectedIndexChanged(object sender, EventArgs e)
        {
            Non_StructuredMitigationDatabase _non_StructuredMitigationDatabase = new Non_StructuredMitigationDatabase();
            if (Picker_Floor.SelectedIndex != -1)
            {
                try
                {
                    FLOOR_ID = ListFloor.ElementAt(Picker_Floor.SelectedIndex).floor_id;
                    var _Non_StructuredMitigation = _non_StructuredMitigationDatabase.GetNon_StructuredMitigation("Select * from Non_StructuredMitigation " +
                        "where building_id = ? and floor_id = ?", BUILDING_ID, FLOOR_ID);
                    if (_Non_StructuredMitigation.Any())
                    {
                        try
                        {
                            // A null action-taken value throws here, and the catch falls back to
                            // checking No.
                            if (_Non_StructuredMitigation.FirstOrDefault().whether_non_structural_mitigation_action_taken.Contains("Y"))
                            {
                                Rdo_ActionTaken_Yes.IsChecked = true;
                                Lbl_Entry_Description.IsVisible = true;
                                Entry_Description.IsVisible = true;
                            }
                            else
                            {
                                Rdo_ActionTaken_No.IsChecked = true;
                                Lbl_Entry_Description.IsVisible = false;
                                Entry_Description.IsVisible = false;
                            }
                        }
                        catch (Exception) { Rdo_ActionTaken_No.IsChecked = true; }
                        //Pronearea
                        DP_IDS = _Non_StructuredMitigation.FirstOrDefault().dp_area_id;
                        Editor_Pronearea.Text = _Non_StructuredMitigation.FirstOrDefault().AreaDetails;
                        //Hazardousitems
                        H_IDS = _Non_StructuredMitigation.FirstOrDefault().falling_hazards_id;
                        Editor_Hazardousitems.Text = _Non_StructuredMitigation.FirstOrDefault().falling_hazards_Details;
                        // The radio handlers clear the description when checked, so it is filled
                        // only after the radio has been set above.
                        Entry_Description.Text = _Non_StructuredMitigation.FirstOrDefault().non_structural_mitigation_action_taken_description;
                        // A stored "N" means no file: the label is blanked, but ImportImg1 keeps
                        // "N" and sends it back on update.
                        ImportImg1 = _Non_StructuredMitigation.First().uploadfile1;
                        Lbl_PDF_Uploeaded1.Text = ImportImg1;
                        if (ImportImg1 == "N") { Lbl_PDF_Uploeaded1.Text = null; }
                    }
                    else
                    {
                        // No saved record for this building and floor, so every field is reset to
                        // avoid showing the previous floor's data.
                        Rdo_ActionTaken_No.IsChecked = true;
                        //Pronearea
                        DP_IDS = null;
                        Editor_Pronearea.Text = null;
                        //Hazardousitems
                        H_IDS = null;
                        Editor_Hazardousitems.Text = null;
                        Entry_Description.Text = null;
                        ImportImg1 = null;
                        Lbl_PDF_Uploeaded1.Text = null;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Choosing Yes starts an empty description and shows the field for it.
        /// </summary>
        void Rdo_ActionTaken_Yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Rdo_ActionTaken_Yes.IsChecked)
            {
                Entry_Description.Text = null;
                Lbl_Entry_Description.IsVisible = true;
                Entry_Description.IsVisible = true;
            }
        }

        /// <summary>
        /// Choosing No hides and clears the description, so an update then sends it as null.
        /// </summary>
        void Rdo_ActionTaken_No_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Rdo_ActionTaken_No.IsChecked)
            {
                Lbl_Entry_Description.IsVisible = false;
                Entry_Description.IsVisible = false;
                Entry_Description.Text = null;
            }
        }

        /// <summary>
        /// Passes the uploaded-file label text and the Photo1 control's text to View_Image_Page.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e) { Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded1.Text, Photo1.Text)); }

        async void Photo1_Clicked(Object sender, System.EventArgs e)
        {
            // If the picker returns null, the previous photo reference stays.
            String[] FE = await App.UploadPhoto(Img_photo1);
            // FE[0] becomes the photo reference sent on update and FE[1] is kept as Extension1;
            // the label is cleared so it no longer shows the saved file name.
            if (FE == null) { return; } else { Lbl_PDF_Uploeaded1.Text = ""; ImportImg1 = FE[0]; Extension1 = FE[1]; };
        }
    }
}
