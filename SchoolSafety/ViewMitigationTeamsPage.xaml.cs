/*
 * Shows the mitigation teams for one academic year and lets the user edit, call or email a team,
 * or add a new one. The constructor queries the local database, stores the result in the shared
 * App.ListMitigationTeam and binds it to the list, then starts localizing the labels without
 * waiting for that to finish. Tapping a row opens an action sheet, and the chosen option string
 * decides whether to open the edit page, the phone dialer or the mail composer.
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
    public partial class ViewMitigationTeamsPage : ContentPage
    {
        public ViewMitigationTeamsPage()
        {
            InitializeComponent();
            var db = new MitigationTeamDatabase();
            var wherestatement = "select * from MitigationTeam where academic_yr = ?";
            // The year comes from the "ay" preference. Without it, the year of three months ago is
            // used, so in February the previous year is shown.
            string[] args = new string[1] { Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()) };

            App.ListMitigationTeam = db.GetMitigationTeam(wherestatement, args).ToList();
            DetailedList.ItemsSource = App.ListMitigationTeam;
            FillLable();
        }

        private async void FillLable()
        {
            var pageID = "ViewMitigationTeams".ToLower();
            // Cached language entries mean the page's labels are refreshed from the local
            // database. Otherwise they are fetched from the service while the loading indicator is
            // shown.
            if (App.ListLanguageMaster.Any())
            {
                var db = new LanguageMasterDatabase();
                await db.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                var hit = new HitService();
                await hit.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            //Default Lables
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // Page-specific labels are replaced only when some loaded entry belongs to this page;
            // otherwise they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_MitigationTeamsTitle.Text = await App.LableTextAsync(pageID, "Lbl_MitigationTeamsTitle", "Unknown");
                Btn_AddNew.Text = await App.LableTextAsync(pageID, "Btn_AddNew", "Unknown");
            }
        }
        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            var currentrecord = e.Item as MitigationTeam;
            // The call and email options include the record's number and address, so each option's
            // text is unique to that record.
            var action = await DisplayActionSheet(App.AppName, App.Btn_Cancel_Text, null, await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"), await App.LableTextAsync("common", "Alert_Call", "Call:") + " " + currentrecord.contact_no, await App.LableTextAsync("common", "Alert_Email", "Email:") + " " + currentrecord.email_id);

            // The localized texts are rebuilt the same way as the sheet options so the returned
            // string can match one of them. Cancel or dismissing the sheet matches none, and
            // nothing happens.
            if (action == await App.LableTextAsync("common", "Alert_EditDetails", "Edit Details"))
            {
                // Passing the team's id opens the edit page for that existing record, while the
                // add button passes null.
                await Navigation.PushAsync(new MitigationTeamsPage(currentrecord.team_id));
            }
            else if (action == await App.LableTextAsync("common", "Alert_Call", "Call:") + " " + currentrecord.contact_no)
            {
                try
                {
                    PhoneDialer.Open(currentrecord.contact_no);
                }
                catch (FeatureNotSupportedException ex)
                {
                    await DisplayAlert(App.AppName, ex.Message, App.Btn_OK);
                }
                catch (Exception ex)
                {
                    await DisplayAlert(App.AppName, ex.Message, App.Btn_OK);
                }
            }
            else if (action == await App.LableTextAsync("common", "Alert_Email", "Email:") + " " + currentrecord.email_id)
            {
                try
                {
                    var toRecipients = new List<string>();
                    toRecipients.Add(currentrecord.email_id);
                    // The composer opens with this team's address as its only recipient.
                    var message = new EmailMessage
                    {
                        To = toRecipients
                    };
                    await Email.ComposeAsync(message);
                }
                catch (FeatureNotSupportedException ex)
                {
                    await DisplayAlert(App.AppName, ex.Message, App.Btn_OK);
                }
                catch (Exception ex)
                {
                    await DisplayAlert(App.AppName, ex.Message, App.Btn_OK);
                }
            }
        }

        private void Btn_AddNew_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MitigationTeamsPage(null));
        }
    }
}
