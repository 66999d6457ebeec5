/*
 * Shows a dashboard of school counts, narrowed through three pickers: academic year, district and
 * block. On open, the page loads labels, academic years, districts and blocks, taking them from
 * memory or local tables or fetching them from the service, then fills the year and district
 * pickers and draws the counts. Each picker change reads the selection codes from the shared
 * fields and lists and asks HitService for counts for that selection. FillDetails then reads the
 * Dashboard_Count table and maps its rows onto a total line and eight frames. The language button
 * flips a stored preference and rebuilds the page, and tapping the first frame opens a list page
 * for that frame's row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Codes of the current selection, shared by the picker handlers and frame1_Tapped; an
        /// empty code stands for an All entry. AcYear stays empty until a handler reads it from the
        /// year picker.
        /// </summary>
        string Dis_code, AcYear, Block_Code;
        /// <summary>
        /// Copy of App.ListDistrictMasters with an All entry, which has an empty code, at index 0,
        /// so an index of Picker_District indexes this list directly.
        /// </summary>
        List<DistrictMaster> ListDistrict;
        /// <summary>
        /// Blocks of the selected district with an All entry at the front, matching Picker_Block's
        /// indices; it stays null until the district handler first runs.
        /// </summary>
        List<BlockMaster> ListBlockMasters;
        /// <summary>
        /// Rows last read from the local Dashboard_Count table; FillDetails overwrites it and
        /// frame1_Tapped reads row 5 from it.
        /// </summary>
        List<Dashboard_Count> List_Dashboard_count;
        public DashboardPage()
        {
            InitializeComponent();
            BlockMasterDatabase dataaccess = new BlockMasterDatabase();
            List_Dashboard_count = new List<Dashboard_Count>();
            ListDistrict = new List<DistrictMaster>();
            Dis_code = "";
            AcYear = "";
            // The async work is queued on the main thread, so the awaited network calls finish
            // after the constructor has returned and every picker and label update runs on the UI
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Loading_activity.IsVisible = true;
                // FillLable is async void, so it runs only up to its first await before the code
                // below continues; its label and login-button updates finish later, and it hides
                // Loading_activity itself when done.
                FillLable();
                HitService hitService = new HitService();
                // Academic years and districts are fetched only when the in-memory App lists are
                // empty, so a rebuilt page, for example after a language switch, reuses them.
                if (!App.ListAcademicYear.Any())
                {
                    await HitService.GetAcademicYear();
                }
                if (!App.ListDistrictMasters.Any())
                {
                    await HitService.GetDistrictMaster();
                }
                dataaccess = new BlockMasterDatabase();
                // When the local block table holds fewer than 70 rows, blocks are downloaded with
                // an empty argument before the pickers are filled.
                if (dataaccess.FilBlockMaster().ToList().Count() < 70)
                {
                    await HitService.GetBlocks("");
                    dataaccess.FilBlockMaster().ToList();

                }
                // Only the exact code "en" selects English names; any other stored code shows the
                // _hi field. The same rule picks every display text on this page.
                if (Preferences.Get("LanguageCode", "en") == "en")
                {
                    Picker_Block.ItemDisplayBinding = new Binding("block_name"); ;
                }
                else
                {
                    Picker_Block.ItemDisplayBinding = new Binding("block_name_hi"); ;
                }

                // The All entry is added only on the first pass, while ListDistrict is still
                // empty. For example, 3 districts give 4 entries: All, then the three in their
                // original order. With no districts the list stays empty and has no All entry.
                foreach (DistrictMaster item in App.ListDistrictMasters)
                {
                    // Each entry is a new object copied field by field, so App.ListDistrictMasters
                    // itself never receives the All entry.
                    DistrictMaster distictMaster = new DistrictMaster();
                    if (!ListDistrict.Any())
                    {
                        distictMaster.dist_code = "";
                        distictMaster.dist_name = "All";
                        distictMaster.dist_name_hi = "सभी";
                        ListDistrict.Add(distictMaster);
                        distictMaster = new DistrictMaster();
                    }
                    distictMaster.dist_code = item.dist_code;
                    distictMaster.dist_name = item.dist_name;
                    distictMaster.dist_name_hi = item.dist_name_hi;
                    ListDistrict.Add(distictMaster);
                }
                Picker_AcYear.ItemsSource = App.ListAcademicYear;
                Picker_AcYear.ItemDisplayBinding = new Binding("Academicyearsession");
                // Changing SelectedIndex from its initial -1 raises the picker's
                // SelectedIndexChanged; the year picker is filled before the district picker gets
                // its items.
                Picker_AcYear.SelectedIndex = 0;
                Picker_District.ItemsSource = ListDistrict;
                String bind = Preferences.Get("LanguageCode", "en") == "en" ? "dist_name" : "dist_name_hi";
                Picker_District.ItemDisplayBinding = new Binding(bind);
                Picker_District.SelectedIndex = 0;
                // This draws whatever the Dashboard_Count table holds at this moment.
                FillDetails();
                Loading_activity.IsVisible = false;
            });
        }

        /// <summary>
        /// Any stored code other than "en" flips to "en", and "en" flips to "hi".
        /// </summary>
        private void Btn_Language_Clicked(object sender, EventArgs e)
        {
            if (Preferences.Get("LanguageCode", "en") == "en")
            {
                Preferences.Set("LanguageCode", "hi");
            }
            else
            {
                Preferences.Set("LanguageCode", "en");
            }
            // A fresh DashboardPage in a new NavigationPage replaces the whole navigation stack,
            // so every label and picker is rebuilt in the new language.
            Application.Current.MainPage = new NavigationPage(new DashboardPage());
        }

        async void FillLable()
        {
            Loading_activity.IsVisible = true;
            // Stored labels are read when some are loaded; a fresh device fetches them first.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase database = new LanguageMasterDatabase();
                await database.FillLanguageMasterAsync("");
            }
            else
            {
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster("");
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            Lbl_AcademicYear.Text = await App.LableTextAsync("AboutUs", "Picker_academic_year", "Academic Year");
            Lbl_District.Text = await App.LableTextAsync("ViewProfile", "Lbl_List_dist_cd", "District");
            Btn_Login.Text = await App.LableTextAsync("dashboard", "Btn_Login", "Login for Schools");
            lbl_dmp_status_title.Text = await App.LableTextAsync("dashboard", "lbl_dmp_status_title", "Disaster Management Plan Status");
            lbl_Filters.Text = await App.LableTextAsync("dashboard", "lbl_Filters", "Select Criteria");


            // The LoginData table is copied into App.ListLoginData. The login button is hidden
            // only when a udise preference is stored and at least one login row exists; for
            // example, a stored udise with an empty table still shows it.
            LoginDataDatabase dataaccess = new LoginDataDatabase();
            App.ListLoginData = dataaccess.GetLoginData("Select * from LoginData").ToList();
            if (Preferences.Get("udise", "") == "")
            {
                Btn_Login.IsVisible = true;
            }
            else if (!App.ListLoginData.Any())
            {
                Btn_Login.IsVisible = true;
            }
            else
            {
                Btn_Login.IsVisible = false;
            }
            Loading_activity.IsVisible = false;

        }

        private async void Picker_AcYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means no selection and is ignored. The year is read from App.ListAcademicYear at
            // the picker's index, which lines up because that list is the picker's ItemsSource.
            if (Picker_AcYear.SelectedIndex != -1)
            {

                Loading_activity.IsVisible = true;
                try
                {

                    HitService hitService = new HitService();
                    AcYear = App.ListAcademicYear.ElementAt(Picker_AcYear.SelectedIndex).Academicyear;
                    // Counts are requested for the year with empty district and block codes, which
                    // is the All selection, and the district picker is set back to All to match
                    // before FillDetails redraws.
                    await hitService.SSMIS_Dashboard_Counts("2", "", "", AcYear);
                    Dashboard_CountDatabase dataaccess = new Dashboard_CountDatabase();
                    Picker_District.SelectedIndex = 0;
                    FillDetails();
                }
                catch (Exception)
                {
                }
                Loading_activity.IsVisible = false;
            }
        }

        private async void Picker_District_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_District.SelectedIndex != -1)
            {

                Loading_activity.IsVisible = true;
                try
                {
                    HitService hitService = new HitService();
                    BlockMasterDatabase dataaccess = new BlockMasterDatabase();
                    ListBlockMasters = new List<BlockMaster>();
                    // Dis_code and AcYear are refreshed from both pickers, so later calls and
                    // frame1_Tapped see this selection.
                    Dis_code = ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code;
                    AcYear = App.ListAcademicYear.ElementAt(Picker_AcYear.SelectedIndex).Academicyear;
                    // Blocks come from the local table filtered by the district code; for the All
                    // district an empty code is passed.
                    ListBlockMasters = dataaccess.GetBlockMaster(ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code).ToList();
                    Loading_activity.IsVisible = true;
                    // An All entry is inserted at index 0 only when the list has no empty-code
                    // block yet, so it is never duplicated. It carries the current district code.
                    if (ListBlockMasters.FindIndex(x => x.block_cd == "") == -1)
                    {
                        BlockMaster element = new BlockMaster();
                        element.dist_code = Dis_code;
                        element.block_cd = "";
                        element.block_name_hi = "सभी";
                        element.block_name = "All";
                        ListBlockMasters.Insert(0, element);

                    }

                    Picker_Block.ItemsSource = ListBlockMasters;
                    // The block picker is reset to All so that it agrees with the empty block code
                    // sent in the request below.
                    Picker_Block.SelectedIndex = 0;
                    await hitService.SSMIS_Dashboard_Counts("2", Dis_code, "", AcYear);
                    FillDetails();
                    Loading_activity.IsVisible = false;


                }
                catch (Exception)
                {
                    Loading_activity.IsVisible = false;
                }

                Loading_activity.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }

        private async void Picker_Block_SelectedIndexChanged(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Both codes fall back to empty, meaning All, when their lookup throws, for example
            // while ListBlockMasters is still null or an index is out of range.
            if (Picker_Block.SelectedIndex != -1)
            {
                HitService hitService = new HitService();
                string dist_code;
                try
                {
                    dist_code = ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code;
                }
                catch (Exception)
                {
                    dist_code = "";
                }
                string block_cd;
                try
                {
                    block_cd = ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd;
                }
                catch (Exception)
                {
                    block_cd = "";
                }
                // Block_Code is kept for frame1_Tapped's navigation. The year used below is AcYear
                // as the other handlers last set it.
                Block_Code = block_cd;
                await hitService.SSMIS_Dashboard_Counts("2", dist_code, block_cd, AcYear);
                FillDetails();

            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Rows are mapped to fixed slots: row 0 gives the total line as "name: count", row 5 fills
        /// frame1, rows 1 to 4 fill frames 2 to 5, and rows 6 to 8 fill frames 6 to 8. Each name is
        /// shown in the current language. The table is read fresh on every call.
        /// </summary>
        private void FillDetails()
        {
            Loading_activity.IsVisible = true;

            Dashboard_CountDatabase dataaccess = new Dashboard_CountDatabase();
            List_Dashboard_count = dataaccess.FillDashboard_Count().ToList();
            // With no rows nothing is updated, and Loading_activity, shown above, is left for the
            // caller to hide.
            if (List_Dashboard_count.Any())
            {
                // Each slot has its own try. ElementAt on a missing row throws, the catch hides
                // that frame and blanks its texts, and the other slots still fill. In this first
                // slot the total line is already set when only row 5 is missing.
                try
                {
                    string langCode = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(0).displayName : List_Dashboard_count.ElementAt(0).displayName_hi;
                    lbl_Total_Schools.Text = langCode + ": " + List_Dashboard_count.ElementAt(0).count;
                    frame1.IsVisible = true;
                    lbl_count1.Text = List_Dashboard_count.ElementAt(5).count;
                    lbl_lable1.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(5).displayName : List_Dashboard_count.ElementAt(5).displayName_hi;

                }
                catch (Exception)
                {
                    frame1.IsVisible = false;
                    lbl_count1.Text = "";
                    lbl_lable1.Text = "";
                }
                try
                {
                    frame2.IsVisible = true;
                    lbl_count2.Text = List_Dashboard_count.ElementAt(1).count;
                    lbl_lable2.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(1).displayName : List_Dashboard_count.ElementAt(1).displayName_hi;
                }
                catch (Exception)
                {
                    frame2.IsVisible = false;
                    lbl_count2.Text = "";
                    lbl_lable2.Text = "";
                }
                try
                {
                    frame3.IsVisible = true;
                    lbl_count3.Text = List_Dashboard_count.ElementAt(2).count;
                    lbl_lable3.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(2).displayName : List_Dashboard_count.ElementAt(2).displayName_hi;
                }
                catch (Exception)
                {
                    frame3.IsVisible = false;
                    lbl_count3.Text = "";
                    lbl_lable3.Text = "";
                }

                try
                {
                    frame4.IsVisible = true;
                    lbl_count4.Text = List_Dashboard_count.ElementAt(3).count;
                    lbl_lable4.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(3).displayName : List_Dashboard_count.ElementAt(3).displayName_hi;
                }
                catch (Exception)
                {
                    frame4.IsVisible = false;
                    lbl_count4.Text = "";
                    lbl_lable4.Text = "";
                }

                try
                {
                    frame5.IsVisible = true;
                    lbl_count5.Text = List_Dashboard_count.ElementAt(4).count;
                    lbl_lable5.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(4).displayName : List_Dashboard_count.ElementAt(4).displayName_hi;
                }
                catch (Exception)
                {
                    frame5.IsVisible = false;
                    lbl_count5.Text = "";
                    lbl_lable5.Text = "";
                }

                // For frames 6 to 8 the frame becomes visible only after both texts are set, so a
                // missing row never shows it.
                try
                {

                    lbl_count6.Text = List_Dashboard_count.ElementAt(6).count;
                    lbl_lable6.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(6).displayName : List_Dashboard_count.ElementAt(6).displayName_hi;
                    frame6.IsVisible = true;

                }
                catch (Exception)
                {
                    frame6.IsVisible = false;
                    lbl_count6.Text = "";
                    lbl_lable6.Text = "";
                }

                try
                {
                    lbl_count7.Text = List_Dashboard_count.ElementAt(7).count;
                    lbl_lable7.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(7).displayName : List_Dashboard_count.ElementAt(7).displayName_hi;
                    frame7.IsVisible = true;

                }
                catch (Exception)
                {
                    frame7.IsVisible = false;
                    lbl_count7.Text = "";
                    lbl_lable7.Text = "";
                }

                try
                {
                    lbl_count8.Text = List_Dashboard_count.ElementAt(8).count;
                    lbl_lable8.Text = Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(8).displayName : List_Dashboard_count.ElementAt(8).displayName_hi;
                    frame8.IsVisible = true;

                }
                catch (Exception)
                {
                    frame8.IsVisible = false;
                    lbl_count8.Text = "";
                    lbl_lable8.Text = "";
                }
                // The table is read again and frames 6 to 8 are set by row count. When the table
                // has not changed since the first read, this agrees with the try blocks; for
                // example, 7 rows (0 to 6) show frame6 only. With 9 or more rows no branch applies
                // and the results of the try blocks stand.
                List_Dashboard_count = dataaccess.FillDashboard_Count().ToList();
                if (List_Dashboard_count.Count == 5)
                {
                    frame6.IsVisible = false;
                    frame7.IsVisible = false;
                    frame8.IsVisible = false;
                }
                else if (List_Dashboard_count.Count == 6)
                {
                    frame6.IsVisible = false;
                    frame7.IsVisible = false;
                    frame8.IsVisible = false;
                }
                else if (List_Dashboard_count.Count == 7)
                {
                    frame6.IsVisible = true;
                    frame7.IsVisible = false;
                    frame8.IsVisible = false;
                }
                else if (List_Dashboard_count.Count == 8)
                {
                    frame6.IsVisible = true;
                    frame7.IsVisible = true;
                    frame8.IsVisible = false;
                }
                Loading_activity.IsVisible = false;
            }

        }

        /// <summary>
        /// frame1 shows row 5, so this opens the list for that row.
        /// </summary>
        private async void frame1_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            HitService hitService = new HitService();

            // App.counting gets frame1's number, or 0 when its text is not an integer, such as the
            // empty text left after a missing row.
            try
            {
                App.counting = int.Parse(lbl_count1.Text);
            }
            catch (Exception)
            {

                App.counting = 0;
            }

            // The list request uses the codes at the pickers' current indices, AcYear and row 5's
            // id. Only a result of 200 opens Dashboard_ListPage, which is given row 5's name in
            // the current language along with Dis_code and Block_Code. Any other result leaves the
            // page in place and only hides the indicator.
            if (await hitService.SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(5).id) == 200)
            {
                await Navigation.PushAsync(new Dashboard_ListPage(Preferences.Get("LanguageCode", "en") == "en" ? List_Dashboard_count.ElementAt(5).displayName : List_Dashboard_count.ElementAt(5).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;

        }

    }
}
