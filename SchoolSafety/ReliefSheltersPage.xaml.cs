/*
 * Add-or-edit form for one relief shelter record, with name, address, distance and occupancy
 * fields. The constructor registers the four fields as mandatory and, when given an ID, fills them
 * from App.ListReliefShelters. It then starts FillLable without awaiting it, which loads localized
 * text from the local language store or, if that list is empty, from the service. Each field is
 * checked when it loses focus and cleared if invalid. The button handler checks the fields again
 * and sends the record through HitService.InsertReliefShelter. A 200 result replaces the app's
 * main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SQLite;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReliefSheltersPage : ContentPage
    {
        /// <summary>
        /// Null or empty means a new shelter; otherwise the id of the record being edited.
        /// </summary>
        string ShelterID;
        /// <summary>
        /// Each entry is paired with the message App.Validate_Mandatory can show when that entry is
        /// left blank.
        /// </summary>
        List<KeyValuePair<Entry, string>> MandatoryFields;
        public ReliefSheltersPage(string _ID)
        {
            InitializeComponent();
            ShelterID = _ID;
            MandatoryFields = new List<KeyValuePair<Entry, string>>();
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_name, "Relief shelter name!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Address, "Address!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Distance, "Please enter distance from school (in Km)!"));
            MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Occupancy, "Please enter Total Occupancy!"));
            // The ID must be present in App.ListReliefShelters, because FindIndex returns -1 for a
            // missing ID and ElementAt(-1) throws.
            if (!string.IsNullOrEmpty(ShelterID))
            {
                var index = App.ListReliefShelters.FindIndex(x => x.relief_shelters_id == ShelterID);
                Entry_name.Text = App.ListReliefShelters.ElementAt(index).relief_Shalter_name;
                Entry_Address.Text = App.ListReliefShelters.ElementAt(index).relief_Shalter_address;
                Entry_Distance.Text = App.ListReliefShelters.ElementAt(index).distance_from_school;
                Entry_Occupancy.Text = App.ListReliefShelters.ElementAt(index).occupancy;

                Btn_Update.Text = "Update";
            }
            else
            {
                Btn_Update.Text = "Submit";
            }
            // FillLable is async void, so the constructor returns before any label text arrives.
            FillLable();
        }
        async void FillLable()
        {
            var pageID = "ReliefShelters".ToLower();
            var common_page = "common";
            // A non-empty in-memory list selects the local database path. An empty one fetches
            // from the service while the loading indicator is shown.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase db = new LanguageMasterDatabase();
                await db.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService _hit = new HitService();
                await _hit.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync(common_page, "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync(common_page, "Lbl_app_nav", "Unknown");
            // Page-specific labels are set only if some language row has this form_id. Otherwise
            // the controls keep their existing text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                // page specific label section
                Lbl_ReliefShelterDetailsTitle.Text = await App.LableTextAsync(pageID, "Lbl_ReliefShelterDetailsTitle", "Unknown");
                Lbl_Entry_name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_name", "Unknown");
                Entry_name.Placeholder = await App.LableTextAsync(pageID, "Entry_name", "Unknown");
                Lbl_Entry_Address.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Address", "Unknown");
                Entry_Address.Placeholder = await App.LableTextAsync(pageID, "Entry_Address", "Unknown");
                Lbl_Entry_Distance.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Distance", "Unknown");
                Entry_Distance.Placeholder = await App.LableTextAsync(pageID, "Entry_Distance", "Unknown");
                Lbl_Entry_Occupancy.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Occupancy", "Unknown");
                Entry_Occupancy.Placeholder = await App.LableTextAsync(pageID, "Entry_Occupancy", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }
        async void Entry_name_Unfocused(object sender, FocusEventArgs e)
        {
            // Clearing the entry on failure leaves it blank, so the mandatory check will stop a
            // later submit.
            if (!await App.ValidateAlphaNumeric(Entry_name.Text, "shelter name"))
            {
                Entry_name.Text = null;
            }
        }
        async void Entry_Address_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateAlphaNumeric(Entry_Address.Text, "shelter address"))
            {
                Entry_Address.Text = null;
            }
        }
        async void Entry_Distance_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateDecimal(Entry_Distance.Text, "distance from school"))
            {
                Entry_Distance.Text = null;
            }
        }
        async void Entry_Occupancy_Unfocused(object sender, FocusEventArgs e)
        {
            if (!await App.ValidateNumaric(Entry_Occupancy.Text, "total occupancy"))
            {
                Entry_Occupancy.Text = null;
            }
        }
        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // Leaves the page without sending anything.
            Navigation.PopAsync();
        }
        async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            if (await App.Validate_Mandatory(MandatoryFields))
            {
                // Address and distance go through the same validators as on unfocus; a failure
                // clears that field and returns before anything is sent.
                if (!await App.ValidateAlphaNumeric(Entry_Address.Text, "shelter address"))
                {
                    Entry_Address.Text = null;
                    return;
                }
                if (!await App.ValidateDecimal(Entry_Distance.Text, "distance from school"))
                {
                    Entry_Distance.Text = null;
                    return;
                }
                // The distance is left out of this check since it has passed ValidateDecimal above.
                if ((Entry_name.Text ?? "").Contains("<") || (Entry_Address.Text ?? "").Contains("<") || (Entry_Occupancy.Text ?? "").Contains("<"))
                {
                    await Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                    Loading_activity.IsVisible = false;
                    return;
                }
                Loading_activity.IsVisible = true;
                // ShelterID is null or empty for a new shelter and the existing id when editing,
                // so one insert call serves both cases.
                var data = new ReliefShelters
                {
                    relief_Shalter_name = Entry_name.Text,
                    relief_Shalter_address = Entry_Address.Text,
                    distance_from_school = Entry_Distance.Text,
                    occupancy = Entry_Occupancy.Text,
                    relief_shelters_id = ShelterID
                };
                var _Result = await HitService.InsertReliefShelter(new List<ReliefShelters> { data });
                // Only status 200 navigates away. Any other result leaves the user on this form
                // with the entered values intact.
                if (_Result == 200)
                {
                    // Setting MainPage replaces the whole navigation stack, including this page,
                    // with a fresh tab page.
                    App.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
            }
            Loading_activity.IsVisible = false;
        }
    }
}
