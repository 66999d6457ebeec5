/*
 * Handlers for the home page's tiles that open the disaster-management committee, infrastructure,
 * building, floor, equipment, severity and mitigation screens. Each handler shows Loading_activity
 * and reads local tables through a database helper class, mostly filtered by the academic year in
 * Preferences under "ay". When the device has internet it awaits a HitService download that
 * returns an int status. 200 leads to a view page for the freshly stored rows, 300 to an entry or
 * view page, and other codes fall back to local rows with a "showing offline" alert. Without
 * internet, local rows are shown with an alert, or only a no-internet message is given. Several
 * handlers keep their rows in static App lists rather than passing them to the page.
 */
namespace SchoolSafety
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Handles the committee-members tile. It loads the designation master and the member list
        /// from the local database first, so the offline branch and the non-200 branches have
        /// something to fall back on. Online, it makes sure the designation master exists,
        /// downloads members, and re-reads them before navigating.
        /// </summary>
        private async void View_DMCMembers_Btn(object sender, EventArgs e)
        {
            // The indicator is shown before any database or network work and is hidden at the end
            // of the method, after whichever branch ran.
            Loading_activity.IsVisible = true;
            //Getting Designation master from DB
            DMCMemberDesignationDatabase dMCMemberDesignationDatabase = new DMCMemberDesignationDatabase();
            DMCMembersDatabase dMCMembersDatabase = new DMCMembersDatabase();
            // The designation master is stored in App.ListDMCMemberDesignation before the
            // connectivity check, because the offline branch tests this list as well as the member
            // list.
            App.ListDMCMemberDesignation = dMCMemberDesignationDatabase.GetDMCMemberDesignation("Select * from DMCMemberDesignation").ToList();
            // Extra1 is the designation name looked up by member_desg_cd, and Extra2 joins std_cd
            // and telephone_no with a dash; for example, "022" and "1234567" give "022-1234567".
            // The year parameter defaults to the year of the date three months back, so a date in
            // February of year N gives N-1 and a date in May gives N.
            List<DMCMembers> ListDMC = dMCMembersDatabase.GetDMCMembers("Select *,(SELECT NM from DMCMemberDesignation where ID = DMCMembers.member_desg_cd)Extra1,(std_cd || '-'|| telephone_no)Extra2 from DMCMembers where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Get master data - DMCMemberDesignation
                App.ListDMCMemberDesignation = dMCMemberDesignationDatabase.GetDMCMemberDesignation("Select * from DMCMemberDesignation").ToList();
                // The service is asked to populate the designation table only when it holds no
                // rows; the list is then read again so App holds the downloaded entries.
                if (!App.ListDMCMemberDesignation.Any())
                {
                    await HitService.DmcMembers_populate();
                    App.ListDMCMemberDesignation = dMCMemberDesignationDatabase.GetDMCMemberDesignation("Select * from DMCMemberDesignation").ToList();
                }

                //Getting DMC member List from api
                int DMCMemberStatus = await HitService.GetDMCMembersDetails();
                // On 200 the download has written the members to the local table, so the list is
                // queried again before it is passed to ViewDMCMembersPage.
                if (DMCMemberStatus == 200)
                {
                    //Getting DMC member list from DB
                    ListDMC = dMCMembersDatabase.GetDMCMembers("Select *,(SELECT NM from DMCMemberDesignation where ID = DMCMembers.member_desg_cd)Extra1,(std_cd || '-'|| telephone_no)Extra2 from DMCMembers where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();

                    await Navigation.PushAsync(new ViewDMCMembersPage(ListDMC));
                }
                else if (DMCMemberStatus == 300)//Api Error
                {
                    // On 300 the handler opens DMCMembersPage with a null argument instead of the
                    // view page.
                    await Navigation.PushAsync(new DMCMembersPage(null));
                }
                else
                {
                    // For any other status the offline list is shown with a "server not
                    // responding" alert only if it has rows. If it has none, nothing is shown, and
                    // only the indicator is hidden.
                    if (ListDMC.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewDMCMembersPage(ListDMC));
                    }
                }
            }
            else //No Internet
            {
                //Getting DMC member List from DB
                ListDMC = dMCMembersDatabase.GetDMCMembers("Select *,(SELECT NM from DMCMemberDesignation where ID = DMCMembers.member_desg_cd)Extra1,(std_cd || '-'|| telephone_no)Extra2 from DMCMembers where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
                // Offline, the list is shown only when both members and designations exist
                // locally; otherwise the plain no-internet message is shown.
                if (ListDMC.Any() && App.ListDMCMemberDesignation.Any())
                {
                    if (App.ListDMCMemberDesignation.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewDMCMembersPage(ListDMC));
                    }
                    else
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                    }
                }
                else//No internet and no offline data
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            // The indicator is turned off on every path that reaches this line, including the
            // paths where no page was pushed.
            Loading_activity.IsVisible = false;
        }

        //Btn Infrastructure
        private async void View_Infrastructure_Btn(object sender, EventArgs e)
        {
            //Getting instInfrastructure data from DB
            InfrastructureDatabase infrastructureDatabase = new InfrastructureDatabase();
            // The local infrastructure rows for the academic year are read before the network
            // check. They are the fallback for both the offline branch and unknown status codes.
            App.ListInfrastructure = infrastructureDatabase.GetInfrastructure("select * from Infrastructure where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Getting response from hit service and dn load from Api
                int value = await HitService.Getinstinfrastructure();
                // On 200 App.ListInfrastructure is refreshed from the table the download wrote,
                // and ViewInfrastructurePage is pushed with no argument.
                if(value == 200) //Success response
                {
                    App.ListInfrastructure = infrastructureDatabase.GetInfrastructure("select * from Infrastructure where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();

                    await Navigation.PushAsync(new ViewInfrastructurePage());
                }
                else if(value == 300) //Failure response
                {
                    // On 300 the handler opens InfrastructurePage rather than the view page.
                    await Navigation.PushAsync(new InfrastructurePage());
                }
                else
                {
                    // Any other status code shows the locally cached rows with a "server not
                    // responding" alert, but only if there are any.
                    if (App.ListInfrastructure.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewInfrastructurePage());
                    }

                }
            }
            else //No Internet
            {
                // Offline, the rows read at the start decide between showing the cached page and
                // the no-internet message.
                if (App.ListInfrastructure.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewInfrastructurePage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        //Btn Buildings
        private async void View_Buildings_Btn(object sender, EventArgs e)
        {
            //Getting Building data from DB
            BuildingDatabase buildingDatabase = new BuildingDatabase();
            // The CASE turns Any_structural_hazard_identified into display text: 'Y' becomes
            // "Yes", while 'N', any other value or null (through ifnull) becomes "No". The result
            // is aliased with the same name as the raw column that is also selected.
            App.ListBuilding = buildingDatabase.GetBuilding("select udise_code,academic_yr,buidling_desc,no_of_floors,buildings_id,structural_hazard_identified_desc,Any_structural_hazard_identified,(case ifnull(Any_structural_hazard_identified,'N') when 'Y' then 'Yes' else 'No' END)Any_structural_hazard_identified from Building where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Getting response from hit service and dn load from Api
                int value = await HitService.Getinstbuilding();
                if (value == 200) //Success response
                {
                    // As in the infrastructure handler, App.ListBuilding is read again so the view
                    // page shows the rows just downloaded.
                    App.ListBuilding = buildingDatabase.GetBuilding("select udise_code,academic_yr,buidling_desc,no_of_floors,buildings_id,structural_hazard_identified_desc,Any_structural_hazard_identified,(case ifnull(Any_structural_hazard_identified,'N') when 'Y' then 'Yes' else 'No' END)Any_structural_hazard_identified from Building where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
                    await Navigation.PushAsync(new ViewBuildingPage());
                }
                else if (value == 300) //Failure response
                {
                    // On 300 the handler opens BuildingPage with a null argument.
                    await Navigation.PushAsync(new BuildingPage(null));
                }
                else
                {
                    // Other status codes fall back to the building rows read at the start, with a
                    // "server not responding" alert, only when rows exist.
                    if (App.ListBuilding.Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewBuildingPage());
                    }
                }
            }
            else //No Internet
            {
                // Offline, the locally stored buildings for the year decide between the cached
                // view and the no-internet message.
                if (App.ListBuilding.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewBuildingPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }
        /// <summary>
        /// Handles the floors tile. It loads three floor and building masters and the buildings for
        /// the year from the local database. Online, it downloads any of these that are empty
        /// before requesting floor details, so the floor pages have the lookup data they need.
        /// </summary>
        private async void View_Floors_Btn(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            //Getting Floordetails from db
            {
                BuildingDescMasterDatabase buildingDescMasterDatabase = new BuildingDescMasterDatabase();
                FloorDisasterProneareaMasterDatabase floorDisasterProneareaMasterDatabase = new FloorDisasterProneareaMasterDatabase();
                FloorHazardousitemMasterDatabase floorHazardousitemMasterDatabase = new FloorHazardousitemMasterDatabase();
                //Building Floor Details Api (master data)
                App.ListFloorDisasterProneareaMaster = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster").ToList();
                App.ListFloorHazardousitemMaster = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster").ToList();
                App.ListBuildingDescMaster = buildingDescMasterDatabase.GetBuildingDescMaster("select * from buildingDescMaster").ToList();

                BuildingDatabase buildingDatabase = new BuildingDatabase();
                // This building query selects every column plus the same Yes/No mapping of
                // Any_structural_hazard_identified used in the buildings handler.
                App.ListBuilding = buildingDatabase.GetBuilding("select *,(case ifnull(Any_structural_hazard_identified,'N') when 'Y' then 'Yes' else 'No' END)Any_structural_hazard_identified from Building where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {

                    // HitService.GetFloorMasters is awaited when either floor master list is
                    // empty, and each list is re-read from its own table afterwards.
                    if (!App.ListFloorDisasterProneareaMaster.Any())
                    {
                        await HitService.GetFloorMasters();
                        App.ListFloorDisasterProneareaMaster = floorDisasterProneareaMasterDatabase.GetFloorDisasterProneareaMaster("select * from FloorDisasterProneareaMaster").ToList();
                    }


                    if (!App.ListFloorHazardousitemMaster.Any())
                    {

                        await HitService.GetFloorMasters();
                        App.ListFloorHazardousitemMaster = floorHazardousitemMasterDatabase.GetFloorHazardousitemMaster("select * from FloorHazardousitemMaster").ToList();
                    }
                    if (!App.ListBuildingDescMaster.Any())
                    {
                        // The building-description master is downloaded, passing "N", only when
                        // its local table is empty.
                        await HitService.Getbuilding_description_populate("N");
                        App.ListBuildingDescMaster = buildingDescMasterDatabase.GetBuildingDescMaster("select * from buildingDescMaster").ToList();
                    }

                    // If no buildings exist for the year, they are downloaded first. The status
                    // code of that download is not checked, and the list is simply re-read.
                    if (!App.ListBuilding.Any())
                    {
                        //Download data from the API
                        await HitService.Getinstbuilding();
                        App.ListBuilding = buildingDatabase.GetBuilding("select *,(case ifnull(Any_structural_hazard_identified,'N') when 'Y' then 'Yes' else 'No' END)Any_structural_hazard_identified from Building where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList();
                    }
                        //Getting response from hit service and dn load from Api
                        int floordetails = await HitService.Getinstfloordetails();
                    // Both 200 and 300 open ViewFloorDetailsPage; only other codes take the
                    // offline path below.
                    if (floordetails == 200) //Success response
                    {
                        await Navigation.PushAsync(new ViewFloorDetailsPage());
                    }
                    else if (floordetails == 300) //Failure response
                    {
                        await Navigation.PushAsync(new ViewFloorDetailsPage());
                    }
                    else
                    {
                        // The Floor table is queried directly for the academic year here rather
                        // than through an App list. The cached page opens only if that query
                        // returns rows.
                        if (new FloorDatabase().GetFloor("Select * from Floor where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).Any())
                        {
                            await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                            await Navigation.PushAsync(new ViewFloorDetailsPage());
                        }
                    }
                }
                else //No Internet
                {
                    // Offline, floor rows for the year decide between the cached view with an
                    // alert and the no-internet message.
                    if (new FloorDatabase().GetFloor("Select * from Floor where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewFloorDetailsPage());
                    }
                    else
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                    }
                }
            }
            Loading_activity.IsVisible = false;
        }

        //Btn Equipments
        private async void View_Equipments_Btn(object sender, EventArgs e)
        {
            // dM_Equipments_Database is assigned to a member of the page, not a local variable, so
            // other code in HomePage can use the same instance.
            dM_Equipments_Database = new DM_Equipments_Database();
            DM_EquipmentsDetails_Database dM_EquipmentsDetails_Database = new DM_EquipmentsDetails_Database();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Check if database has data
                if (!dM_Equipments_Database.GetDM_Equipments("Select * from DM_Equipments").ToList().Any())
                {
                    Loading_activity.IsVisible = true;
                    await HitService.DMKITMaster_Popup();
                    // The indicator is hidden once the master download finishes, so it is off
                    // while the equipment details request below runs.
                    Loading_activity.IsVisible = false;
                }
                //Getting response from hit service and dn load from Api
                int EquipmentsDetailsStatus = await HitService.GetDMKITEquipments();
                // On 200 ViewEquipmentsPage is opened, and on 300 EquipmentsPage is opened with
                // three null arguments. Any other status code leads to no page and no alert.
                if (EquipmentsDetailsStatus == 200) //Success response
                {
                    await Navigation.PushAsync(new ViewEquipmentsPage());
                }
                else if (EquipmentsDetailsStatus == 300) //Failure response
                {
                    await Navigation.PushAsync(new EquipmentsPage(null, null, null));
                }
            }
            else //No Internet
            {
                // Offline, any row in DM_EquipmentsDetails, regardless of year, is enough to open
                // the cached equipment view.
                if (dM_EquipmentsDetails_Database.GetDM_EquipmentsDetails("Select * from DM_EquipmentsDetails").Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewEquipmentsPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        //Btn severity
        private async void View_Severity_Btn(object sender, EventArgs e)
        {
            // The severity rows are read without an academic-year filter, both in the fallback
            // after an unknown status and in the offline branch.
            DisasterSeverityDatabase disasterSeverityDatabase = new DisasterSeverityDatabase();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Getting response from hit service and dn load from Api
                int value = await HitService.Getdisaster_Severity_School();
                // On 200 the view page opens, and on 300 DisasterSeverityPage opens with a null
                // argument.
                if (value == 200) //Success response
                {
                    await Navigation.PushAsync(new ViewDisasterSeverityPage());
                }
                else if (value == 300) //Failure response
                {
                    await Navigation.PushAsync(new DisasterSeverityPage(null));

                }
                else
                {
                    // Any other code shows cached severity rows with a "server not responding"
                    // alert only if the table is not empty.
                    if (disasterSeverityDatabase.GetDisasterSeverity("select * from disasterSeverity").ToList().Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new ViewDisasterSeverityPage());
                    }
                }
            }
            else //No Internet
            {
                // Offline, the whole disasterSeverity table is checked for rows to choose between
                // the cached view and the no-internet message.
                if (disasterSeverityDatabase.GetDisasterSeverity("select * from disasterSeverity").ToList().Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewDisasterSeverityPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        //Btn Structural mitigation
        private async void View_Structural_Btn(object sender, EventArgs e)
        {
            // Every path that navigates in this handler opens the same StructuralMitigationPage.
            // The branches differ only in which alert comes first and whether local rows are
            // required.
            StructuredMitigationDatabase structuredMitigationDatabase = new StructuredMitigationDatabase();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //Getting response from hit service and dn load from Api
                int value = await HitService.Getstructuredmitigation();
                // Both 200 and 300 push the page directly, without checking local rows.
                if (value == 200) //Success response
                {
                    await Navigation.PushAsync(new StructuralMitigationPage());
                }
                else if (value == 300) //Failure response
                {
                    await Navigation.PushAsync(new StructuralMitigationPage());
                }
                else
                {
                    // Other codes require structural mitigation rows for the academic year before
                    // showing them with the "server not responding" alert.
                    if (structuredMitigationDatabase.GetStructuredMitigation("select * from StructuredMitigation where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList().Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new StructuralMitigationPage());
                    }
                }
            }
            else //No Internet
            {
                // Offline, rows for the academic year decide between the page with an alert and
                // the no-internet message.
                if (structuredMitigationDatabase.GetStructuredMitigation("select * from StructuredMitigation where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList().Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new StructuralMitigationPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        //Btn MitigationMeasures
        private async void View_Non_Structural_Btn(object sender, EventArgs e)
        {
            // Handles the non-structural mitigation tile. Online, it awaits the floor masters and
            // floor details downloads before the non-structural download, ignoring their status
            // codes, so the floor data exists locally when NonStructuralMitigationPage opens.
            Loading_activity.IsVisible = true;
            Non_StructuredMitigationDatabase non_StructuredMitigationDatabase = new Non_StructuredMitigationDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //References of master data for table total
                await HitService.GetFloorMasters();
                await HitService.GetFloorMasters();
                await HitService.Getinstfloordetails();
                //Getting response from hit service and dn load from Api
                int value = await HitService.Getnon_structuredmitigation();
                // 200 and 300 both open NonStructuralMitigationPage with two null arguments; only
                // other codes look at local rows first.
                if (value == 200) //Success response
                {
                    await Navigation.PushAsync(new NonStructuralMitigationPage(null, null));
                }
                else if (value == 300) //Failure response
                {
                    await Navigation.PushAsync(new NonStructuralMitigationPage(null, null));
                }
                else
                {
                    // Other status codes show the page with a "server not responding" alert only
                    // when non-structural rows exist for the academic year.
                    if (non_StructuredMitigationDatabase.GetNon_StructuredMitigation("select * from Non_StructuredMitigation where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList().Any())
                    {
                        await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                        await Navigation.PushAsync(new NonStructuralMitigationPage(null, null));
                    }
                }
            }
            else //No Internet
            {
                // Offline, non-structural rows for the year decide between opening the page with
                // an alert and the no-internet message.
                if (non_StructuredMitigationDatabase.GetNon_StructuredMitigation("select * from Non_StructuredMitigation where academic_yr = ?", new string[] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) }).ToList().Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new NonStructuralMitigationPage(null, null));
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            // The indicator is hidden once the branch has completed.
            Loading_activity.IsVisible = false;

            Loading_activity.IsVisible = false;

        }
    }
}
