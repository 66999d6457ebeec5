/*
 * Shows the floors stored for a chosen building and lets the user open one or add another. The
 * constructor loads this academic year's buildings from the local database, asks the web service
 * for them when none are stored, and binds them to the picker. Picking a building queries its
 * floors and shows the add button only while fewer floors exist than the building declares. Labels
 * are filled separately from the language master, which is fetched from the service when the
 * in-memory list is empty.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class ViewFloorDetailsPage : ContentPage
    {
        BuildingDatabase buildingDatabase;
        FloorDatabase floorDatabase;
        public ViewFloorDetailsPage()
        {
            InitializeComponent();
            // Builing db load 
            buildingDatabase = new BuildingDatabase();
            floorDatabase = new FloorDatabase();
            // The academic year defaults to the calendar year of three months ago, so from January
            // to March it is the previous year.
            App.ListBuilding = buildingDatabase.GetBuilding("select * from Building where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))
                .ToList();
            // The UI work runs on the main thread because it sets picker items and awaits alerts,
            // which the constructor cannot await itself.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (App.ListBuilding.Any())
                {
                    Picker_Building.ItemsSource = App.ListBuilding;
                }
                else
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Only a 200 status leads to the local table being read again; any other
                        // status leaves the picker empty without an alert.
                        if (await HitService.Getinstbuilding() == 200)
                        {
                            App.ListBuilding = buildingDatabase.GetBuilding("select * from Building where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))
                          .ToList();
                            if (App.ListBuilding.Any())
                            {
                                Picker_Building.ItemsSource = App.ListBuilding;
                            }
                            else
                            {
                                await DisplayAlert(App.AppName, "No Record availble for this request. You need to insert building details first!", App.Btn_OK);
                            }
                        }
                    }
                    else
                    {

                        await DisplayAlert(App.AppName, "It seems that you are  offline. Please check your internet connection.", App.Btn_OK);
                    }
                }
                Picker_Building.ItemDisplayBinding = new Binding("buidling_desc");
                // Selecting the first building raises Picker_Building_SelectedIndexChanged, which
                // loads that building's floors.
                Picker_Building.SelectedIndex = 0;
            });
            //Fill Lable
            FillLable();
        }
        /// <summary>
        /// This is async void, so the constructor starts it without waiting and it runs alongside
        /// the picker setup.
        /// </summary>
        private async void FillLable()
        {
            #region Label balnk or not

            string pageID = "ViewFloorDetails".ToLower();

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

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page-specific labels are set only when the language master holds at least one entry
            // for this page; otherwise they keep their existing text.
            if ((App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID)) != -1)
            {
                Lbl_BuildingNameTitle.Text = await App.LableTextAsync(pageID, "Lbl_BuildingNameTitle", "Unknown");
                Lbl_Picker_Building.Text = await App.LableTextAsync(pageID, "Lbl_Picker_Building", "Unknown");
                Picker_Building.Title = await App.LableTextAsync(pageID, "Picker_Building", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
            #endregion
        }

        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var FloorDetails = e.Item as Floor;
            // Passing both the building and floor ids opens an existing floor, while
            // Btn_AddNew_Clicked passes only the building id.
            Navigation.PushAsync(new FloorPage(FloorDetails.buiding_id, FloorDetails.floor_id));
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            // This returns when nothing is selected (-1) or the index falls outside
            // App.ListBuilding.
            if (Picker_Building.SelectedIndex < 0 || Picker_Building.SelectedIndex >= App.ListBuilding.Count)
                return;
            Navigation.PushAsync(new FloorPage(App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).buildings_id));
        }

        private void Picker_Building_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_Building.SelectedIndex != -1)
            {
                try
                {                    
                    // Any failure in the lookup falls back to the generic title.
                    Lbl_BuildingNameTitle.Text = "Floor details of " + App.ListBuilding.FindAll(x => x.buildings_id == App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).buildings_id).ElementAt(0).buidling_desc;
                }
                catch
                {
                    Lbl_BuildingNameTitle.Text = "Floor details";
                }
                var response = floorDatabase.GetFloor("Select * from Floor where buiding_id = ?  order by floor_id", App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).buildings_id.ToString());
                DetailedList.ItemsSource = response;
                // no_of_floors is stored as text. If it is "3" and two floors exist, the button
                // shows. With three floors it hides.
                if (response.Count() < int.Parse(App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).no_of_floors))
                {
                    Btn_AddNew.IsVisible = true;
                }
                else
                {
                    Btn_AddNew.IsVisible = false;
                }
            }
        }
    }
}
