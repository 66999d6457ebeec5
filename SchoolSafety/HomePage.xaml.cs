/*
 * Home screen of the school safety app. The constructor starts filling the localized label text
 * without waiting for it, then shows the school name, the academic year and a progress percentage.
 * Most button handlers follow one pattern. They read the current academic year's rows from a local
 * table into a shared App list. When online, they ask HitService to refresh from the server and,
 * based on the returned status and whether local rows exist, open a view page, an entry page or an
 * alert. The academic year comes from the "ay" preference, and Loading_activity is shown while a
 * handler awaits.
 */
using SchoolSafety.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace SchoolSafety
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Local table handles. A handler that uses one assigns a fresh instance just before
        /// querying, so no query result is kept in these fields between taps.
        /// </summary>
        InstitutePrincipleDatabase institutePrincipleDatabase;
        StudentDetailsDatabase studentDetailsDatabase;
        StaffDetailsDatabase staffDetailsDatabase;
        AwarenessActivitiesDatabase awarenessActivitiesDatabase;
        MockDrillDatabase mockDrillDatabase;
        SocialServicesDatabase SocialServicesDatabase;
        DM_Equipments_Database dM_Equipments_Database;
        TrainingDatabase trainingDatabase;

        /// <summary>
        /// FillLable is async void and is not awaited, so the header below is set while label
        /// loading is still pending. Label text and header values can therefore appear in either
        /// order.
        /// </summary>
        public HomePage()
        {
            InitializeComponent();
            // Runs synchronously only up to its first await that does not complete at once. The
            // remaining label assignments continue later on the UI thread.
            FillLable();

            // Header: the school, its academic year (as its session when known) and the share of
            // its forms filled, as the server last counted it (the stored count when offline).
            Lbl_School_Title.Text = App.ListInstituteDetails.FirstOrDefault()?.institution_name;
            // The default year is the year of the date three months back. For a date in February
            // this lands in the previous November, giving the previous year. From April on, it
            // gives the current year.
            string ay = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString());
            // A missing AcademicYear row makes the "?." yield null, and "??" then falls back to
            // the raw year string, such as "2023".
            Lbl_Academicyear.Text = new AcademicYearDatabase().GetAcademicYear("select * from AcademicYear where Academicyear = ?", ay).FirstOrDefault()?.Academicyearsession ?? ay;
            // Posting to the main thread lets the async work run after the constructor has
            // returned, while still being allowed to touch the label.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Offline, the refresh is skipped and the label shows whatever count is already
                // stored in Progress_Value.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    await HitService.Progress_bar_percentage();
                // Only the first row is used, with "%" appended, so a stored Msg of "40" shows
                // "40%". An empty table leaves the text null and the label blank.
                Lbl_percentage.Text = new Progress_Value_Database().GetProgress_Value("select * from Progress_Value", new string[0]).Select(x => x.Msg + "%").FirstOrDefault();
            });
        }

        /// <summary>
        /// Loads the language master list, fetching it from the server for this page only when the
        /// local copy is empty. It then sets every home label from the entries for form "home". The
        /// form_id match trims and lowercases the stored id, so " Home " also counts. If no entry
        /// matches, the home labels keep their XAML text, but the shared please-wait text is still
        /// set.
        /// </summary>
        private async void FillLable()
        {

            HitService hitService = new HitService();
            string pageID = "home";


            LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
            // The emptiness check below reads App.ListLanguageMaster right after this local load,
            // so the server fetch runs only when this load leaves the list empty.
            await languageMasterDatabase.FillLanguageMasterAsync("");
            if (!App.ListLanguageMaster.Any())
            {
                // The spinner is visible only while the server fetch runs. It is not shown for the
                // local load above.
                Loading_activity.IsVisible = true;
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            // Comes from the "common" form rather than "home", so it is set even when the home
            // check below fails.
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");


            //homepage

            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                //Main Buttons

                Lbl_Progress_Completed.Text = await App.LableTextAsync(pageID, "Lbl_Progress_Completed", "Unknown");
                // Every label below uses the same form id, pageID, so all of them depend on the
                // single form_id check above having found a "home" entry.
                Lbl_Disaster_Plan.Text = await App.LableTextAsync(pageID, "Lbl_Disaster_Plan", "Unknown");

                //School Profile

                Lbl_SchoolProfile.Text = await App.LableTextAsync(pageID, "Lbl_SchoolProfile", "Unknown");
                Lbl_View_Profile_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Profile_Btn", "Unknown");
                Lbl_View_Profile.Text = await App.LableTextAsync(pageID, "Lbl_View_Profile", "Unknown");
                Lbl_View_Principle_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Principle_Btn", "Unknown");
                Lbl_Principal_Details.Text = await App.LableTextAsync(pageID, "Lbl_Principal_Details", "Unknown");
                Lbl_View_StaffDetails_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_StaffDetails_Btn", "Unknown");
                Lbl_Staff_Details.Text = await App.LableTextAsync(pageID, "Lbl_Staff_Details", "Unknown");
                Lbl_View_StudentDetails_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_StudentDetails_Btn", "Unknown");
                Lbl_Student_Details.Text = await App.LableTextAsync(pageID, "Lbl_Student_Details", "Unknown");
                Lbl_View_SocialServices_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_SocialServices_Btn", "Unknown");
                Lbl_Nearest_Information.Text = await App.LableTextAsync(pageID, "Lbl_Nearest_Information", "Unknown");

                //Infrastructure

                Lbl_Hazard_Risk.Text = await App.LableTextAsync(pageID, "Lbl_Hazard_Risk", "Unknown");
                Lbl_View_Infrastructure_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Infrastructure_Btn", "Unknown");
                Lbl_Infrastructure.Text = await App.LableTextAsync(pageID, "Lbl_Infrastructure", "Unknown");
                Lbl_View_Buildings_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Buildings_Btn", "Unknown");
                Lbl_Building.Text = await App.LableTextAsync(pageID, "Lbl_Building", "Unknown");
                Lbl_View_Floors_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Floors_Btn", "Unknown");
                Lbl_Floors.Text = await App.LableTextAsync(pageID, "Lbl_Floors", "Unknown");
                Lbl_View_Equipments_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Equipments_Btn", "Unknown");
                Lbl_Equipments.Text = await App.LableTextAsync(pageID, "Lbl_Equipments", "Unknown");
                Lbl_View_Severity_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Severity_Btn", "Unknown");
                Lbl_Disaster_Severity.Text = await App.LableTextAsync(pageID, "Lbl_Disaster_Severity", "Unknown");
                Lbl_View_Structural_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Structural_Btn", "Unknown");
                Lbl_S_Mitigation.Text = await App.LableTextAsync(pageID, "Lbl_S_Mitigation", "Unknown");
                Lbl_View_Non_Structural_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Non_Structural_Btn", "Unknown");
                Lbl_NS_Mitigation.Text = await App.LableTextAsync(pageID, "Lbl_NS_Mitigation", "Unknown");

                //Disaster Preparedness

                Lbl_Disaster_Preparedness.Text = await App.LableTextAsync(pageID, "Lbl_Disaster_Preparedness", "Unknown");
                Lbl_View_Training_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Training_Btn", "Unknown");
                Lbl_Trainings.Text = await App.LableTextAsync(pageID, "Lbl_Trainings", "Unknown");
                Lbl_View_AwarenessPrograms_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_AwarenessPrograms_Btn", "Unknown");
                Lbl_Awareness_Activity.Text = await App.LableTextAsync(pageID, "Lbl_Awareness_Activity", "Unknown");
                Lbl_View_MockDrills_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_MockDrills_Btn", "Unknown");
                Lbl_Drills.Text = await App.LableTextAsync(pageID, "Lbl_Drills", "Unknown");
                Lbl_View_DMCMembers_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_DMCMembers_Btn", "Unknown");
                Lbl_DMC_Members.Text = await App.LableTextAsync(pageID, "Lbl_DMC_Members", "Unknown");

                //Mitigation Measures And Responses

                Lbl_Mitigation_Measures_And_Responses.Text = await App.LableTextAsync(pageID, "Lbl_Mitigation_Measures_And_Responses", "Unknown");
                Lbl_View_MitigationTeam_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_MitigationTeam_Btn", "Unknown");
                Lbl_Mitigation_Team.Text = await App.LableTextAsync(pageID, "Lbl_Mitigation_Team", "Unknown");
                Lbl_View_Responce_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Responce_Btn", "Unknown");
                Lbl_Relief_Shelters.Text = await App.LableTextAsync(pageID, "Lbl_Relief_Shelters", "Unknown");
                Lbl_Evaculation_Plan.Text = await App.LableTextAsync(pageID, "Lbl_Evaculation_Plan", "Unknown");

                //IEC Master

                Lbl_IEC_Btn.Text = await App.LableTextAsync(pageID, "Lbl_IEC_Btn", "Unknown");
                Lbl_IECMaster.Text = await App.LableTextAsync(pageID, "Lbl_IECMaster", "Unknown");
                Lbl_View_Emergency_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Emergency_Btn", "Unknown");
                Lbl_Emergency_Checklist.Text = await App.LableTextAsync(pageID, "Lbl_Emergency_Checklist", "Unknown");

                //View /Print Plan

                Lbl_View_Plan_Btn.Text = await App.LableTextAsync(pageID, "Lbl_View_Plan_Btn", "Unknown");
                Lbl_ViewPlan.Text = await App.LableTextAsync(pageID, "Lbl_ViewPlan", "Unknown");
                Lbl_Update_Plan_Btn.Text = await App.LableTextAsync(pageID, "Lbl_Update_Plan_Btn", "Unknown");
                Lbl_Update_Plan.Text = await App.LableTextAsync(pageID, "Lbl_Update_Plan", "Unknown");
            }
        }

        /// <summary>
        /// Not awaited: the page push starts and the handler returns at once.
        /// </summary>
        private void View_Profile_Btn(object sender, EventArgs e)
        {
            // The query swaps stored codes for display names through lookup subselects for
            // institution type, block, district and funding body. A block code with no BlockMaster
            // match becomes an empty string instead of null. The raw district code is also kept,
            // aliased as Extra10, beside the district name.
            Navigation.PushAsync(new ViewProfilePage("select institution_name,institution_address,institution_pin_code,institution_funded_by,email_id,officeid_genpmis,IsSync,passwrdupdated, (Select InstitutionType.institution_type_desc from InstitutionType where InstitutionType.institution_type_id = institution_type)institution_type,(case when (Select block_name from BlockMaster where BlockMaster.block_cd = blk_cd) ISNULL then '' else (Select block_name from BlockMaster where BlockMaster.block_cd = blk_cd) END)blk_cd,(Select dist_name from DistrictMaster where DistrictMaster.dist_code = dist_cd)dist_cd,dist_cd Extra10,(Select InstitutionFundedBy.institution_funded_by_desc from InstitutionFundedBy where InstitutionFundedBy.institution_funded_by = InstituteDetails.institution_funded_by)institution_funded_by from InstituteDetails"));
        }

        /// <summary>
        /// Uses local data only, with no network check. An existing principal row for the year
        /// opens the view page, and no row opens the entry form.
        /// </summary>
        private void View_Principle_Btn(object sender, EventArgs e)
        {
            institutePrincipleDatabase = new InstitutePrincipleDatabase();
            // Refreshes the shared list before the check, so a row saved earlier in this session
            // is seen.
            App.ListInstitutePrinciple = institutePrincipleDatabase.GetInstitutePrinciple("select * from InstitutePrinciple  where academic_year = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            if (App.ListInstitutePrinciple.Any())
            {
                // The query maps the sex code 'M', 'F' or 'T' to a word, and any other value,
                // including null, to 'Unknown'. Its academic_year placeholder is left for the page
                // to bind.
                Navigation.PushAsync(new ViewPrincipalPage("select udise_code,academic_year,principal_name,principal_email,mobile_no,std_code,telephone_no,IsSync,(case sex when 'M' then 'Male' when 'F' then 'Female' when 'T' then 'Transgender' else 'Unknown' end)sex from InstitutePrinciple where academic_year = ?"));
            }
            else
            {
                // No principal row exists for the current year, so the entry form opens instead of
                // the view.
                Navigation.PushAsync(new PrinciplePage());
            }
        }

        /// <summary>
        /// Online, the server copy is fetched and the view page opens without checking the result.
        /// Offline, the local table decides between a cached view with a notice and a no-internet
        /// alert.
        /// </summary>
        private async void View_SocialServices_Btn(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            SocialServicesDatabase = new SocialServicesDatabase();
            // Only this branch calls the server. Nothing is read from the local table before it.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await HitService.GetSocialServices();
                await Navigation.PushAsync(new View_Nearest_Information_Page());
            }
            else
            {
                // Read only offline, to decide whether any cached rows exist to show.
                App.ListSocialServices = SocialServicesDatabase.GetSocialServices("select * from SocialServices").ToList();
                if (App.ListSocialServices.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new View_Nearest_Information_Page());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            // Reached on every path that completes normally, so the spinner hides whichever page
            // or alert was chosen.
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Local rows are loaded first so they are ready as a fallback. Online, status 200 reloads
        /// and opens the view, and 300 opens the entry form. Any other status opens the cached view
        /// with a server-not-responding notice when rows exist. With no rows it does nothing beyond
        /// hiding the spinner. Offline, cached rows open with a notice, or a no-internet alert is
        /// shown.
        /// </summary>
        private async void View_StudentDetails_Btn(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            studentDetailsDatabase = new StudentDetailsDatabase();
            // This first read happens before the network check, so both the offline branch and a
            // failed server call can fall back on it.
            App.ListStudentDetails = studentDetailsDatabase.GetStudentDetails("select * from StudentDetails where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The returned status code alone picks the branch below. Only 200 and 300 are
                // treated specially.
                int x = await HitService.GetInstStudents();
                if (x == 200)
                {
                    App.ListStudentDetails = studentDetailsDatabase.GetStudentDetails("select * from StudentDetails where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    // The last column is a subselect that turns the stored year into its session
                    // name from the Academicyear table.
                    await Navigation.PushAsync(new ViewStudentPage("select Uploaded_PDF,male_students_no,female_students_no,third_gender_students_no,total_students_no,BSG,NCC,NSS,specially_abled_students_no,specially_abled_students_details,medication_required_students_no,medication_required_students_details,(Select Academicyear.Academicyearsession from Academicyear where Academicyear.Academicyear = StudentDetails.academic_yr) from StudentDetails where academic_yr = ?"));
                }
                else if (x == 300)
                {
                    // Opens the blank entry form instead of a view, without reloading the local
                    // list.
                    await Navigation.PushAsync(new StudentDetailsPage());
                }
                else if (App.ListStudentDetails.Any())
                {
                    // This branch is reached when the status is neither 200 nor 300, but the
                    // earlier local read found rows. If it found none, no branch runs and the user
                    // gets no message.
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewStudentPage("select Uploaded_PDF,male_students_no,female_students_no,third_gender_students_no,total_students_no,BSG,NCC,NSS,specially_abled_students_no,specially_abled_students_details,medication_required_students_no,medication_required_students_details,(Select Academicyear.Academicyearsession from Academicyear where Academicyear.Academicyear = StudentDetails.academic_yr) from StudentDetails where academic_yr = ?"));
                }
            }
            else
            {
                // Uses the rows read before the network check, with no second read.
                if (App.ListStudentDetails.Any())
                {

                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewStudentPage("select Uploaded_PDF,male_students_no,female_students_no,third_gender_students_no,total_students_no,BSG,NCC,NSS,specially_abled_students_no,specially_abled_students_details,medication_required_students_no,medication_required_students_details,(Select Academicyear.Academicyearsession from Academicyear where Academicyear.Academicyear = StudentDetails.academic_yr) from StudentDetails where academic_yr = ?"));
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Differs from the students handler in two ways. Any non-200 status is handled the same
        /// way, opening the cached view silently when rows exist. With no rows, it asks the user
        /// whether to add a new record. Offline with rows, it opens the view without any notice.
        /// </summary>
        private async void View_StaffDetails_Btn(object sender, EventArgs e)
        {
            staffDetailsDatabase = new StaffDetailsDatabase();
            // The local read happens before the spinner is shown, unlike the students handler,
            // where the spinner comes first.
            App.ListStaffDetails = staffDetailsDatabase.GetStaffDetails("select * from StaffDetails where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Only 200 triggers a local reload. Every other code, 300 included, goes to the
                // fallback below.
                int x = await HitService.GetInstStaff();
                if (x == 200)
                {
                    App.ListStaffDetails = staffDetailsDatabase.GetStaffDetails("select * from StaffDetails where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    await Navigation.PushAsync(new ViewStaffPage("select * from StaffDetails where academic_yr = ?"));
                }
                else
                {
                    // The list still holds the rows read before the server call.
                    if (App.ListStaffDetails.Any())
                    {
                        await Navigation.PushAsync(new ViewStaffPage("select * from StaffDetails where academic_yr = ?"));
                    }
                    else
                    {
                        // DisplayAlert with two buttons returns true only for the accept button,
                        // labelled with the localized "yes" text. Declining leaves the user on
                        // this page.
                        if (await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_record_add_new", "Unknown"), await App.LableTextAsync("common", "lbl_Yes", "Unknown"), await App.LableTextAsync("common", "lbl_No", "Unknown")))
                        {
                            await Navigation.PushAsync(new StaffDetailsPage());
                        }
                    }
                }
            }
            else
            {
                // Offline with cached rows, the view opens directly, with no no-internet notice.
                if (App.ListStaffDetails.Any())
                {
                    await Navigation.PushAsync(new ViewStaffPage("select * from StaffDetails where academic_yr = ?"));
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Follows the students pattern for online statuses 200, 300 and other. Offline, it reads
        /// the local table a second time and opens the view without a notice when rows exist.
        /// </summary>
        private async void View_AwarenessPrograms_Btn(object sender, EventArgs e)
        {
            awarenessActivitiesDatabase = new AwarenessActivitiesDatabase();
            // The pre-read feeds the online fallback branch. The offline branch below repeats the
            // same query.
            App.ListAwarenessActivities = awarenessActivitiesDatabase.GetAwarenessActivities("select * from AwarenessActivities where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The status code picks among a reload-and-view, the entry form, or the cached
                // fallback.
                int x = await HitService.GetAwarenessactivityDetails();
                if (x == 200)
                {
                    App.ListAwarenessActivities = awarenessActivitiesDatabase.GetAwarenessActivities("select * from AwarenessActivities where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    await Navigation.PushAsync(new ViewAwarenessActivitiesPage());

                }
                else if (x == 300)
                {
                    // The entry page is built with a null argument, unlike the view page, which
                    // takes none.
                    await Navigation.PushAsync(new AwarenessProgramPage(null));
                }
                else if (App.ListAwarenessActivities.Any())
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewAwarenessActivitiesPage());
                }
            }
            else
            {
                // Same query and parameter as the earlier read, so the result matches unless the
                // table changed in between.
                App.ListAwarenessActivities = awarenessActivitiesDatabase.GetAwarenessActivities("select * from AwarenessActivities where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();

                // When this finds rows, the view opens silently. When it finds none, the
                // no-internet alert is shown.
                if (App.ListAwarenessActivities.Any())
                {
                    await Navigation.PushAsync(new ViewAwarenessActivitiesPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Mirrors the students handler: status 200 reloads and views, and 300 opens the entry
        /// form. Any other status falls back to cached rows with a server-not-responding notice.
        /// Offline, cached rows open with a notice, or a no-internet alert is shown.
        /// </summary>
        private async void View_MockDrills_Btn(object sender, EventArgs e)
        {
            mockDrillDatabase = new MockDrillDatabase();
            // The read happens before the spinner is shown, and it is reused by both the
            // failed-server and offline branches.
            App.ListMockDrill = mockDrillDatabase.GetMockDrill("select * from MockDrill where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Only 200 causes the local table to be read again before viewing.
                int x = await HitService.GetDrillDetails();
                if (x == 200)
                {
                    App.ListMockDrill = mockDrillDatabase.GetMockDrill("select * from MockDrill where academic_yr = ?", Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
                    await Navigation.PushAsync(new ViewMockDrillsPage());

                }
                else if (x == 300)
                {
                    // The entry page is built with a null argument, matching the awareness
                    // handler.
                    await Navigation.PushAsync(new MockDrillsPage(null));
                }
                else if (App.ListMockDrill.Any())
                {
                    // Reached for any status other than 200 or 300 when local rows exist. With no
                    // rows, nothing is shown.
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "server_not_responding_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewMockDrillsPage());
                }
            }
            else
            {
                // Uses the list read before the network check. It shows the offline notice first,
                // then the cached view.
                if (App.ListMockDrill.Any())
                {

                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_showing_offline", "Unknown"), App.Btn_OK);
                    await Navigation.PushAsync(new ViewMockDrillsPage());
                }
                else
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                }
            }
            Loading_activity.IsVisible = false;
        }
    }
}
