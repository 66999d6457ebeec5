/*
 * Lets the user view and edit a school's infrastructure record (year of establishment, building
 * and room counts, and a map file) and submit it. The constructor fills the entries from the first
 * item of App.ListInfrastructure. It then starts FillLable, which loads the localized label texts
 * and downloads the language data first if App.ListLanguageMaster is empty. Photo1_Clicked stores
 * the two values returned by App.UploadPhoto in ImportImg1 and Extension1. Btn_Update_Clicked
 * sends those values, the entries, and the udise code and academic year from preferences, and
 * replaces the app's root page on a 200 response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class InfrastructurePage : ContentPage
    {
        /// <summary>
        /// ImportImg1 starts as the saved map from the existing record, and Extension1 stays null
        /// until a new upload, so an update without an upload resends the old map with no
        /// extension.
        /// </summary>
        string ImportImg1, Extension1;

        public InfrastructurePage()
        {
            InitializeComponent();

            // The empty catch swallows any failure while prefilling, so the page still opens and
            // FillLable still runs.
            try
            {
                if (App.ListInfrastructure.Any())
                {
                    this.Entry_Buildings.Text = App.ListInfrastructure.ElementAt(0).No_of_buildings;
                    this.Entry_rooms.Text = App.ListInfrastructure.ElementAt(0).No_of_rooms;
                    this.Entry_Year_of_Establishment.Text = App.ListInfrastructure.ElementAt(0).Year_of_Establishment;
                    Lbl_PDF_Uploeaded.Text = App.ListInfrastructure.FirstOrDefault().Infrastructure_map;
                    ImportImg1 = App.ListInfrastructure.FirstOrDefault().Infrastructure_map;
                    Lbl_PDF_Uploeaded.IsVisible = true;
                }
                else
                {
                    Lbl_PDF_Uploeaded.IsVisible = false;
                }
            }
            catch { }

            // FillLable is async void and not awaited, so the constructor returns before the
            // labels are set and the texts appear as each lookup completes.
            FillLable();
        }
        async void FillLable()
        {
            string pageID = "Infrastructure".ToLower();

            // A non-empty language list means the data is already present and is read locally;
            // otherwise it is fetched from the service while the loading indicator is shown.
            if (App.ListLanguageMaster.Any())
            {
                var languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                var hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // The page-specific texts are set only when some language entry's trimmed, lower-cased
            // form_id equals "infrastructure"; otherwise those controls keep their XAML text,
            // while the two common labels above are always set.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_InstitutionInfrastructure.Text = await App.LableTextAsync(pageID, "Lbl_InstitutionInfrastructure", "Unknown");
                Lbl_Entry_Year_of_Establishment.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Year_of_Establishment", "Unknown");
                Entry_Year_of_Establishment.Placeholder = await App.LableTextAsync(pageID, "Entry_Year_of_Establishment", "Unknown");
                Lbl_Entry_Buildings.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Buildings", "Unknown");
                Entry_Buildings.Placeholder = await App.LableTextAsync(pageID, "Entry_Buildings", "Unknown");
                Lbl_Entry_rooms.Text = await App.LableTextAsync(pageID, "Lbl_Entry_rooms", "Unknown");
                Entry_rooms.Placeholder = await App.LableTextAsync(pageID, "Entry_rooms", "Unknown");
                Lbl_Img_photo1.Text = await App.LableTextAsync(pageID, "Lbl_Img_photo1", "Unknown");
                Photo1.Text = await App.LableTextAsync(pageID, "Photo1", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        async void Entry_rooms_Unfocused(object sender, FocusEventArgs e)
        {
            // Clearing the field on a failed check makes the empty-field test in
            // Btn_Update_Clicked block submission until a valid number is entered.
            if (!await App.ValidateNumaric(Entry_rooms.Text, "total no of rooms"))
            {
                Entry_rooms.Text = null;
            }
        }
        async void Entry_Buildings_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_Buildings.Text, "total no of buildings"))
            {
                Entry_Buildings.Text = null;
            }
        }
        async void Photo1_Clicked(object sender, EventArgs e)
        {
            // If the upload is cancelled (null result), the previous map stays; a new one clears
            // the old name.
            var str = await App.UploadPhoto(Img_photo1);
            if (str == null)
                return;
            Lbl_PDF_Uploeaded.Text = null;

            ImportImg1 = str[0];
            Extension1 = str[1];
        }
        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Leaves the page without saving; PopAsync is not awaited.
            Navigation.PopAsync();
        }
        async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            // All three fields must be non-empty; if any is empty, only an alert is shown and
            // nothing is sent.
            if (!string.IsNullOrEmpty(Entry_rooms.Text) &&
                !string.IsNullOrEmpty(Entry_Buildings.Text) &&
                !string.IsNullOrEmpty(Entry_Year_of_Establishment.Text))
            {
                // A '<' in any of the three fields stops submission with an alert before the
                // loading indicator is shown.
                if ((Entry_Year_of_Establishment.Text??"").Contains("<") ||
                    (Entry_Buildings.Text??"").Contains("<") ||
                    (Entry_rooms.Text??"").Contains("<")
                    )
                {
                    await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                    Loading_activity.IsVisible = false;
                    return;
                }

                Loading_activity.IsVisible = true;


                var list = new List<Infrastructure>();

                // The academic year falls back to the year of the date three months ago, so from
                // January through March it is the previous calendar year, and from April onward it
                // is the current one.
                var data = new Infrastructure
                {
                    udise_code = Xamarin.Essentials.Preferences.Get("udise", ""),
                    academic_yr = Xamarin.Essentials.Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()),
                    Year_of_Establishment = Entry_Year_of_Establishment.Text,
                    No_of_buildings = Entry_Buildings.Text,
                    No_of_rooms = Entry_rooms.Text,
                    Infrastructure_map = ImportImg1,
                    Extension = Extension1,
                };
                list.Add(data);

                var resp = await HitService.InsertInstInfrastructure(list);
                // Only status 200 replaces the root with a new NavigationPage on TabViewPagePage;
                // any other status leaves the user on this page with the indicator hidden and no
                // message.
                if (resp == 200)
                {
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }

                Loading_activity.IsVisible = false;

            }
            else
            {
                await DisplayAlert(App.AppName, "Please fill complete details first!", App.Btn_OK);
            }
        }
        async void Entry_Year_of_Establishment_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Int32.Parse throws on empty or non-numeric text, and the exception message is
                // then shown. Neither that path nor the below-1700 alert clears the field, so such
                // a value can still be submitted.
                if (Int32.Parse(Entry_Year_of_Establishment.Text) < 1700)
                {
                    await DisplayAlert(App.AppName, "Please Enter Year in 'YYYY' format. e.g. ('" + DateTime.Now.ToString("yyyy") + "')", App.Btn_OK);
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.AppName, ex.Message, App.Btn_OK);
            }
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The viewer receives the label's text, which is null after a new upload until the
            // page is reopened.
            Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded.Text, Lbl_Img_photo1.Text));
        }
    }
}
