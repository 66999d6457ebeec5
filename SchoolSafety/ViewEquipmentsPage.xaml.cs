/*
 * Shows the disaster-management equipment records stored locally and fills the page's labels in
 * the chosen language. The constructor loads the list with one SQL query, then starts label
 * loading without waiting for it. Tapping a record or the add button opens EquipmentsPage, passing
 * either that record's building, floor and kit ids or nulls.
 */
using System;
using System.Linq;
using Xamarin.Forms;
namespace SchoolSafety
{ 
    public partial class ViewEquipmentsPage : ContentPage
    {      
        DM_EquipmentsDetails_Database dM_EquipmentsDetails_Database;
        public ViewEquipmentsPage()
        {
            InitializeComponent();
            // The ifnull wrapping makes null and empty both show as NA, and available's Y/N become
            // Yes/No. The Extra1, Extra2 and Extra3 columns carry the building name, floor
            // description and equipment name looked up from their master tables. The query has no
            // parameters, so an empty array is passed.
            dM_EquipmentsDetails_Database = new DM_EquipmentsDetails_Database(); DetailedList.ItemsSource = dM_EquipmentsDetails_Database.GetDM_EquipmentsDetails("Select *, udise_code,academic_yr,person_in_charge,location_on_floor,remarks,(case ifnull(available,'') when '' then 'NA' when 'Y' then 'Yes' when 'N' then 'No' else available END)available," +
                                    "(case ifnull(quantity,'') when '' then 'NA' else quantity END)quantity,(case ifnull(whether_working,'') when '' then 'NA' else whether_working END)whether_working,(case ifnull(need_repair,'') when '' then 'NA' else need_repair END)need_repair,(select BuildingDescMaster.NM from BuildingDescMaster where BuildingDescMaster.ID = DM_EquipmentsDetails.buiding_id)Extra1," +
                                    "(select Floor.floor_desc from Floor where Floor.buiding_id = DM_EquipmentsDetails.buiding_id and Floor.floor_id = DM_EquipmentsDetails.floor_id)Extra2,(Select DM_Equipments.NM from DM_Equipments WHERE DM_Equipments.ID = DM_EquipmentsDetails.dmkitid)Extra3 from DM_EquipmentsDetails", new string[0]);
            // FillLable is async void, so the constructor returns before any label text is set.
            FillLable();
        }

        private async void FillLable()
        {
            string pageID = "ViewEquipments".ToLower();
            // When language entries are already in memory they are loaded from the local database.
            // Otherwise they come from the service while the loading indicator is shown.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase database = new LanguageMasterDatabase();
                await database.FillLanguageMasterAsync(pageID); 
            }
            else
            {
                Loading_activity.IsVisible =true;
                HitService hitservice = new HitService();
                await hitservice.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            } 
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown"); 
            // The page-specific labels change only if an entry's form_id, trimmed and lowercased,
            // equals pageID. Otherwise they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_DisasterManagementEquipments.Text = await App.LableTextAsync(pageID, "Lbl_DisasterManagementEquipments", "Unknown");
                Lbl_DisasterManagementEquipmentsHint.Text = await App.LableTextAsync(pageID, "Lbl_DisasterManagementEquipmentsHint", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown"); 
            }
        }
         
        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The push is not awaited.
            var list = e.Item as DM_EquipmentsDetails; Navigation.PushAsync(new EquipmentsPage(list.buiding_id, list.floor_id, list.dmkitid));
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            // All three ids are null here, unlike a tapped row.
            Navigation.PushAsync(new EquipmentsPage(null, null, null));
        }
    }
}
