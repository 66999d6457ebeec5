/*
 * Lists the relief shelters held in App.ListReliefShelters and opens ReliefSheltersPage either for
 * a tapped shelter's id or, with null, from the add button. Label texts are filled after
 * construction, from stored language entries when any exist, or else from HitService while a
 * loading indicator shows.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    public partial class ViewReliefSheltersPage : ContentPage
    {
        public ViewReliefSheltersPage()
        {
            InitializeComponent();
            this.DetailedList.ItemsSource = App.ListReliefShelters;
            // FillLable is async void and not awaited, so the constructor returns before any label
            // text is set.
            FillLable();
        }
		private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			var SRLData = e.Item as ReliefShelters;
			await Navigation.PushAsync(new ReliefSheltersPage(SRLData.relief_shelters_id));
		}
		private void Btn_AddNew_Clicked(object sender, EventArgs e)
		{
			// Passes null where the tap handler passes a shelter id.
			Navigation.PushAsync(new ReliefSheltersPage(null));
		}
		private async void FillLable()
        {
            var formID = "ViewReliefShelters".ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase data = new LanguageMasterDatabase();
                await data.FillLanguageMasterAsync(formID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService service = new HitService();
                await service.GetLanguageMaster(formID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // The common labels above are always set, but form-specific ones only when this form's
            // entries were loaded.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == formID) != -1)
            {
                Lbl_Shelters_DetailsTitle.Text = await App.LableTextAsync(formID, "Lbl_Shelters_DetailsTitle", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(formID, "Btn_AddNew", "Unknown");
            }
        }
    }
}
