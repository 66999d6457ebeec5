/*
 * Shows a form for adding or editing one building record and sends it to a web service. In edit
 * mode, the constructor fills the fields from App.ListBuilding. In add mode, it refreshes
 * infrastructure data first, to show which building number is being entered and to hide Save once
 * the registered total is reached. FillLable then loads localized captions. The unfocus handlers
 * clear invalid input, and the Save/Update handler validates the form, posts one Building and
 * returns to TabViewPagePage on a 200 response.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SchoolSafety
{
    public partial class BuildingPage : ContentPage
    {

        private InfrastructureDatabase infrastructureDatabase;
        /// <summary>
        /// Empty or null means a new building; it is copied into buildings_id when saving.
        /// </summary>
        string building_ID;

        /// <summary>
        /// A non-empty buildingid must match an entry in App.ListBuilding, because a missing id
        /// gives FindIndex -1 and ElementAt then throws.
        /// </summary>
        public BuildingPage(string buildingid)
        {
            InitializeComponent();
            building_ID = buildingid;
            infrastructureDatabase = new InfrastructureDatabase();
            if (!string.IsNullOrEmpty(buildingid))
            {
                var ind = App.ListBuilding.FindIndex(x => x.buildings_id == buildingid);

                Entry_Building_name.Text = App.ListBuilding.ElementAt(ind).buidling_desc;
                Entry_Building_floors.Text = App.ListBuilding.ElementAt(ind).no_of_floors;
                Entry_Building_hazardDesc.Text = App.ListBuilding.ElementAt(ind).structural_hazard_identified_desc;
                // Any value containing "Y" in any case, such as the "Yes" this page saves, selects
                // Yes and shows the hazard description; everything else selects No.
                if (App.ListBuilding.ElementAt(ind).Any_structural_hazard_identified.ToUpper().Contains("Y"))
                {
                    Rdo_Building_yes.IsChecked = true;
                    Lbl_StructuralHazardIdentifiedDesc.IsVisible = true;
                    Entry_Building_hazardDesc.IsVisible = true;
                }
                else
                {
                    Rdo_Building_No.IsChecked = true;
                    Lbl_StructuralHazardIdentifiedDesc.IsVisible = false;
                    Entry_Building_hazardDesc.IsVisible = false;
                }
                Btn_Update.Text = "Update";
            }
            else
            {
                // The lambda is queued rather than run inline, so the constructor reaches the
                // visibility checks and "Save" text below, and calls FillLable, before the service
                // response arrives.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    Loading_activity.IsVisible = true;
                    var response = await HitService.Getinstinfrastructure();
                    if (response == 200)
                    {
                        // The academic year falls back to the calendar year of three months ago,
                        // so a run in February uses the previous year while one from April uses
                        // the current year.
                        App.ListInfrastructure = infrastructureDatabase.GetInfrastructure("select * from Infrastructure where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();

                        if (App.ListInfrastructure.Any())
                        {
                            // Shows the counter while the registered building total exceeds
                            // the number of buildings already listed. Once the list reaches
                            // the total, or the total is empty or not a number, Save is hidden.
                            if (int.TryParse(App.ListInfrastructure.ElementAt(0).No_of_buildings, out int noOfBuildings) && noOfBuildings > App.ListBuilding.Count())
                            {
                                Lbl_countofbuilding.Text = string.Format("Update building {0} of {1}", App.ListBuilding.Count() + 1, App.ListInfrastructure.ElementAt(0).No_of_buildings);
                                Btn_Update.IsVisible = true;

                            }
                            else
                            {
                                Btn_Update.IsVisible = false;
                            }
                        }
                        else
                        {
                            // Both failure paths, an empty local table or a non-200 response, show
                            // the same alert and pop the page.
                            await DisplayAlert(App.AppName, "Cannont continue as we are unable to retrive infrastructure details" +
                              "\nPlease Check infrastructure details first!", App.Btn_OK);
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        await DisplayAlert(App.AppName, "Cannont continue as we are unable to retrive infrastructure details" +
                              "\nPlease Check infrastructure details first!", App.Btn_OK);
                        await Navigation.PopAsync();
                    }
                    Loading_activity.IsVisible = false;
                });
                // This runs before the queued fetch completes, so it reflects the radio buttons'
                // initial state from the page markup.
                if (Rdo_Building_yes.IsChecked)
                {
                    Lbl_StructuralHazardIdentifiedDesc.IsVisible = true;
                    Entry_Building_hazardDesc.IsVisible = true;
                }
                else
                {
                    Lbl_StructuralHazardIdentifiedDesc.IsVisible = false;
                    Entry_Building_hazardDesc.IsVisible = false;
                }
                Btn_Update.Text = "Save";
            }



            // FillLable is not awaited, and it can also write Lbl_countofbuilding.Text and
            // Btn_Update.Text, so the final caption depends on which asynchronous path finishes
            // last.
            FillLable();

        }

        /// <summary>
        /// Language rows come from the local database when App.ListLanguageMaster already has
        /// entries, otherwise from the service. Common captions are always set, but page captions
        /// only when some row's trimmed, lower-cased form_id equals "building". Each lookup passes
        /// "Unknown" as its fallback.
        /// </summary>
        private async void FillLable()
        {
            var formName = "Building";
            var pageID = formName.ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", Lbl_PleaseWait.StyleId, "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", Lbl_app_nav.StyleId, "Unknown");
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_BuildingDetails.Text = await App.LableTextAsync(pageID, Lbl_BuildingDetails.StyleId, "Unknown");
                Lbl_countofbuilding.Text = await App.LableTextAsync(pageID, Lbl_countofbuilding.StyleId, "Unknown");
                Lbl_BuildingName.Text = await App.LableTextAsync(pageID, Lbl_BuildingName.StyleId, "Unknown");
                Entry_Building_name.Placeholder = await App.LableTextAsync(pageID, Entry_Building_name.StyleId, "Unknown");
                Lbl_TotalNumberOfFloors.Text = await App.LableTextAsync(pageID, Lbl_TotalNumberOfFloors.StyleId, "Unknown");
                Entry_Building_floors.Placeholder = await App.LableTextAsync(pageID, Entry_Building_floors.StyleId, "Unknown");
                Lbl_AnyStructuralHazardIdentified.Text = await App.LableTextAsync(pageID, Lbl_AnyStructuralHazardIdentified.StyleId, "Unknown");
                Rdo_Building_yes.Content = await App.LableTextAsync(pageID, Rdo_Building_yes.StyleId, "Unknown");
                Rdo_Building_No.Content = await App.LableTextAsync(pageID, Rdo_Building_No.StyleId, "Unknown");
                Lbl_StructuralHazardIdentifiedDesc.Text = await App.LableTextAsync(pageID, Lbl_StructuralHazardIdentifiedDesc.StyleId, "Unknown");
                Entry_Building_hazardDesc.Placeholder = await App.LableTextAsync(pageID, Entry_Building_hazardDesc.StyleId, "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, Btn_Cancel.StyleId, "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, Btn_Update.StyleId, "Unknown");
            }


        }



        /// <summary>
        /// The three unfocus handlers share one pattern: validate through App, then blank the field
        /// when validation fails, so a bad value cannot stay in the form until Save.
        /// </summary>
        async void Entry_Building_hazardDesc_Unfocused(object sender, FocusEventArgs e)
        {
            bool AlphaNumeric = await App.ValidateAlphaNumeric(Entry_Building_hazardDesc.Text, "Building hazard Desc");
            if (!AlphaNumeric)
            {
                Entry_Building_hazardDesc.Text = null;
            }
        }

        async void Entry_Building_floors_Unfocused(object sender, FocusEventArgs e)
        {
            bool numaric = await App.ValidateNumaric(Entry_Building_floors.Text, "Total number of floors");
            if (!numaric)
            {
                Entry_Building_floors.Text = null;
            }
        }

        async void Entry_Building_name_Unfocused(object sender, FocusEventArgs e)
        {
            bool AlphaNumeric = await App.ValidateAlphaNumeric(Entry_Building_name.Text, "Building Name");
            if (!AlphaNumeric)
            {
                Entry_Building_name.Text = null;
            }
        }

        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack with a new root page instead of popping, so this
            // page and any pages beneath it are discarded.
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure alerts and returns before the spinner
        /// is shown. A hazard description is required only when Yes is checked.
        /// </summary>
        async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Building_name.Text))
            {
                await DisplayAlert(App.AppName, "Please enter building name first!", App.Btn_OK);
                return;
            }
            if (string.IsNullOrEmpty(Entry_Building_floors.Text))
            {
                await DisplayAlert(App.AppName, "Please enter floor count first!", App.Btn_OK);
                Loading_activity.IsVisible = false;
                return;
            }
            if (Rdo_Building_yes.IsChecked && string.IsNullOrEmpty(Entry_Building_hazardDesc.Text))
            {
                await DisplayAlert(App.AppName, "Please enter hazard Desc first!", App.Btn_OK);
                return;
            }
            // The ?? "" guards cover fields that the unfocus handlers may have set to null, such
            // as a hidden, never-filled hazard description.
            if ((Entry_Building_name.Text ?? "").Contains("<") ||
                (Entry_Building_floors.Text ?? "").Contains("<") ||
                (Entry_Building_hazardDesc.Text ?? "").Contains("<"))
            {

                await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                Loading_activity.IsVisible = false;
                return;
            }
            Loading_activity.IsVisible = true;
            // The service takes a list, so the single record is wrapped in one. Udise code and
            // academic year come from stored preferences rather than the form.
            var infrastructureDetails = new List<Building>();
            infrastructureDetails.Add(new Building
            {
                udise_code = Preferences.Get("udise", ""),
                academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()),
                buildings_id = building_ID,
                buidling_desc = Entry_Building_name.Text,
                no_of_floors = Entry_Building_floors.Text,
                structural_hazard_identified_desc = Entry_Building_hazardDesc.Text,
                Any_structural_hazard_identified = Rdo_Building_yes.IsChecked ? "Yes" : "No"
            });
            var response = await HitService.InsertInstBuilding(infrastructureDetails);

            // On any other status the page stays open with its input intact, and only the spinner
            // is hidden.
            if (response == 200)
            {
                Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Mirrors the constructor's visibility rule, so the description label and entry are shown
        /// only while Yes is checked.
        /// </summary>
        private void Rdo_Building_yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Rdo_Building_yes.IsChecked)
            {
                Lbl_StructuralHazardIdentifiedDesc.IsVisible = true;
                Entry_Building_hazardDesc.IsVisible = true;
            }
            else
            {
                Lbl_StructuralHazardIdentifiedDesc.IsVisible = false;
                Entry_Building_hazardDesc.IsVisible = false;
            }
        }
    }
}
