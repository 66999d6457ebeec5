/*
 * Lists the app's buildings and, when one is tapped, refreshes the floor-related data kept in
 * static App lists. The constructor binds the list to App.ListBuilding and starts FillLable
 * without waiting for it, so the labels are filled in after the page is built. FillLable loads the
 * page's language rows, then sets the common labels and, if rows exist for this page, the page's
 * own labels. The tap handler reads the floor masters from local tables and downloads them only
 * when both tables are empty. It then requests building descriptions and floor details. On any
 * failed step it shows an alert, hides the spinner and stops.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuildingWiseFloorPage : ContentPage
    {
        public BuildingWiseFloorPage()
        {
            InitializeComponent();
            // The list shows the shared App.ListBuilding collection directly rather than a copy
            // made for this page.
            DetailedList.ItemsSource = App.ListBuilding;

            //Fill Lables
            FillLable();
        }

        async void FillLable()
        {
            #region Lables

            var pageID = "BuildingWiseFloor".ToLower();
            // When any language rows are already in memory, this page's rows come from the local
            // database; otherwise they are fetched from the service while the spinner is visible.
            if (App.ListLanguageMaster.Any())
            {
                var dbConn = new LanguageMasterDatabase();
                await dbConn.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService Service = new HitService();
                await Service.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // The page labels are only replaced when a row's trimmed, lower-cased form_id matches,
            // e.g. " BuildingWiseFloor " becomes "buildingwisefloor"; with no match they keep
            // their XAML text.
            if (App.ListLanguageMaster.FindIndex(f => f.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_ViewFloorDetails.Text = await App.LableTextAsync(pageID, "Lbl_ViewFloorDetails", "Unknown");
                Lbl_ViewFloorDetailsDesc.Text = await App.LableTextAsync(pageID, "Lbl_ViewFloorDetailsDesc", "Unknown");
            }

            #endregion
        }

        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var itemTap = e.Item as Building;

            Loading_activity.IsVisible = true;

            var buildingDescMasterDatabase = new BuildingDescMasterDatabase();
            var FloorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
            var FloorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();
            // Both floor master lists are re-read from their tables on every tap.
            App.ListFloorDisasterProneareaMaster = FloorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster").ToList();
            App.ListFloorHazardousitemMaster = FloorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster").ToList();
            // The download runs only when both lists are empty; if either table has rows, the else
            // branch skips straight to building descriptions.
            if (!App.ListFloorHazardousitemMaster.Any() & !App.ListFloorDisasterProneareaMaster.Any())
            {
                int Status = await HitService.GetFloorMasters();
                if (Status == 200)
                {
                    // After a 200 status the same tables are queried again to repopulate the App
                    // lists.
                    App.ListFloorDisasterProneareaMaster = FloorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster").ToList();
                    App.ListFloorHazardousitemMaster = FloorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster").ToList();
                }
                else
                {
                    await DisplayAlert(App.AppName, "We are failed to load masters for this request\nPlease try again!", App.Btn_OK); Loading_activity.IsVisible = false;
                    return;
                }

                //Get Building Desc
                Status = await HitService.Getbuilding_description_populate("N");
                if (Status == 200)
                {
                    App.ListBuildingDescMaster = buildingDescMasterDatabase.GetBuildingDescMaster("select * from buildingDescMaster").ToList();
                }
                else
                {
                    await DisplayAlert(App.AppName, "We are failed to get building description\nPlease try again!", App.Btn_OK); Loading_activity.IsVisible = false;
                    return;
                }

                Status = await HitService.Getinstfloordetails();
                if (Status != 200)
                {
                    // Status 300 opens FloorPage with two null arguments instead of alerting, then
                    // falls through to hide the spinner.
                    if (Status == 300)
                    {
                        await Navigation.PushAsync(new FloorPage(null, null));
                    }
                    else
                    {
                        await DisplayAlert(App.AppName, "We are failed to get floor details\nPlease try again!", App.Btn_OK); Loading_activity.IsVisible = false;
                        return;
                    }
                }
            }
            else
            {
                //Get Building Desc
                var Status = await HitService.Getbuilding_description_populate("N");
                if (Status == 200)
                {
                    App.ListBuildingDescMaster = buildingDescMasterDatabase.GetBuildingDescMaster("select * from buildingDescMaster").ToList();
                }
                else
                {
                    await DisplayAlert(App.AppName, "We are failed to get building description\nPlease try again!", App.Btn_OK); Loading_activity.IsVisible = false;
                    return;
                }

                Status = await HitService.Getinstfloordetails();
                if (Status != 200)
                {
                    if (Status == 300)
                    {
                        await Navigation.PushAsync(new FloorPage(null, null));
                    }
                    else
                    {
                        await DisplayAlert(App.AppName, "We are failed to get floor details\nPlease try again!", App.Btn_OK); Loading_activity.IsVisible = false;
                        return;
                    }
                }
            }
            // Reached after full success or after the 300 navigation; each failure path hides the
            // spinner itself before returning.
            Loading_activity.IsVisible = false;
        }
    }
}
