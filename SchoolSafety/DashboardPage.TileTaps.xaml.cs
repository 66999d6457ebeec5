/*
 * Opens a detail list when a count tile on the dashboard is tapped. Each tile handler shows the
 * loading indicator, asks HitService for the list using the selected district, the selected block,
 * AcYear and one List_Dashboard_count entry's id, and pushes Dashboard_ListPage only when the call
 * returns 200. Tiles 2 to 5 use entries 1 to 4 and tiles 6 to 8 use entries 6 to 8, so entry 5 is
 * not used here. The login button opens LoginPage.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Tile 2 is backed by List_Dashboard_count entry 1. Its label's count is saved in
        /// App.counting before the list page opens.
        /// </summary>
        private async void frame2_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            try
            {
                // The try/catch keeps a label that does not parse from stopping the tap. For
                // example, "12" stores 12, while "N/A" makes int.Parse throw and stores 0.
                App.counting = int.Parse(lbl_count2.Text);
            }
            catch (Exception)
            {
                App.counting = 0;
            }
            // Both pickers need a selection, because their SelectedIndex is passed straight to
            // ElementAt on the matching list. The first argument is always "2", and the last is
            // the tile's entry id. Any result other than 200 leaves the user on the dashboard.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(1).id) == 200)
            {
                // The title is displayName only when the LanguageCode preference is "en", which is
                // also the default when it is unset. Any other code uses displayName_hi. The page
                // also gets Dis_code and Block_Code.
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(1).displayName : List_Dashboard_count.ElementAt(1).displayName_hi, Dis_code, Block_Code));
            }
            // The indicator is hidden on both outcomes, once the push has been awaited.
            Loading_activity.IsVisible = false;
        }

        private async void frame3_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            try
            {
                App.counting = int.Parse(lbl_count3.Text);
            }
            catch (Exception)
            {
                App.counting = 0;
            }
            // Tile 3 uses entry 2, which is one less than the tile number.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(2).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(2).displayName : List_Dashboard_count.ElementAt(2).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        private async void frame4_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            try
            {
                App.counting = int.Parse(lbl_count4.Text);
            }
            catch (Exception)
            {
                App.counting = 0;
            }
            // Tile 4 uses entry 3.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(3).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(3).displayName : List_Dashboard_count.ElementAt(3).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        private async void frame5_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            try
            {
                App.counting = int.Parse(lbl_count5.Text);
            }
            catch (Exception)
            {
                App.counting = 0;
            }
            // Tile 5 uses entry 4.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(4).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(4).displayName : List_Dashboard_count.ElementAt(4).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Tiles 6 to 8 do not set App.counting, so it keeps whatever value the last tile tapped
        /// before them stored.
        /// </summary>
        private async void frame6_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Tile 6 uses entry 6, not 5, so from here the entry index equals the tile number.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(6).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(6).displayName : List_Dashboard_count.ElementAt(6).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        private async void frame7_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Tile 7 uses entry 7.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(7).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(7).displayName : List_Dashboard_count.ElementAt(7).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        private async void frame8_Tapped(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Tile 8 uses entry 8, so List_Dashboard_count needs at least nine entries.
            if (await new HitService().SSMIS_Dashboard_Lists("2", ListDistrict.ElementAt(Picker_District.SelectedIndex).dist_code, ListBlockMasters.ElementAt(Picker_Block.SelectedIndex).block_cd, AcYear, List_Dashboard_count.ElementAt(8).id) == 200)
            {
                await base.Navigation.PushAsync(new Dashboard_ListPage((Preferences.Get("LanguageCode", "en") == "en") ? List_Dashboard_count.ElementAt(8).displayName : List_Dashboard_count.ElementAt(8).displayName_hi, Dis_code, Block_Code));
            }
            Loading_activity.IsVisible = false;
        }

        private void Btn_Login_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the navigation finishes.
            base.Navigation.PushAsync(new LoginPage());
        }
    }
}
