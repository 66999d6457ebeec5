/*
 * Shows one disaster and severity record with both pickers locked, lets the user edit its date,
 * casualty count, description and affected flag, and sends it back. The constructor posts work to
 * the main thread that fills both pickers from local tables and then copies the passed record into
 * the controls. When a table is empty, the service is called first and the table is read again.
 * FillLable loads localized captions separately, and neither routine awaits the other.
 * Btn_Update_Clicked turns picker positions back into ids by indexing the same App lists the
 * pickers display, so those lists must not change while the page is open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisasterSeverityPage : ContentPage
    {        

        /// <summary>
        /// Database helpers used only while the constructor fills the picker lists.
        /// </summary>
        Disaster_Pupup_Database disaster_Pupup_Database;
        Disaster_Severity_Popup_Database disaster_Severity_Popup_Database;

        public DisasterSeverityPage(DisasterSeverity disasterSeverity = null)
        {
            InitializeComponent();

            disaster_Severity_Popup_Database = new Disaster_Severity_Popup_Database();
            disaster_Pupup_Database = new Disaster_Pupup_Database();

            // The body runs later on the main thread, so the constructor returns before the
            // pickers are filled or the record is shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The list is stored on App because Btn_Update_Clicked maps the selected picker
                // index back to an Id through this same list.
                App.ListDisaster_Pupup = disaster_Pupup_Database.GetDisaster_Pupup("Select * from Disaster_Pupup").ToList();

                if (App.ListDisaster_Pupup.Any())
                {
                    picker_Disaster.ItemsSource = App.ListDisaster_Pupup;

                    // With no stored preference the code counts as "en". Any other value shows the
                    // NM_hi text.
                    if (Preferences.Get("LanguageCode", "en") == "en")
                        picker_Disaster.ItemDisplayBinding = new Binding("NM");
                    else
                        picker_Disaster.ItemDisplayBinding = new Binding("NM_hi");
                }
                else
                {
                    Loading_activity.IsVisible = true;

                    // An empty table triggers a service call and the table is queried again. If it
                    // is still empty, the picker has no items and Btn_Update_Clicked stops at its
                    // SelectedIndex check.
                    await HitService.Disaster_popu();
                    App.ListDisaster_Pupup = disaster_Pupup_Database.GetDisaster_Pupup("Select * from Disaster_Pupup").ToList();
                    picker_Disaster.ItemsSource = App.ListDisaster_Pupup;

                    if (Preferences.Get("LanguageCode", "en") == "en")
                        picker_Disaster.ItemDisplayBinding = new Binding("NM");
                    else
                        picker_Disaster.ItemDisplayBinding = new Binding("NM_hi");

                    Loading_activity.IsVisible = false;
                }

                App.ListDisaster_Severity_Popup = disaster_Severity_Popup_Database.GetDisaster_Severity_Popup("Select * from Disaster_Severity_Popup").ToList();

                if (App.ListDisaster_Severity_Popup.Any())
                {
                    picker_Severity.ItemsSource = App.ListDisaster_Severity_Popup;

                    if (Preferences.Get("LanguageCode", "en") == "en")
                        picker_Severity.ItemDisplayBinding = new Binding("NM");
                    else
                        picker_Severity.ItemDisplayBinding = new Binding("NM_hi");
                }
                else
                {
                    Loading_activity.IsVisible = true;

                    await HitService.Disaster_severity_popu();
                    App.ListDisaster_Severity_Popup = disaster_Severity_Popup_Database.GetDisaster_Severity_Popup("Select * from Disaster_Severity_Popup").ToList();
                    picker_Severity.ItemsSource = App.ListDisaster_Severity_Popup;

                    if (Preferences.Get("LanguageCode", "en") == "en")
                        picker_Severity.ItemDisplayBinding = new Binding("NM");
                    else
                        picker_Severity.ItemDisplayBinding = new Binding("NM_hi");

                    Loading_activity.IsVisible = false;
                }

                // With the default null record and a non-empty list, the FindIndex lambda throws
                // on the first element and the empty catch skips everything below. The pickers
                // then stay enabled and unselected, which is how a new entry is made.
                try
                {
                    // If no item matches, FindIndex returns -1 and the picker shows no selection,
                    // yet it is still disabled.
                    picker_Disaster.SelectedIndex = App.ListDisaster_Pupup.FindIndex(x => x.Id == disasterSeverity.disaster_id);
                    picker_Disaster.IsEnabled = false;

                    picker_Severity.SelectedIndex = App.ListDisaster_Severity_Popup.FindIndex(x => x.ID == disasterSeverity.dis_severity_id);
                    picker_Severity.IsEnabled = false;

                    try
                    {
                        // Two date shapes are tried in turn: "05/03/2021" passes here and
                        // "05-03-2021" passes the fallback. Anything else raises an alert and
                        // leaves the control's date unchanged.
                        Date_occurance.Date = DateTime.ParseExact(disasterSeverity.Previous_occurance_dt, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        try
                        {
                            Date_occurance.Date = DateTime.ParseExact(disasterSeverity.Previous_occurance_dt, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            await DisplayAlert("DisasterSeverityPage", "DateTime Error", "OK");
                        }
                    }

                    Entry_Casualties.Text = disasterSeverity.Total_Casulties_reported_pr_occ;
                    Entry_Casualties_Description.Text = disasterSeverity.Previous_occurance_desciption;

                    // Any value containing "Y" counts as affected. A null value throws into the
                    // outer catch after the date and text fields are already set.
                    if (disasterSeverity.Whether_Institute_Affected.Contains("Y"))
                    {
                        Rdo_Affected_Yes.IsChecked = true;
                    }
                    else
                    {
                        Rdo_Affected_No.IsChecked = true;
                    }
                }

                catch (Exception)
                {

                }
            });

            FillLable();
        }

        /// <summary>
        /// If the language list has entries, it refreshes this page's captions from the local
        /// store; otherwise it fetches them from the service while the spinner shows. The common
        /// captions are always set. Page captions are set only when some entry's form_id, trimmed
        /// and lower-cased, equals the page id, and otherwise the XAML text stays.
        /// </summary>
        private async void FillLable()
        {
            // Lower-cased so it matches the trimmed, lower-cased form_id comparison below.
            var pageID = "DisasterSeverity".ToLower();
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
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

            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_DisasterSeverity.Text = await App.LableTextAsync(pageID, "Lbl_DisasterSeverity", "Unknown");
                Lbl_DisasterIssueIncident.Text = await App.LableTextAsync(pageID, "Lbl_DisasterIssueIncident", "Unknown");
                picker_Disaster.Title = await App.LableTextAsync(pageID, "picker_Disaster", "Unknown");
                Lbl_WhetherInstituteAffected.Text = await App.LableTextAsync(pageID, "Lbl_WhetherInstituteAffected", "Unknown");
                Rdo_Affected_Yes.Content = await App.LableTextAsync(pageID, "Rdo_Affected_Yes", "Unknown");
                Rdo_Affected_No.Content = await App.LableTextAsync(pageID, "Rdo_Affected_No", "Unknown");
                Lbl_picker_Severity.Text = await App.LableTextAsync(pageID, "Lbl_picker_Severity", "Unknown");
                picker_Severity.Title = await App.LableTextAsync(pageID, "picker_Severity", "Unknown");
                Lbl_Date_occurance.Text = await App.LableTextAsync(pageID, "Lbl_Date_occurance", "Unknown");
                Lbl_Entry_Casualties.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Casualties", "Unknown");
                Entry_Casualties.Placeholder = await App.LableTextAsync(pageID, "Entry_Casualties", "Unknown");
                Lbl_Entry_Casualties_Description.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Casualties_Description", "Unknown");
                Entry_Casualties_Description.Placeholder = await App.LableTextAsync(pageID, "Entry_Casualties_Description", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        private void Entry_Casualties_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void Entry_Casualties_Description_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, and nothing is saved.
            Navigation.PopAsync();
        }

        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;

            // Each failed check hides the spinner before alerting and returns, so the spinner
            // never stays on after a rejected update.
            if (picker_Disaster.SelectedIndex == -1)
            {
                Loading_activity.IsVisible = false;
                await DisplayAlert(App.AppName, "Please select Disaster", App.Btn_OK);
                picker_Disaster.Focus();
                return;
            }

            if (picker_Severity.SelectedIndex == -1)
            {
                Loading_activity.IsVisible = false;
                await DisplayAlert(App.AppName, "Please select Disaster Severity", App.Btn_OK);
                picker_Severity.Focus();
                return;
            }

            // Null text counts as empty. A '<' anywhere in either text field blocks the update.
            if ((Entry_Casualties.Text ?? "").Contains("<") || (Entry_Casualties_Description.Text ?? "").Contains("<"))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
                Loading_activity.IsVisible = false;
                return;
            }            

            DisasterSeverity disasterSeverity = new DisasterSeverity();
            // ElementAt works only because the picker's ItemsSource is this exact list, so index n
            // in the picker is element n here.
            disasterSeverity.disaster_id = App.ListDisaster_Pupup.ElementAt(picker_Disaster.SelectedIndex).Id;
            disasterSeverity.dis_severity_id = App.ListDisaster_Severity_Popup.ElementAt(picker_Severity.SelectedIndex).ID;
            // Saved as dd-MM-yyyy, for example 5 March 2021 becomes "05-03-2021", which the
            // constructor's fallback format reads back.
            disasterSeverity.Previous_occurance_dt = Date_occurance.Date.ToString("dd-MM-yyyy");
            disasterSeverity.Total_Casulties_reported_pr_occ = Entry_Casualties.Text;
            disasterSeverity.Previous_occurance_desciption = Entry_Casualties_Description.Text;

            // Only an explicit No gives "N", so Yes is used when neither radio button is checked.
            if (Rdo_Affected_No.IsChecked)
            {
                disasterSeverity.Whether_Institute_Affected = "N";
            }
            else
            {
                disasterSeverity.Whether_Institute_Affected = "Y";
            }

            // The record is sent as a one-element list. Any status other than 200 keeps the page
            // open with the entered values so the user can retry.
            var response = await HitService.InsertDisasterSeverity(new List<DisasterSeverity>() { disasterSeverity });

            if (response == 200)
                await Navigation.PopAsync();

            Loading_activity.IsVisible = false;
        }

        private void Rdo_Affected_Yes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {            

        }

        private void Rdo_Affected_No_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            
        }
    }
}
