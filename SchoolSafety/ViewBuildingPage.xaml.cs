/*
 * Lists the buildings held in App.ListBuilding and lets the user open one or add another. The
 * constructor binds the list and then, inside a main-thread async lambda, asks HitService for
 * institution infrastructure. When that call returns 200, it reads the academic year's
 * infrastructure rows from the local database and shows the add button only if the declared
 * building total exceeds the listed buildings. FillLable fills the label text from language data,
 * which is loaded first. Tapping an item or the add button pushes BuildingPage.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety {
    public partial class ViewBuildingPage : ContentPage {

        InfrastructureDatabase infrastructureDatabase;
        public ViewBuildingPage()
        {
            InitializeComponent();
            // Kept hidden until the infrastructure check below decides whether more buildings may
            // be added.
            Btn_AddNew.IsVisible = false;

            DetailedList.ItemsSource = App.ListBuilding;
            infrastructureDatabase = new InfrastructureDatabase();
            Device.BeginInvokeOnMainThread(async () => {
                Loading_activity.IsVisible = true;
                if (await HitService.Getinstinfrastructure() == 200)
                {
                    // The year comes from the "ay" preference, falling back to the calendar year
                    // of the date three months ago; for example, a run in February falls back to
                    // the previous year.
                    App.ListInfrastructure = infrastructureDatabase.GetInfrastructure("select * from Infrastructure where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();

                    if (App.ListInfrastructure.Any())
                    {
                        // Only the first record's declared building total is used; an empty or
                        // non-numeric No_of_buildings keeps the add button hidden.
                        if (int.TryParse(App.ListInfrastructure.ElementAt(0).No_of_buildings, out int noOfBuildings) && noOfBuildings > App.ListBuilding.Count())
                        {
                            Btn_AddNew.IsVisible = true;
                        }
                        else
                        {
                            Btn_AddNew.IsVisible = false;
                        }
                    }
                }
                // Reached whatever status the service returned, so the spinner clears even when
                // the button check is skipped.
                Loading_activity.IsVisible = false;
            });
            FillLable();
        }
        async void FillLable() {
            // Lowercased to match the trimmed, lowercased form_id compared below.
            var pageID = ("ViewBuilding").ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                var hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page-specific labels are set only when the language data holds entries for this form
            // id; otherwise they keep their existing text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_BuildingDetails.Text = await App.LableTextAsync(pageID, "Lbl_BuildingDetails", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }
        void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Building building = e.Item as Building;
            Navigation.PushAsync(new BuildingPage(building.buildings_id));
        }

        void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            // Passes no building id, unlike the tap handler, which passes the tapped building's
            // id.
            Navigation.PushAsync(new BuildingPage(null));
        }
    }
}
