/*
 * Shows the awareness activities held in App.ListAwarenessActivities, fills the page captions with
 * localized text and lets the user edit an entry, open either of its two photos, or add a new one.
 * The constructor binds the list and then starts FillLable without awaiting it, so the captions
 * are set after the page is built. Tapping a row opens an action sheet, and the chosen button is
 * matched against the same localized strings.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAwarenessActivitiesPage : ContentPage
    {

        public ViewAwarenessActivitiesPage()
        {
            InitializeComponent();
            // Binds directly to the shared collection, so the list shows whatever
            // App.ListAwarenessActivities currently holds.
            DetailedList.ItemsSource = App.ListAwarenessActivities;
            FillLable();
        }

        async void FillLable()
        {
            string pageID = "viewawarenessactivities";
            // If language entries are already loaded, they are filled from the local database.
            // Otherwise they are fetched from the service, with the loading indicator shown only
            // during that call.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase _Database = new LanguageMasterDatabase();
                await _Database.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService _HitService = new HitService();
                await _HitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page captions are set only when some entry's trimmed, lower-cased form_id equals
            // pageID. Otherwise they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_AwarenessPrograms.Text = await App.LableTextAsync(pageID, "Lbl_AwarenessPrograms", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }

        async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            AwarenessActivities currentrecord = e.Item as AwarenessActivities;
            string action = "";
            action = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"), await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 1", await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2");
            // Each button is looked up again and compared with the action, so these lookups must
            // give the same text used to build the sheet. Cancel or dismissal matches no branch
            // and does nothing.
            if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                await Navigation.PushAsync(new AwarenessProgramPage(currentrecord.awareness_id));
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") || action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 1")
            {
                await Navigation.PushAsync(new View_Image_Page(currentrecord.UploadFile1, await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos")));
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2")
            {
                await Navigation.PushAsync(new View_Image_Page(currentrecord.UploadFile2, await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2"));
            }
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            // A null id opens the form for a new record. The push is not awaited.
            Navigation.PushAsync(new AwarenessProgramPage(null));
        }

    }
}
