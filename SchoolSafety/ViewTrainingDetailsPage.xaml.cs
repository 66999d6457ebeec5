/*
 * Lists the training records held in App.ListTraining and fills the page labels with localized
 * text. The constructor binds the list and starts label loading without waiting for it. Label text
 * comes from the cached language master when that cache has entries; otherwise it is fetched from
 * the service while a loading indicator shows. Tapping a record opens an action sheet to edit it
 * or to download either annexure PDF.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace SchoolSafety
{
    public partial class ViewTrainingDetailsPage : ContentPage
    {
        public ViewTrainingDetailsPage()
        {
            InitializeComponent();
            DetailedList.ItemsSource = App.ListTraining;
            FillLable();
        }
        /// <summary>
        /// Because this is async void, the constructor returns before the labels are filled, and
        /// exceptions thrown here do not reach the constructor.
        /// </summary>
        private async void FillLable()
        {
            // The lowercased id is compared below against each entry's trimmed, lowercased
            // form_id.
            string pageID = "ViewTrainingDetails".ToLower();

            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase database = new LanguageMasterDatabase();
                await database.FillLanguageMasterAsync(pageID);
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

            // Page-specific labels are set only when at least one language entry belongs to this
            // page; otherwise they keep their existing text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_ViewTrainingTitleDesc.Text = await App.LableTextAsync(pageID, "Lbl_ViewTrainingTitleDesc", "Unknown");
                Lbl_ViewTrainingDetails.Text = await App.LableTextAsync(pageID, "Lbl_ViewTrainingDetails", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }

        private async void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            // Passes null where the edit path passes the record's training_id.
            await Navigation.PushAsync(new TrainingPagePage(null));
        }

        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Training currentrecord = e.Item as Training;

            // The sheet returns the tapped button's text, so the checks below look the same labels
            // up again to match it. Cancel matches none of them, so nothing happens.
            var selections = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"), await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture1", "View Annexure-I"), await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture2", "View Annexure-II"));

            var action = selections;

            if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                await Navigation.PushAsync(new TrainingPagePage(currentrecord.training_id));
            }
            else if (action == await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture1", "View Annexure-I"))
            {
                await App.DownloadPDF(currentrecord.annexure_i, await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture1", "View Annexure-I"), "A");
            }
            else if (action == await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture2", "View Annexure-II"))
            {
                await App.DownloadPDF(currentrecord.annexure_ii, await App.LableTextAsync("ViewTrainingDetails", "Lbl_Annexture2", "View Annexure-II"), "A");
            }
        }
    }
}
