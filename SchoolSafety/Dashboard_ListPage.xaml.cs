/*
 * Shows a dashboard list filtered by district, block and search text. The constructor fills the
 * district picker from App.ListDistrictMasters and selects a district. The district handler then
 * loads that district's blocks from BlockMasterDatabase and selects one. The block and search
 * handlers query Dashboard_ListDatabase.FillDashboard_List with the search text, the district name
 * and the block name. Every query reads ListDistrict, ListBlockMasters and both pickers'
 * SelectedIndex, so the block list must be loaded before any query runs. Tapping a row whose
 * Extra5 is filled downloads that document as a PDF.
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

    public partial class Dashboard_ListPage : ContentPage
    {
        /// <summary>
        /// Same list object as App.ListDistrictMasters, so index lookups here and in the
        /// constructor's FindIndex refer to the same order.
        /// </summary>
        List<DistrictMaster> ListDistrict;
        /// <summary>
        /// Replaced each time a district is selected and read by every dashboard query; it stays
        /// null until the district handler first runs.
        /// </summary>
        List<BlockMaster> ListBlockMasters;

        /// <summary>
        /// Starts as the constructor argument and is overwritten with the selected district's
        /// dist_code on each district change.
        /// </summary>
        string Dis_code;
        /// <summary>
        /// Set only by the constructor, so every later district change tries to preselect this same
        /// block code again.
        /// </summary>
        string Block_No;
        Dashboard_ListDatabase dashboard_ListDatabase = new Dashboard_ListDatabase();

        public Dashboard_ListPage(string toplable, string _Dis_code, string _Block_No)
        {
            InitializeComponent();
            Dis_code = _Dis_code;
            Block_No = _Block_No;

            ListDistrict = App.ListDistrictMasters;
            Picker_District.ItemsSource = ListDistrict;

            // Any stored LanguageCode other than "en" (default "en") switches both pickers to the
            // _hi display properties.
            Picker_District.ItemDisplayBinding = new Binding(Preferences.Get("LanguageCode", "en") == "en" ? "dist_name" : "dist_name_hi");
            if (Preferences.Get("LanguageCode", "en") == "en")
            {
                Picker_Block.ItemDisplayBinding = new Binding("block_name");
            }
            else
            {
                Picker_Block.ItemDisplayBinding = new Binding("block_name_hi");
            }
            // FindIndex gives -1 for a code not in the list, so an unknown or empty code falls
            // back to the first district.
            if (!string.IsNullOrEmpty(Dis_code))
            {
                Picker_District.SelectedIndex = App.ListDistrictMasters.FindIndex(x => x.dist_code == Dis_code);
                if (Picker_District.SelectedIndex == -1)
                {
                    Picker_District.SelectedIndex = 0;
                }
            }
            else
            {
                Picker_District.SelectedIndex = 0;
            }
            dashboard_ListDatabase = new Dashboard_ListDatabase();

            // This reads ListBlockMasters and Picker_Block.SelectedIndex, which only
            // Picker_District_SelectedIndexChanged assigns, so that handler must have run for the
            // district selected above; the empty search text gives the unfiltered list.
            IList<Dashboard_List> Dashboard_List =
                dashboard_ListDatabase.FillDashboard_List
                ("", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_name,
                ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_name
                ).ToList();
            this.DetailedList.ItemsSource = Dashboard_List;
            lbl_TopLabel.Text = toplable;
            // FillLable is async void and not awaited, so the constructor returns before the label
            // texts are filled.
            FillLable();
        }

        private async void Picker_District_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker_District.SelectedIndex != -1)
            {
                Loading_activity.IsVisible = true;
                try
                {
                    HitService service = new HitService();
                    BlockMasterDatabase blockMasterDatabase = new BlockMasterDatabase();

                    ListBlockMasters = new List<BlockMaster>();
                    // The chosen district code is kept in the field so later steps see the current
                    // district rather than the constructor argument.
                    Dis_code = ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code;
                    ListBlockMasters = blockMasterDatabase.GetBlockMaster(ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code).ToList();
                    Loading_activity.IsVisible = true;
                    Picker_Block.ItemsSource = ListBlockMasters;
                    if (!string.IsNullOrEmpty(Block_No))
                    {
                        // Matches on block_cd; a block code missing from this district's list
                        // yields -1 and falls back to index 0.
                        Picker_Block.SelectedIndex = ListBlockMasters.FindIndex(x => x.block_cd == Block_No);
                        if (Picker_Block.SelectedIndex == -1)
                        {
                            Picker_Block.SelectedIndex = 0;
                            // Because the handler is async void, its caller continues once this
                            // await is reached; the block list and selection are already set by
                            // then.
                            await System.Threading.Tasks.Task.Delay(80);
                        }
                    }
                    else
                    {
                        Picker_Block.SelectedIndex = 0;
                    }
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

        /// <summary>
        /// Rebuilds the list from the current search text, district name and block name whenever
        /// the block selection changes; a null search box text is sent as an empty string.
        /// </summary>
        private async void Picker_Block_SelectedIndexChanged(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;

            if (Picker_Block.SelectedIndex != -1)
            {
                HitService service = new HitService();

                try
                {
                    string Dis_Code = ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code;
                }
                catch (Exception)
                {
                }
                try
                {
                    string Block_No = ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd;
                }
                catch (Exception)
                {
                }
                IList<Dashboard_List> Dashboard_List =
                    dashboard_ListDatabase.FillDashboard_List
                    (Srh_SearchBox.Text ?? "", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_name,
                    ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_name
                    ).ToList();
                this.DetailedList.ItemsSource = Dashboard_List;
                // The top hint shows only when the result has 100 or more rows, e.g. 99 rows hide
                // it and 100 rows show it.
                if (Dashboard_List.Count < 100)
                {
                    lbl_TopHint.IsVisible = false;
                }
                else
                {
                    lbl_TopHint.IsVisible = true;
                }

            }
            Loading_activity.IsVisible = false;
        }

        async void FillLable()
        {
            Loading_activity.IsVisible = true;
            LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
            // Awaited before the label lookups, so they run only after the language master fill
            // completes; each lookup supplies its own fallback text.
            await languageMasterDatabase.FillLanguageMasterAsync("");

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            
            Srh_SearchBox.Placeholder = await App.LableTextAsync("dashboard", "Srh_SearchBox", "Search within the list");
            Lbl_hint.Text = await App.LableTextAsync("dashboard", "Lbl_hint", "Tap to view Disaster Plan!");

            dashboard_ListDatabase = new Dashboard_ListDatabase();

            // Extra5 holds the document name opened on tap, so the tap hint is hidden when no row
            // in the unfiltered list has a non-empty Extra5.
            if (!dashboard_ListDatabase
                .FillDashboard_List
                ("", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_name,
                ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_name
                ).ToList()
                .Where(x => !string.IsNullOrEmpty(x.Extra5 ?? "")).Any()
                )
            {
                Lbl_hint.IsVisible = false;
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Requeries on every keystroke using the raw search text with the current district and
        /// block names.
        /// </summary>
        private void Srh_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                IList<Dashboard_List> Dashboard_List =
                    dashboard_ListDatabase.FillDashboard_List
                    (Srh_SearchBox.Text, ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_name,
                    ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_name
                    ).ToList();
                this.DetailedList.ItemsSource = Dashboard_List;
                if (Dashboard_List.Count < 100)
                {
                    lbl_TopHint.IsVisible = false;
                }
                else
                {
                    lbl_TopHint.IsVisible = true;
                }
            }
            catch (Exception)
            {
                // On any failure of the filtered query, the list is rebuilt without search text so
                // it still shows every row for the district and block.
                IList<Dashboard_List> Dashboard_List =
                    dashboard_ListDatabase.FillDashboard_List
                    ("", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_name,
                    ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_name
                    ).ToList();
                this.DetailedList.ItemsSource = Dashboard_List;
                if (Dashboard_List.Count < 100)
                {
                    lbl_TopHint.IsVisible = false;
                }
                else
                {
                    lbl_TopHint.IsVisible = true;
                }
            }
        }
        /// <summary>
        /// Rows with an empty Extra5 have no document, so tapping them does nothing.
        /// </summary>
        async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var objContactDashboard_List = e.Item as Dashboard_List;
            if (!string.IsNullOrEmpty(objContactDashboard_List.Extra5))
            {
                try
                {
                    Loading_activity.IsVisible = true;
                    string documentName = objContactDashboard_List.Extra5;
                    string titleValue = await App.LableTextAsync("Home", "Lbl_Disaster_Plan", "Unknown");
                    // The label text looked up under "Home"/"Lbl_Disaster_Plan" is passed as the
                    // title for the downloaded PDF.
                    await App.DownloadPDF(documentName, titleValue, "A", "");
                    Loading_activity.IsVisible = false;

                }
                catch (Exception exj)
                {
                    var msg = exj.Message;
                    Loading_activity.IsVisible = false;
                    // The loading indicator is hidden before the alert so the exception message is
                    // not shown behind it.
                    await DisplayAlert(App.AppName, msg, App.Btn_OK);
                }
            }

        }
    }
}
