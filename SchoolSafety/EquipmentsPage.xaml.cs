/*
 * Edits the record for one DM kit on one building floor and sends it to the server. The
 * constructor fills the building and kit pickers from SQL queries on local tables, and fetches the
 * kit list through HitService when that table is empty. When IDs are passed in, it preselects and
 * locks the matching pickers and loads any saved record into the form. Choosing a building loads
 * that building's floors. FillLable runs alongside the constructor's queued UI work, and both show
 * and hide the same Loading_activity. Btn_Update_Clicked validates the form, builds one
 * DM_EquipmentsDetails and replaces the main page when the status code is 200.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EquipmentsPage : ContentPage
    {
        DM_EquipmentsDetails_Database dM_EquipmentsDetails_Database;

        DM_Equipments_Database dM_Equipments_Database;

        BuildingDatabase buildingDatabase;

        /// <summary>
        /// Backs picker_Floor's ItemsSource, so picker_Floor.SelectedIndex indexes straight into
        /// it. It stays null until a building is selected.
        /// </summary>
        List<Floor> ListFloors;
        /// <summary>
        /// Backs picker_DMKit's ItemsSource, so picker_DMKit.SelectedIndex indexes straight into it
        /// when the record is built.
        /// </summary>
        List<DM_Equipments> List_dM_Equipments;

        /// <summary>
        /// When non-empty, each of these three IDs preselects its picker and disables it, so the
        /// user cannot change the selection.
        /// </summary>
        string Building_ID;
        string Floor_ID;
        string Kit_ID;

        /// <summary>
        /// All three IDs are optional. The saved record is loaded into the form only when _kit is
        /// given, and it is matched on all three IDs, so null building or floor values become null
        /// query parameters.
        /// </summary>
        public EquipmentsPage(string _building = null, string _floor = null, string _kit = null)
        {
            InitializeComponent();

            this.Building_ID = _building;
            this.Floor_ID = _floor;
            this.Kit_ID = _kit;

            dM_EquipmentsDetails_Database = new DM_EquipmentsDetails_Database();
            buildingDatabase = new BuildingDatabase();
            dM_Equipments_Database = new DM_Equipments_Database();

            // The academic year defaults to the year of the date three months ago. A date in
            // February gives the previous year, while a date in April gives the current year. The
            // same default is used when saving, so the load and the save agree.
            App.ListBuilding = buildingDatabase.GetBuilding("select * from Building where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
            picker_Building.ItemsSource = App.ListBuilding;
            picker_Building.ItemDisplayBinding = new Binding("buidling_desc");

            dM_Equipments_Database = new DM_Equipments_Database();
            List_dM_Equipments = dM_Equipments_Database.GetDM_Equipments("Select * from DM_Equipments").ToList();

            // The queued work runs after the constructor returns. FillLable starts at the end of
            // the constructor and may still be awaiting when this runs, and both of them toggle
            // Loading_activity.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // With an empty kit table, the page waits on HitService.DMKITMaster_Popup and then
                // re-reads the table. The picker shows whatever rows that call left locally.
                if (!List_dM_Equipments.Any())
                {
                    Loading_activity.IsVisible = true;
                    await HitService.DMKITMaster_Popup();
                    List_dM_Equipments = dM_Equipments_Database.GetDM_Equipments("Select * from DM_Equipments").ToList();
                    picker_DMKit.ItemsSource = List_dM_Equipments;

                    // Any language code other than "en" displays the NM_hi column.
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        picker_DMKit.ItemDisplayBinding = new Binding("NM");

                    }
                    else
                    {
                        picker_DMKit.ItemDisplayBinding = new Binding("NM_hi");
                    }

                    Loading_activity.IsVisible = false;


                }
                else
                {
                    picker_DMKit.ItemsSource = List_dM_Equipments;
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        picker_DMKit.ItemDisplayBinding = new Binding("NM");
                    }
                    else
                    {
                        picker_DMKit.ItemDisplayBinding = new Binding("NM_hi");
                    }
                }

                // FindIndex gives -1 when no building matches, which leaves the picker unselected
                // but still disabled. A successful selection raises SelectedIndexChanged, and
                // picker_Building_SelectedIndexChanged then loads the floors and applies Floor_ID.
                if (!string.IsNullOrEmpty(Building_ID)) { picker_Building.SelectedIndex = App.ListBuilding.FindIndex(x => x.buildings_id == this.Building_ID); picker_Building.IsEnabled = false; }
                if (!string.IsNullOrEmpty(Kit_ID)) { picker_DMKit.SelectedIndex = List_dM_Equipments.FindIndex(x => x.ID == this.Kit_ID); picker_DMKit.IsEnabled = false; }


                if(!string.IsNullOrEmpty(Kit_ID))
                {
                    DM_EquipmentsDetails_Database equipmentsDetailsDatabase = new DM_EquipmentsDetails_Database();
                    // Every read below uses FirstOrDefault, so when several rows match, the first
                    // returned row fills the form. The Any check guarantees that FirstOrDefault is
                    // not null.
                    var BuildingFloor_Details = equipmentsDetailsDatabase.GetDM_EquipmentsDetails("Select * from DM_EquipmentsDetails where buiding_id = ? and floor_id = ? and dmkitid = ?", new string[] { this.Building_ID, this.Floor_ID, Kit_ID });
                    if (BuildingFloor_Details.Any())
                    {
                        Entry_PersonInCharge.Text = BuildingFloor_Details.FirstOrDefault().person_in_charge;

                        Entry_Quantity.Text = BuildingFloor_Details.FirstOrDefault().quantity;

                        // Stored availability is "Y" or "N", as written by Btn_Update_Clicked, so
                        // Contains("N") means not available.
                        if (BuildingFloor_Details.FirstOrDefault().available.Contains("N"))
                        {
                            Rdo_Available_No.IsChecked = true;
                            Entry_Quantity.Text = null;
                        }
                        else
                        {
                            // Checking Available Yes runs Rdo_Available_Yes_CheckedChanged. That
                            // handler clears the quantity and resets working and repair to Yes.
                            // The quantity is therefore assigned again on the next line, and the
                            // working and repair choices are applied only after this point.
                            Rdo_Available_Yes.IsChecked = true;
                            Entry_Quantity.Text = BuildingFloor_Details.FirstOrDefault().quantity;
                        }


                        // Stored working values are "Yes" or "Out of order". Only "Yes" contains
                        // an upper-case "Y", so "Out of order" selects No.
                        if (BuildingFloor_Details.FirstOrDefault().whether_working.Contains("Y"))
                        {
                            Rdo_Working_Yes.IsChecked = true;
                        }
                        else
                        {
                            Rdo_Working_No.IsChecked = true;
                        }

                        // Saved values are "Yes" or "No", and only "Yes" contains an upper-case
                        // "Y".
                        if (BuildingFloor_Details.FirstOrDefault().need_repair.Contains("Y"))
                        {
                            Rdo_Repair_Yes.IsChecked = true;
                        }
                        else
                        {
                            Rdo_Repair_No.IsChecked = true;
                        }

                        Entry_location.Text = BuildingFloor_Details.FirstOrDefault().location_on_floor;

                        Entry_Remarks.Text = BuildingFloor_Details.FirstOrDefault().remarks;
                    }
                }
            });

            FillLable();
        }


        /// <summary>
        /// Labels are looked up with the page key "equipments" plus a shared "common" key. Every
        /// lookup falls back to "Unknown".
        /// </summary>
        async void FillLable()
        {
            string pageID = "Equipments".ToLower();

            // If the language master list is already populated, the page texts are filled from the
            // local database. Otherwise the page fetches them from the service while showing the
            // loading indicator.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase objdb = new LanguageMasterDatabase();
                await objdb.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;

                HitService objService = new HitService();
                await objService.GetLanguageMaster(pageID);

                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");


            // The form_id comparison trims and lower-cases both sides. When no entry exists for
            // this page, only the two common labels are replaced, and every other control keeps
            // its XAML text.
            if ((App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID)) != -1)
            {
                Lbl_DMEquipments.Text = await App.LableTextAsync(pageID, "Lbl_DMEquipments", "Unknown");

                Lbl_picker_Building.Text = await App.LableTextAsync(pageID, "Lbl_picker_Building", "Unknown");
                picker_Building.Title = await App.LableTextAsync(pageID, "picker_Building", "Unknown");

                Lbl_picker_Floor.Text = await App.LableTextAsync(pageID, "Lbl_picker_Floor", "Unknown");
                picker_Floor.Title = await App.LableTextAsync(pageID, "picker_Floor", "Unknown");

                Lbl_picker_DMKit.Text = await App.LableTextAsync(pageID, "Lbl_picker_DMKit", "Unknown");
                picker_DMKit.Title = await App.LableTextAsync(pageID, "picker_DMKit", "Unknown");

                Lbl_Entry_PersonInCharge.Text = await App.LableTextAsync(pageID, "Lbl_Entry_PersonInCharge", "Unknown");
                Entry_PersonInCharge.Placeholder = await App.LableTextAsync(pageID, "Entry_PersonInCharge", "Unknown");
                
                Lbl_Available.Text = await App.LableTextAsync(pageID, "Lbl_Available", "Unknown");
                Rdo_Available_Yes.Content = await App.LableTextAsync(pageID, "Rdo_Available_Yes", "Unknown");
                Rdo_Available_No.Content = await App.LableTextAsync(pageID, "Rdo_Available_No", "Unknown");
               
                Lbl_Entry_Quantity.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Quantity", "Unknown");
                Entry_Quantity.Placeholder = await App.LableTextAsync(pageID, "Entry_Quantity", "Unknown");

                Lbl_WeatherWorking.Text = await App.LableTextAsync(pageID, "Lbl_WeatherWorking", "Unknown");
                Rdo_Working_Yes.Content = await App.LableTextAsync(pageID, "Rdo_Working_Yes", "Unknown");
                Rdo_Working_No.Content = await App.LableTextAsync(pageID, "Rdo_Working_No", "Unknown");

                Lbl_NeedsRepair.Text = await App.LableTextAsync(pageID, "Lbl_NeedsRepair", "Unknown");
                Rdo_Repair_Yes.Content = await App.LableTextAsync(pageID, "Rdo_Repair_Yes", "Unknown");
                Rdo_Repair_No.Content = await App.LableTextAsync(pageID, "Rdo_Repair_No", "Unknown");

                
                Lbl_Entry_location.Text = await App.LableTextAsync(pageID, "Lbl_Entry_location", "Unknown");
                Entry_location.Placeholder = await App.LableTextAsync(pageID, "Entry_location", "Unknown");


                Lbl_Entry_Remarks.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Remarks", "Unknown");
                Entry_Remarks.Placeholder = await App.LableTextAsync(pageID, "Entry_Remarks", "Unknown");

                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        void Entry_Quantity_Unfocused(object sender, FocusEventArgs e)
        {
        }

        void Entry_location_Unfocused(object sender, FocusEventArgs e)
        {
        }

        void Entry_Remarks_Unfocused(object sender, FocusEventArgs e)
        {
        }

        void Entry_Casualties_Unfocused(object sender, FocusEventArgs e)
        {
        }

        void Entry_PersonInCharge_Unfocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Deselection, where SelectedIndex is -1, leaves the previous floor list in place.
        /// </summary>
        void picker_Building_SelectedIndexChanged(object sender, EventArgs e)
        {
            FloorDatabase floorDatabase = new FloorDatabase();

            if (picker_Building.SelectedIndex != -1)
            {
                // "group by floor_id" collapses duplicate floor rows, so the list shows one entry
                // per floor_id. The building ID comes from App.ListBuilding at the same index,
                // because that list is the building picker's ItemsSource.
                ListFloors = floorDatabase.GetFloor("Select * from floor where buiding_id = ? group by floor_id", new string[] { App.ListBuilding.ElementAt(picker_Building.SelectedIndex).buildings_id }).ToList();

                picker_Floor.ItemsSource = ListFloors;
                picker_Floor.ItemDisplayBinding = new Binding("floor_desc");

                // Floor_ID is applied each time the floor list is rebuilt. A floor_id that is not
                // found gives -1, which leaves the picker unselected but locked.
                if (!string.IsNullOrEmpty(Floor_ID)) { picker_Floor.SelectedIndex = ListFloors.FindIndex(x => x.floor_id == this.Floor_ID); picker_Floor.IsEnabled = false; }



                if (!ListFloors.Any())
                {
                    // The alert is not awaited, so the handler returns while the message is still
                    // showing.
                    DisplayAlert(App.AppName, "No Floor Found. Please try updating floor details first!", App.Btn_OK);
                }
            }
        }

        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// The checks run in order, and the first failure shows its message and returns before the
        /// loading indicator appears. Buildings, floors and kits are checked by picker index, then
        /// the person in charge, then each Yes/No pair, and then the quantity.
        /// </summary>
        async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            if (picker_Building.SelectedIndex == -1)
            {
                await DisplayAlert(App.AppName, "Please select a building", App.Btn_OK);
                picker_Building.Focus();
                return;
            }
            if (picker_Floor.SelectedIndex == -1)
            {
                await DisplayAlert(App.AppName, "Please select a floor", App.Btn_OK);
                picker_Floor.Focus();
                return;
            }
            if (picker_DMKit.SelectedIndex == -1)
            {
                await DisplayAlert(App.AppName, "Please select a DM-Kit", App.Btn_OK);
                picker_DMKit.Focus();
                return;
            }


            if (string.IsNullOrEmpty(Entry_PersonInCharge.Text))
            {
                await DisplayAlert(App.AppName, "Please enter Person In-charge name", App.Btn_OK);
                Entry_PersonInCharge.Focus();
                return;
            }

            if (!Rdo_Available_Yes.IsChecked && !Rdo_Available_No.IsChecked)
            {
                await DisplayAlert(App.AppName, "Please select Yes or No for 'Available'", App.Btn_OK);
                return;
            }

            if (!Rdo_Working_Yes.IsChecked && !Rdo_Working_No.IsChecked)
            {
                await DisplayAlert(App.AppName, "Please select Yes or No for 'Whether Working'", App.Btn_OK);
                return;
            }

            if (!Rdo_Repair_Yes.IsChecked && !Rdo_Repair_No.IsChecked)
            {
                await DisplayAlert(App.AppName, "Please select Yes or No for 'Needs Repair'", App.Btn_OK);
                return;
            }

            // Quantity is required only when the kit is marked available. When it is not
            // available, the quantity field is hidden and cleared.
            if (Rdo_Available_Yes.IsChecked && string.IsNullOrEmpty(Entry_Quantity.Text))
            {
                await DisplayAlert(App.AppName, "Please enter count of Available Kit", App.Btn_OK);
                Entry_Quantity.Focus();
                return;
            }


            // A null field counts as empty here. A '<' in the location, the person in charge, the
            // quantity or the remarks blocks the save.
            if ((Entry_location.Text ?? "").Contains("<") || (Entry_PersonInCharge.Text ?? "").Contains("<") || (Entry_Quantity.Text ?? "").Contains("<") || (Entry_Remarks.Text ?? "").Contains("<"))
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                Loading_activity.IsVisible = false;
                return;
            }


            Loading_activity.IsVisible = true;

            // Each ID is read from the list that backs its picker, at the picker's selected index.
            // The validation above guarantees that every index is at least 0.
            DM_EquipmentsDetails dM_EquipmentsDetails = new DM_EquipmentsDetails
            {
                udise_code = Preferences.Get("udise", ""),
                academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()),
                buiding_id = App.ListBuilding.ElementAt(picker_Building.SelectedIndex).buildings_id,
                floor_id = ListFloors.ElementAt(picker_Floor.SelectedIndex).floor_id,
                dmkitid = List_dM_Equipments.ElementAt(picker_DMKit.SelectedIndex).ID,
                person_in_charge = Entry_PersonInCharge.Text,
            };
            // These encodings are the same ones the constructor reads back: available is "Y"/"N",
            // working is "Yes"/"Out of order", and repair is "Yes"/"No".
            if(Rdo_Available_Yes.IsChecked) { dM_EquipmentsDetails.available = "Y"; } else { dM_EquipmentsDetails.available = "N"; }
            if (Rdo_Working_Yes.IsChecked) { dM_EquipmentsDetails.whether_working = "Yes"; } else { dM_EquipmentsDetails.whether_working = "Out of order"; }
            if (Rdo_Repair_Yes.IsChecked) { dM_EquipmentsDetails.need_repair = "Yes"; } else { dM_EquipmentsDetails.need_repair = "No"; }
            // When the kit is not available, quantity stays unset on the new record.
            if (Rdo_Available_Yes.IsChecked && !string.IsNullOrEmpty(Entry_Quantity.Text)) dM_EquipmentsDetails.quantity = Entry_Quantity.Text;
            dM_EquipmentsDetails.location_on_floor = Entry_location.Text;
            dM_EquipmentsDetails.remarks = Entry_Remarks.Text;
            dM_EquipmentsDetails.mac_address = null;

            List<DM_EquipmentsDetails> LIST_dM_EquipmentsDetails = new List<DM_EquipmentsDetails>();
            LIST_dM_EquipmentsDetails.Add(dM_EquipmentsDetails);
            // The single record is sent as a one-item list.
            int StatusCode = await HitService.InsertDMKITEquipments_details(LIST_dM_EquipmentsDetails);

            if (StatusCode == 200)
            {
                // On 200 the page stack is replaced by a new NavigationPage rooted at
                // TabViewPagePage, so Back cannot return to this form. Any other code leaves the
                // user on the form with no message from this method.
                App.Current.MainPage = new NavigationPage(new TabViewPagePage());

            }

            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Choosing Yes clears any earlier quantity, shows the quantity, working and repair
        /// controls, and defaults both working and repair to Yes. The user can then change those
        /// two choices.
        /// </summary>
        void Rdo_Available_Yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Rdo_Available_Yes.IsChecked)
            {
                Entry_Quantity.Text = null;
                Lbl_Entry_Quantity.IsVisible = true;
                Entry_Quantity.IsVisible = true;
                Rdo_Repair_Yes.IsChecked = true; Rdo_Repair_No.IsChecked = false;
                Rdo_Working_Yes.IsChecked = true; Rdo_Working_No.IsChecked = false;
                Lbl_WeatherWorking.IsVisible = true;
                Rdo_Working_Yes.IsVisible = true;
                Rdo_Working_No.IsVisible = true;
                Lbl_NeedsRepair.IsVisible = true;
                Rdo_Repair_Yes.IsVisible = true;
                Rdo_Repair_No.IsVisible = true;
            }
        }

        /// <summary>
        /// Clearing the quantity here makes the record omit it. The forced radio states mean the
        /// later validation checks for working and repair always pass.
        /// </summary>
        void Rdo_Available_No_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Rdo_Available_No.IsChecked)
            {
                // Choosing No hides quantity, working and repair, and forces working to No. The
                // saved record then reads "Out of order" and "No".
                Entry_Quantity.Text = null;
                Lbl_Entry_Quantity.IsVisible = false;
                Entry_Quantity.IsVisible = false;
                Rdo_Repair_Yes.IsChecked = false; Rdo_Repair_No.IsChecked = true;
                Rdo_Working_Yes.IsChecked = false; Rdo_Working_No.IsChecked = true;
                Lbl_WeatherWorking.IsVisible = false;
                Rdo_Working_Yes.IsVisible = false;
                Rdo_Working_No.IsVisible = false;
                Lbl_NeedsRepair.IsVisible = false;
                Rdo_Repair_Yes.IsVisible = false;
                Rdo_Repair_No.IsVisible = false;
            }
        }

        void Rdo_Working_Yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }

        void Rdo_Working_No_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }

        void Rdo_Repair_Yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }

        void Rdo_Repair_No_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }
    }
}
