/*
 * Shows and saves the survey details of one floor of a building: room count, disaster-prone areas,
 * exit points and hazardous items. The building picker fills ListFloor, and a floor pick loads any
 * stored Floor row into the fields. The two popup lists mark chosen rows in their master tables
 * through the Extra1 column. Add_Areas_Clicked gathers those marks into comma-joined names and
 * IDs, kept in DP_IDS and H_IDS. Btn_Update_Clicked sends the page's values as one Floor through
 * HitService and returns to the tab page when the reply is 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class FloorPage : ContentPage
    {
        /// <summary>
        /// DP_IDS and H_IDS hold comma-joined master IDs of the chosen disaster-prone areas and
        /// hazardous items (for example "2,5"). FLOOR_ID and BUILDING_ID come from the constructor,
        /// and FLOOR_ID is overwritten on each floor pick.
        /// </summary>
        string hazardious, DP_IDS, H_IDS,FLOOR_ID,BUILDING_ID;

        BuildingDescMasterDatabase buildingDescMasterDatabase;
        /// <summary>
        /// Master-table helpers for the two popup lists; DetailedList_ItemTapped replaces these
        /// with fresh instances on every tap.
        /// </summary>
        FloorDisasterProneareaMasterDatabase floorDisasterProneareaMasterDatabase;
        FloorHazardousitemMasterDatabase floorHazardousitemMasterDatabase;

        /// <summary>
        /// Used as Picker_Building.ItemsSource, so a picker index is also an index into this list.
        /// </summary>
        List<BuildingDescMaster> ListBuildingDesc;
        /// <summary>
        /// Rebuilt on each building change and used as Picker_Floor.ItemsSource, so
        /// Picker_Floor.SelectedIndex indexes it directly.
        /// </summary>
        List<Floor> ListFloor;

        /// <summary>
        /// FloorID is optional; when it matches a floor of the selected building, that floor is
        /// preselected and its picker locked.
        /// </summary>
        public FloorPage(string BuildingID, string FloorID = null)
        {
            InitializeComponent();

            FLOOR_ID = FloorID;
            BUILDING_ID = BuildingID;


            floorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
            floorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();

            buildingDescMasterDatabase = new BuildingDescMasterDatabase();
            FloorDatabase floorDatabase = new FloorDatabase();


            // With a building ID, the query returns only that building and the picker is disabled,
            // so the page stays on it; otherwise every building is listed and the first is
            // selected.
            if (!string.IsNullOrEmpty(BUILDING_ID))
            {
                ListBuildingDesc = buildingDescMasterDatabase.
                    GetBuildingDescMaster("Select * from BuildingDescMaster where ID in (?)", BUILDING_ID).ToList();
                Picker_Building.ItemsSource = ListBuildingDesc;
                // A missing LanguageCode counts as "en"; any other code shows the NM_hi name.
                if (Preferences.Get("LanguageCode", "en") == "en")

                {
                    Picker_Building.ItemDisplayBinding = new Binding("NM");
                }
                else
                {
                    Picker_Building.ItemDisplayBinding = new Binding("NM_hi");
                }

                // The floor list is built only in Picker_Building_SelectedIndexChanged, so
                // selecting a building here is what lets the floor picker get items.
                Picker_Building.SelectedIndex = 0;
                Picker_Building.IsEnabled = false;
            }
            else
            {
                ListBuildingDesc = buildingDescMasterDatabase.GetBuildingDescMaster("Select * from BuildingDescMaster").ToList();
                Picker_Building.ItemsSource = ListBuildingDesc;
                if (Preferences.Get("LanguageCode", "en") == "en")

                {
                    Picker_Building.ItemDisplayBinding = new Binding("NM");
                }
                else
                {
                    Picker_Building.ItemDisplayBinding = new Binding("NM_hi");
                }


                Picker_Building.SelectedIndex = 0;
            }

            // FillLable is async void and not awaited, so the constructor returns before the
            // labels are filled.
            FillLable();
        }

        /// <summary>
        /// Loads the language rows for this form, then sets each control's text. Rows are read
        /// through LanguageMasterDatabase when App.ListLanguageMaster already has entries;
        /// otherwise they are fetched through HitService while the spinner shows.
        /// </summary>
        private async void FillLable()
        {
            // The form key is "floor"; form-specific labels are read under this key.
            string form_id = "Floor".ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(form_id);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(form_id);
                Loading_activity.IsVisible = false;
            }


            // nameof yields the control's identifier, which is the lookup key, so renaming a
            // control in XAML changes which text it gets.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", nameof(this.Lbl_PleaseWait), "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", nameof(this.Lbl_app_nav), "Unknown");


            // Form labels are set only when some language row's form_id, trimmed and lowercased,
            // equals "floor"; otherwise the controls keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == form_id) != -1)
            {
                Lbl_FloorWiseDetails.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_FloorWiseDetails), "Unknown");
                Lbl_Picker_Building.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Picker_Building), "Unknown");
                Picker_Building.Title = await App.LableTextAsync(form_id, nameof(this.Picker_Building), "Unknown");
                Lbl_Picker_Floor.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Picker_Floor), "Unknown");
                Picker_Floor.Title = await App.LableTextAsync(form_id, nameof(this.Picker_Floor), "Unknown");
                Lbl_Entry_rooms.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_rooms), "Unknown");
                Entry_rooms.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_rooms), "Unknown");
                Lbl_DPArea.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_DPArea), "Unknown");
                Lbl_WhetherAnyDPArea.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_WhetherAnyDPArea), "Unknown");
                Rdo_Prone_yes.Content = await App.LableTextAsync(form_id, nameof(this.Rdo_Prone_yes), "Unknown");
                Rdo_Prone_No.Content = await App.LableTextAsync(form_id, nameof(this.Rdo_Prone_No), "Unknown");
                Lbl_Editor_Pronearea.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Editor_Pronearea), "Unknown");
                Editor_Pronearea.Placeholder = await App.LableTextAsync(form_id, nameof(this.Editor_Pronearea), "Unknown");
                Lbl_Entry_proneareadesc.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_proneareadesc), "Unknown");
                Entry_proneareadesc.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_proneareadesc), "Unknown");
                Lbl_Entry_PrimaryExitPoints.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_PrimaryExitPoints), "Unknown");
                Entry_PrimaryExitPoints.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_PrimaryExitPoints), "Unknown");
                Lbl_Entry_SecondaryExitPoints.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_SecondaryExitPoints), "Unknown");
                Entry_SecondaryExitPoints.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_SecondaryExitPoints), "Unknown");
                Lbl_HazardousItems.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_HazardousItems), "Unknown");
                Lbl_Editor_Hazardousitems.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Editor_Hazardousitems), "Unknown");
                Editor_Hazardousitems.Placeholder = await App.LableTextAsync(form_id, nameof(this.Editor_Hazardousitems), "Unknown");
                Lbl_Entry_NoofItems.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_NoofItems), "Unknown");
                Entry_NoofItems.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_NoofItems), "Unknown");
                Lbl_Entry_HazardousDesc.Text = await App.LableTextAsync(form_id, nameof(this.Lbl_Entry_HazardousDesc), "Unknown");
                Entry_HazardousDesc.Placeholder = await App.LableTextAsync(form_id, nameof(this.Entry_HazardousDesc), "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(form_id, nameof(this.Btn_Cancel), "Unknown");
                Btn_Update.Text = await App.LableTextAsync(form_id, nameof(this.Btn_Update), "Unknown");
            }

        }

        /// <summary>
        /// When the value fails App.ValidateNumaric, it is cleared and focus goes back to the box.
        /// The other handlers below follow the same pattern.
        /// </summary>
        async private void Entry_rooms_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(await App.ValidateNumaric(Entry_rooms.Text, "Total rooms")))
            {
                Entry_rooms.Text = null;
                Entry_rooms.Focus();
            }
        }

        /// <summary>
        /// Description fields use the alphanumeric check instead of the numeric one.
        /// </summary>
        async private void Entry_proneareadesc_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(await App.ValidateAlphaNumeric(Entry_proneareadesc.Text, "Disaster Prone area details")))
            {
                Entry_proneareadesc.Text = null;
                Entry_proneareadesc.Focus();
            }
        }

        async private void Entry_Primaryexitpoints_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(await App.ValidateNumaric(Entry_PrimaryExitPoints.Text, "Primary exit points")))
            {
                Entry_PrimaryExitPoints.Text = null;
                Entry_PrimaryExitPoints.Focus();
            }
        }

        async private void Entry_SecondaryExitPoints_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(await App.ValidateNumaric(Entry_SecondaryExitPoints.Text, "Secondary exit points")))
            {
                Entry_SecondaryExitPoints.Text = null;
                Entry_SecondaryExitPoints.Focus();
            }
        }

        async private void Entry_HazardousDesc_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(await App.ValidateAlphaNumeric(Entry_HazardousDesc.Text, "Hazardous Items Description")))
            {
                Entry_HazardousDesc.Text = null;
                Entry_HazardousDesc.Focus();
            }
        }

        // popup list/form
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the popup without clearing Extra1, so rows tapped so far stay marked in the
            // table and show as chosen when the popup opens again.
            popupList.IsVisible = false;
        }

        /// <summary>
        /// Both popup lists share this handler; the table is picked by whether the popup title
        /// contains "hazardous", so the titles set in the focus handlers also drive this routing.
        /// </summary>
        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Lbl_popupListName.Text.ToLower().Contains("hazardous"))
            {
                floorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();
                var calls = e.Item as FloorHazardousitemMaster;


                // Flips the tapped row's marker: NULL becomes '1' and '1' becomes NULL, so a
                // second tap unselects it.
                floorHazardousitemMasterDatabase.CustomFloorHazardousitemMaster("update FloorHazardousitemMaster set Extra1 = (case when Extra1 ISNULL then  '1' else NULL END) where ID = ?", calls.ID);
                // Reloads the list so the tick follows the marker. Extra2 holds Name when the
                // language is "en" and Name_hi otherwise, and Extra1 is returned as the text
                // 'True' or 'False'.
                DetailedList.ItemsSource = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select *,(case ? when 'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorHazardousitemMaster", Preferences.Get("LanguageCode", "en"));
            }
            else
            {
                floorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
                var calls = e.Item as FloorDisasterProneareaMaster;


                floorDisasterProneareaMasterDatabase.CustomFloorDisasterProneareaMaster("update floorDisasterProneareaMaster set Extra1 = (case when Extra1 ISNULL then  '1' else NULL END) where ID = ?", calls.ID);
                DetailedList.ItemsSource = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select *,(case ? when 'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorDisasterProneareaMaster", Preferences.Get("LanguageCode", "en"));
            }
        }

        /// <summary>
        /// The editor only opens the popup: its text is cleared and it loses focus, and the areas
        /// are chosen in the list.
        /// </summary>
        private void Editor_Pronearea_Focused(object sender, FocusEventArgs e)
        {
            Lbl_popupListName.Text = "Select Disaster Prone area's";
            Editor_Pronearea.Text = null;
            Editor_Pronearea.Unfocus();
            popupList.IsVisible = true;
            // Sets the title before loading, because DetailedList_ItemTapped and Add_Areas_Clicked
            // read it to pick the table.
            DetailedList.ItemsSource = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select *,(case ? when 'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1  from FloorDisasterProneareaMaster", Preferences.Get("LanguageCode", "en"));
        }

        private void Editor_Hazardousitems_Focused(object sender, FocusEventArgs e)
        {
            Lbl_popupListName.Text = "Select Hazardous items";
            Editor_Hazardousitems.Text = null;
            Editor_Hazardousitems.Unfocus();
            popupList.IsVisible = true;
            DetailedList.ItemsSource = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select *,(case ? when 'en' then Name else Name_hi END)Extra2, (case  when Extra1 ISNULL then 'False' else 'True' END)Extra1 from FloorHazardousitemMaster", Preferences.Get("LanguageCode", "en"));
        }

        /// <summary>
        /// Takes every row whose Extra1 is marked and joins their Names and IDs with commas, in
        /// query order. For rows (2, "Lab") and (5, "Store") the editor gets "Lab,Store" and the
        /// IDs become "2,5". Afterwards all markers are cleared so the next popup opens with
        /// nothing chosen.
        /// </summary>
        async private void Add_Areas_Clicked(object sender, EventArgs e)
        {
            if (Lbl_popupListName.Text.ToLower().Contains("hazardous"))
            {
                var data = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster where Extra1 notnull").ToList();

                // No marked rows means nothing is written and the popup stays open behind the
                // alert.
                if (data.Any())
                {
                    //check condition if the object is one or more
                    // if one add straing away without comma
                    //if many then add with a comma and do not add the comma for the last object

                    string data1 = null;
                    // The first item starts the strings, and each later one is appended after a
                    // comma, so there is no leading or trailing comma.
                    for (int i = 0; i < data.Count(); i++)
                    {
                        if(string.IsNullOrEmpty(data1))
                        {
                            data1 = data.ElementAt(i).Name;
                            H_IDS = data.ElementAt(i).ID;

                        }
                        else
                        {
                            data1 = data1 + ","+ data.ElementAt(i).Name;
                            H_IDS = H_IDS + "," + data.ElementAt(i).ID;

                        }
                    }

                    // The count always equals the number of items chosen, and the box stays
                    // disabled so it cannot be typed over.
                    Entry_NoofItems.IsEnabled = true;
                    Entry_NoofItems.Text = data.Count().ToString();
                    Entry_NoofItems.IsEnabled = false;

                    Editor_Hazardousitems.Text = data1;
                    popupList.IsVisible = false;
                    // Clears the marker on every row of the table, not only the rows gathered
                    // above.
                    floorHazardousitemMasterDatabase.CustomFloorHazardousitemMaster("update FloorHazardousitemMaster set Extra1 = null");
                }
                else
                {
                    await DisplayAlert(App.AppName, "Pleasse select atleast one from the list",App.Btn_OK);
                }
            }
            else
            {
                // The disaster-prone branch joins names and IDs the same way but sets no count
                // field.
                var data = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster where Extra1 notnull").ToList();
                if (data.Any())
                {
                    string data1 = null;
                    for (int i = 0; i < data.Count(); i++)
                    {
                        if (string.IsNullOrEmpty(data1))
                        {
                            data1 = data.ElementAt(i).Name;
                            DP_IDS = data.ElementAt(i).ID;

                        }
                        else
                        {
                            data1 = data1 + "," + data.ElementAt(i).Name;
                            DP_IDS = DP_IDS + "," + data.ElementAt(i).ID;

                        }
                    }
                    Editor_Pronearea.Text = data1;
                    popupList.IsVisible = false;
                    floorDisasterProneareaMasterDatabase.CustomFloorDisasterProneareaMaster("update floorDisasterProneareaMaster set Extra1 = null");
                }
                else
                {
                    await DisplayAlert(App.AppName, "Pleasse select atleast one from the list", App.Btn_OK);
                }
            }
        }

        //radio button
        private void Rdo_Prone_yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Either change empties the chosen areas and their IDs, so areas picked before a
            // switch are not kept; only "Yes" shows the area inputs.
            if (Rdo_Prone_yes.IsChecked)
            {
                Stack_ProneYes.IsVisible = true;
                Editor_Pronearea.Text = null;
                DP_IDS = null;
            }
            else
            {
                Stack_ProneYes.IsVisible = false;
                Editor_Pronearea.Text = null;
                DP_IDS = null;
            }
        }

        //buttons
        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Replacing MainPage drops this page and its navigation stack, discarding any unsaved
            // input.
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }

        /// <summary>
        /// Rejects '&lt;' in the hazardous description, prone-area details and room count only; the
        /// other fields are sent as typed. Otherwise it builds one Floor from the pickers and
        /// fields and posts it.
        /// </summary>
        async private void Btn_Update_Clicked(object sender, EventArgs e)
        {
            if ((Entry_HazardousDesc.Text ?? "").Contains("<") || (Entry_proneareadesc.Text ?? "").Contains("<") || (Entry_rooms.Text ?? "").Contains("<"))
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                this.Loading_activity.IsVisible = false;
            }
            else
            {
                Loading_activity.IsVisible = true;
                Floor floor = new Floor();
                // Both pickers index the same lists used as their ItemsSource, so a building and a
                // floor must be selected for ElementAt to find an item.
                floor.buiding_id = ListBuildingDesc.ElementAt(Picker_Building.SelectedIndex).ID; // id
                floor.floor_id = ListFloor.ElementAt(Picker_Floor.SelectedIndex).floor_id; // id
                floor.no_of_rooms = Entry_rooms.Text;
                // Stored as "Yes" or "No"; Picker_Floor_SelectedIndexChanged reads it back by
                // checking for "Y".
                if (Rdo_Prone_yes.IsChecked)
                {
                    floor.whether_any_disaster_prone_area_located = "Yes";
                }
                else
                {
                    floor.whether_any_disaster_prone_area_located = "No";
                }

                // IDs come from the popup or the loaded record, and Area_desc holds the matching
                // comma-joined names.
                floor.dp_area_id = DP_IDS;  // id
                floor.Area_desc = Editor_Pronearea.Text;  //description of ids
                floor.details_disaster_prione_area = Entry_proneareadesc.Text;
                floor.no_pr_exit_point = Entry_PrimaryExitPoints.Text;
                floor.no_sec_exit_point = Entry_SecondaryExitPoints.Text;

                floor.hitem_id = H_IDS;
                floor.h_item_desc = Entry_HazardousDesc.Text;
                floor.no_h_item = Entry_NoofItems.Text;
                floor.details_h_item = Editor_Hazardousitems.Text;  //description of ids




                // On a 200 reply the page is replaced by the tab page. On any other code the page
                // stays with its input and only the spinner is hidden.
                var respose = await HitService.InsertFloorDetails(new List<Floor>() { floor });
                if (respose == 200)
                {
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
                Loading_activity.IsVisible = false;
            }
        }

        /// <summary>
        /// Makes one floor per unit of no_of_floors, with floor_id "1" to "n". The first is named
        /// "Ground Floor" and the rest "Floor i", so "3" gives Ground Floor, Floor 2 and Floor 3. A
        /// value int.Parse rejects is caught before ListFloor is replaced, so the previous floors
        /// stay. Zero or a negative number gives an empty list.
        /// </summary>
        private void Picker_Building_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_Building.SelectedIndex != -1)
            {
                try
                {
                    int no_of_floor = int.Parse(ListBuildingDesc.ElementAt(Picker_Building.SelectedIndex).no_of_floors);
                    ListFloor = new List<Floor>();
                    for (int i = 1; i <= no_of_floor; i++)
                    {
                        Floor floor = new Floor();
                        floor.floor_id = i.ToString();
                        if (i==1)
                        {
                            floor.Extra1 = "Ground Floor";
                        }
                        else
                        {
                            floor.Extra1 = "Floor "+ i.ToString();
                        }
                        
                        ListFloor.Add(floor);
                    }
                    Picker_Floor.ItemsSource = ListFloor;
                    Picker_Floor.ItemDisplayBinding = new Binding("Extra1");

                   // Preselects and locks the floor whose floor_id equals FLOOR_ID. Since FLOOR_ID
                   // follows the last pick, this also applies after a later building change.
                   int result =  ListFloor.FindIndex(x => x.floor_id == FLOOR_ID);
                    if (result != -1)
                    {
                        Picker_Floor.SelectedIndex = result;
                Picker_Floor.IsEnabled = false;
                    }
                }    
                catch (Exception)
                {

                }
            }
        }

        private void Picker_Floor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_Floor.SelectedIndex != -1)
            {
                FloorDatabase floorDatabase = new FloorDatabase();

                // FLOOR_ID follows every pick, so the stored record of the floor chosen is loaded.
                FLOOR_ID = ListFloor.ElementAt(Picker_Floor.SelectedIndex).floor_id;
                // The lookup uses the constructor's BUILDING_ID, not the picker's building. A null
                // ID or floor becomes "" so both parameters still bind.
                var data = floorDatabase.GetFloor("Select * from Floor where buiding_id = ? and floor_id = ?",BUILDING_ID??"",FLOOR_ID??"");

                // Only the first matching row is used.
                if (data.Any())
                {
                    Entry_rooms.Text = data.FirstOrDefault().no_of_rooms;

                    try
                    {
                        // A null answer throws here, and the catch treats it as "No".
                        if (data.FirstOrDefault().whether_any_disaster_prone_area_located.Contains("Y"))
                        {
                            Rdo_Prone_yes.IsChecked = true;
                        }
                        else
                        {
                            Rdo_Prone_No.IsChecked = true;
                        }
                    }
                    catch (Exception)
                    {

                        Rdo_Prone_No.IsChecked = true;
                    }
                   

                    // These are set after the radio button, because a change to it runs
                    // Rdo_Prone_yes_CheckedChanged, which clears the area text and DP_IDS; setting
                    // them later keeps the loaded values.
                    DP_IDS = data.FirstOrDefault().dp_area_id;
                    Editor_Pronearea.Text = data.FirstOrDefault().Area_desc;
                    Entry_proneareadesc.Text = data.FirstOrDefault().details_disaster_prione_area;

                    Entry_PrimaryExitPoints.Text = data.FirstOrDefault().no_pr_exit_point;
                    Entry_SecondaryExitPoints.Text = data.FirstOrDefault().no_sec_exit_point;

                    H_IDS = data.FirstOrDefault().hitem_id;
                    Editor_Hazardousitems.Text = data.FirstOrDefault().details_h_item;
                    Entry_HazardousDesc.Text = data.FirstOrDefault().h_item_desc;
                    Entry_NoofItems.Text = data.FirstOrDefault().no_h_item;

                }
                else
                {
                    // With no stored row, the fields are emptied so values from the floor shown
                    // before do not carry over; the radio buttons keep their state.
                    Entry_rooms.Text = null;
                    DP_IDS = null;
                    Editor_Pronearea.Text = null;
                    Entry_proneareadesc.Text = null;

                    Entry_PrimaryExitPoints.Text = null;
                    Entry_SecondaryExitPoints.Text = null;

                    H_IDS = null;
                    Editor_Hazardousitems.Text = null;
                    Entry_HazardousDesc.Text = null;
                    Entry_NoofItems.Text = null;
                }

            }
        }
    }
}
