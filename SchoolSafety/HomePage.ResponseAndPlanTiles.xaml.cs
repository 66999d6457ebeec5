/*
 * Click and tap handlers for the home page's response and plan tiles. Most of them show the
 * loading indicator, ask HitService for a status code, and branch on it: 200 opens a read-only
 * view page, 300 opens an entry page, and any other code falls back to rows already held in the
 * local database. Without internet, local rows decide between a view page with an offline notice
 * and a plain no-internet message. The lists read from the local database are stored in static App
 * fields, where the view pages that are pushed next can reach them.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SchoolSafety
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Opens the mitigation team screen. Local rows are read only when the server returns
        /// something other than 200 or 300, or when there is no internet. In both cases the view
        /// page opens only if rows exist for the selected academic year.
        /// </summary>
        private async void View_MitigationTeam_Btn(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            MitigationTeamDatabase mitigationTeamDatabase = new MitigationTeamDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // 200 means the server has data to show, and 300 sends the user to the empty entry
                // form. The form gets null, so it is not editing an existing record.
                int Status = await HitService.GetDisastermitigationteams();
                if (Status == 200)
                {
                    await Navigation.PushAsync(new ViewMitigationTeamsPage());
                }
                else if (Status == 300)
                {
                    await Navigation.PushAsync(new MitigationTeamsPage(null));
                }
                else
                {
                    // The academic year comes from the "ay" preference. Its default is the
                    // calendar year of the date three months back, so in month 2 the default is
                    // the previous year, and from month 4 on it is the current year. If this
                    // branch finds no rows, no page opens and no alert is shown.
                    App.ListMitigationTeam = mitigationTeamDatabase.GetMitigationTeam("select * from MitigationTeam where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    if (App.ListMitigationTeam.Any())
                    {
                        // The alert is awaited before navigating, so the user dismisses the
                        // offline notice before the cached list appears.
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewMitigationTeamsPage());
                    }

                }
            }
            else
            {
                App.ListMitigationTeam = mitigationTeamDatabase.GetMitigationTeam("select * from MitigationTeam where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                if (App.ListMitigationTeam.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewMitigationTeamsPage());
                }
                else
                {
                    // Offline with nothing cached, the user stays on the home page with only this
                    // message.
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;

        }
        /// <summary>
        /// Same flow as the mitigation team handler, but for relief shelters. The shelter query has
        /// no academic-year filter, so every stored row counts.
        /// </summary>
        private async void View_Responce_Btn(object sender, EventArgs e)
        {
            //Show Activity Indicator
            Loading_activity.IsVisible = true;
            //Check For Items
            ReliefSheltersDatabase reliefSheltersDatabase = new ReliefSheltersDatabase();
            // The list is loaded before the connectivity check, so it holds local data even if
            // none of the later reads run.
            App.ListReliefShelters = reliefSheltersDatabase.GetReliefShelters("select * from ReliefShelters").ToList<ReliefShelters>();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int Status = await HitService.GetReliefShelter();
                if (Status == 200)
                {

                    // The table is read again after the service call returns, so the view page
                    // receives rows read after that call rather than the snapshot taken at the
                    // start.
                    App.ListReliefShelters = reliefSheltersDatabase.GetReliefShelters("select * from ReliefShelters").ToList<ReliefShelters>();

                    await Navigation.PushAsync(new ViewReliefSheltersPage());
                }
                else if (Status == 300)
                {
                    // A 300 status opens the shelter entry page with null, which is its form for a
                    // new entry.
                    await Navigation.PushAsync(new ReliefSheltersPage(null));
                }
                else
                {
                    App.ListReliefShelters = reliefSheltersDatabase.GetReliefShelters("select * from ReliefShelters").ToList<ReliefShelters>();
                    if (App.ListReliefShelters.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewReliefSheltersPage());
                    }
                }
            }
            else
            {
                App.ListReliefShelters= reliefSheltersDatabase.GetReliefShelters("select * from ReliefShelters").ToList<ReliefShelters>();
                if (App.ListReliefShelters.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewReliefSheltersPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }


            }
            //End Activity Indicator
            Loading_activity.IsVisible = false;
        }
        /// <summary>
        /// Opens the training screen. It assigns the page-level trainingDatabase field rather than
        /// a local variable, so that instance stays on the page after the handler ends.
        /// </summary>
        private async void View_Training_Btn(object sender, EventArgs e)
        {
            //Initialize Database
            trainingDatabase = new TrainingDatabase();
            //Show Activity Indicator
            Loading_activity.IsVisible = true;
            //Check For Items
            App.ListTraining = trainingDatabase.GetTraining("select *,(from_training_date || ' To ' || to_training_date)Extra1 from Training where academic_year = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int Status = await HitService.GetAdvocacyTrainingDetails();
                if (Status == 200)
                {
                    // Read again after a successful fetch so the list reflects the table as it is
                    // after the service call.
                    App.ListTraining = trainingDatabase.GetTraining("select *,(from_training_date || ' To ' || to_training_date)Extra1 from Training where academic_year = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    await Navigation.PushAsync(new ViewTrainingDetailsPage());
                }
                else if (Status == 300)
                {
                    await Navigation.PushAsync(new TrainingPagePage(null));
                }
                else
                {
                    App.ListTraining = trainingDatabase.GetTraining("select *,(from_training_date || ' To ' || to_training_date)Extra1 from Training where academic_year = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    if (App.ListTraining.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewTrainingDetailsPage());
                    }
                }
            }
            else
            {
                //No Internet
                if (App.ListTraining.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewTrainingDetailsPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            //End Activity Indicator
            Loading_activity.IsVisible = false;
        }
        /// <summary>
        /// Shows the evacuation plan. The service returns a string array: element 0 is the status
        /// text, and on "200" element 1 is passed to the image page together with a localized
        /// title.
        /// </summary>
        private async void View_Plan_Btn(object sender, EventArgs e)
        {
            try
            {
                Loading_activity.IsVisible = true;

                // If the array is null or shorter than the indexes used, the exception is caught
                // below and its message is shown in an alert.
                string[] RestResponse = await HitService.GetEvacuationPlan();
                if (RestResponse[0] == "200")
                {
                    await Navigation.PushAsync(new View_Image_Page(RestResponse[1], await App.LableTextAsync("Home", "lbl_view_evaculation_plan", "Unknown")));
                    Loading_activity.IsVisible = false;
                }
                else if (RestResponse[0] == "300")
                {
                    // "300" opens the plan upload page instead. Any other status just hides the
                    // indicator, with no message.
                    await Navigation.PushAsync(new EvaculationPlanPage());
                    Loading_activity.IsVisible = false;
                }
                else
                {
                    Loading_activity.IsVisible = false;
                }

                Loading_activity.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Exception", ex.Message, App.Btn_OK);
                Loading_activity.IsVisible = false;
            }
        }
        /// <summary>
        /// Goes straight to the evacuation plan page without asking the server, so the user can
        /// replace the plan whatever its current state.
        /// </summary>
        private async void Update_Plan_Btn(object sender, EventArgs e)
        {
            //Show Activity Indicator
            Loading_activity.IsVisible = true;
            //Navigate to evaculation plan page
            await Navigation.PushAsync(new EvaculationPlanPage());
            //End Activity Indicator
            Loading_activity.IsVisible = false;
        }
        /// <summary>
        /// Calls the two checklist service methods in sequence, populate first and then get, and
        /// opens the checklist page without inspecting either result. Any exception from those
        /// calls stops the navigation and is reported in an alert.
        /// </summary>
        private async void View_Emergency_Btn(object sender, EventArgs e)
        {
            try
            {
                Loading_activity.IsVisible = true;
                CheckListDatabase dbCheck = new CheckListDatabase();
                await HitService.EmergencyMgtChecklist_Populate();
                await HitService.GetEmergencyMgt_Checklist();
               
                    await Navigation.PushAsync(new EmergencyChecklistPage());
                
                //End Activity Indicator
                Loading_activity.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Exception", ex.Message, App.Btn_OK);
                Loading_activity.IsVisible = false;
            }
        }
        /// <summary>
        /// Works like the other tiles with two differences. If the server fails and nothing is
        /// stored locally, it opens the IEC entry page with "N" instead of staying put. It also
        /// queries the local table directly instead of filling a static App list.
        /// </summary>
        private async void IEC_Btn(object sender, EventArgs e)
        {
            IECMasterDatabase iECMasterDatabase = new IECMasterDatabase();
            //Show Activity Indicator
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int Status = await HitService.GetIECMaster();
                if (Status == 200)
                {
                    await Navigation.PushAsync(new ViewIECMasterPage());
                }
                else if (Status == 300)
                {
                    // The "N" argument is passed as-is on both paths that open the entry page.
                    await Navigation.PushAsync(new IECMasterPage("N"));
                }
                else
                {
                    //Check for local db

                    if (iECMasterDatabase.GetIECMaster("select * from IECMaster where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList().Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewIECMasterPage());
                    }
                    else
                    {
                        await Navigation.PushAsync(new IECMasterPage("N"));
                    }
                }
            }
            else
            {
                //No Internet
                if (iECMasterDatabase.GetIECMaster("select * from IECMaster where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList().Count>0)
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewIECMasterPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            //End Activity Indicator
            Loading_activity.IsVisible = false;

        }
        /// <summary>
        /// Asks the server whether the disaster plan can be produced, then downloads it as a PDF.
        /// </summary>
        private async void GeneratePlan_Tapped(object sender, EventArgs e)
        {
            //Show Activity Indicator
            Loading_activity.IsVisible = true;

            //Check Eliginilibilty
            string[] MyEligibility = await HitService.checkDMPlanforApproval();
            // A null reply or an array of any length other than three ends silently, with only the
            // indicator hidden.
            if (MyEligibility!=null)
            {

                if (MyEligibility.Length == 3)
                {
                    // The array's third element is the first download argument, the localized
                    // title comes second, and elements 0 and 1 follow in that order.
                    await App.DownloadPDF(MyEligibility[2],await App.LableTextAsync("Home", "Lbl_Disaster_Plan", "Unknown"),MyEligibility[0],MyEligibility[1]);
                    Loading_activity.IsVisible = false;
                }
                Loading_activity.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }
    }
}
