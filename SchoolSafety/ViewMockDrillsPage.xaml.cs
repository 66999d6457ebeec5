/*
 * Shows the app's list of mock drills and lets the user act on a tapped drill. The constructor
 * binds the list to App.ListMockDrill, then fills label texts from the language master, which it
 * first loads from the local database or the web service. Tapping a row opens an action sheet
 * whose option texts are built from localized labels plus record fields. The chosen text is then
 * compared with the same texts built again, to decide whether to dial, send an email, edit, or
 * view one of three photos.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMockDrillsPage : ContentPage
    {
        public List<ImageSource> MyList;

        public ViewMockDrillsPage()
        {
            InitializeComponent();
            MyList = new List<ImageSource>();
            DetailedList.ItemsSource = App.ListMockDrill;
            // FillLable is async void and is not awaited, so the constructor returns before the
            // labels are filled.
            FillLable();
        }       
        private async void FillLable()
        {
            // Lowercased so it can be compared with form_id, which is trimmed and lowercased at
            // the page check below.
            string pageID = "ViewMockDrills".ToLower();
            // If language entries are already in memory, labels come from the local database.
            // Otherwise the service is called while the loading indicator is visible.
            if (App.ListLanguageMaster.Any() == true)
            {
                LanguageMasterDatabase _databasepopup = new LanguageMasterDatabase();
                await _databasepopup.FillLanguageMasterAsync(pageID);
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

            // Page-specific labels are set only when the language master holds an entry for this
            // page. Otherwise they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) > -1)
            {
                Lbl_MockDrill.Text = await App.LableTextAsync(pageID, "Lbl_MockDrill", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }      
        /// <summary>
        /// Passing null opens MockDrillsPage with no drill id, for entering a new record.
        /// </summary>
        private async void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MockDrillsPage(null));
        }
        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentrecord = e.Item as MockDrill;

            string Alert_Title = App.AppName;
            string Btn_cancel = App.Btn_Cancel_Text;
            // std_code and tel_no are joined with no separator. For example, "022" and "1234567"
            // show as the label text, a space and "0221234567".
            string Alert_call = await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.std_code + currentrecord.tel_no;
            string Alert_call_mobile = await App.LableTextAsync("common", "Alert_Email", "e-mail: ") + " " + currentrecord.email_id;
            string Alert_Edit = await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details");
            string Alert_ViewPhoto1 = await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 1";
            string Alert_ViewPhoto2 = await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2";
            string Alert_ViewPhoto3 = await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 3";

            string action = await DisplayActionSheet(Alert_Title, Btn_cancel, null, Alert_call, Alert_call_mobile, Alert_Edit, Alert_ViewPhoto1, Alert_ViewPhoto2, Alert_ViewPhoto3);

            // Nothing chosen ends the handler. The cancel text matches no branch below, so it also
            // does nothing.
            if (string.IsNullOrEmpty(action))
            {
                return;
            }

            // Each branch builds its option text again with the same lookup and compares it to the
            // choice, so these texts must be built exactly as the sheet options were.
            if (action == await App.LableTextAsync("common", "Alert_Call", "Call: ") + " " + currentrecord.std_code + currentrecord.tel_no)
            {
                await Launcher.OpenAsync("tel://" + currentrecord.std_code + currentrecord.tel_no);
            }
            else if (action == await App.LableTextAsync("common", "Alert_Email", "e-mail: ") + " " + currentrecord.email_id)
            {
                await Launcher.OpenAsync("mailto:" + currentrecord.email_id);
            }            
            else if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                // Passing the record's drill_id opens MockDrillsPage on the existing drill.
                await Navigation.PushAsync(new MockDrillsPage(currentrecord.drill_id));
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") || action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 1" )
            {               
                // This branch also accepts the label without a number. The page title here has no
                // " 1", unlike photos 2 and 3.
                await Navigation.PushAsync(new View_Image_Page(currentrecord.photo1, await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos")));
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2")
            {
                await Navigation.PushAsync(new View_Image_Page(currentrecord.photo2, await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 2"));
            }
            else if (action == await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 3")
            {
                await Navigation.PushAsync(new View_Image_Page(currentrecord.photo3, await App.LableTextAsync("common", "Alert_ViewPhoto", "View Photos") + " 3"));
            }
        }
       
    }
}
