/*
 * Runs the login screen, where a user enters a UDISE code and then a password, with labels shown
 * in English or Hindi. The constructor clears stored institute details and starts loading language
 * labels, and FillLable then sets the on-screen text. Login takes two button presses: the first
 * posts the encrypted code to the server, which either reveals the password entry, collects
 * institute rows and opens AddNewInstititePage, or shows the server's message. Once the password
 * entry is visible, the next press goes to HitService.ValidateLogin. The language button flips a
 * stored preference and rebuilds this page from scratch.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace SchoolSafety
{
    public partial class LoginPage : ContentPage
    {

        InstituteDetailsDatabase instituteDetailsDatabase;
        InstitutePrincipleDatabase institutePrincipleDatabase;
        /// <summary>
        /// Starts empty rather than null, so the first password keystroke goes through the
        /// length-difference branch of Entry_Password_TextChanged.
        /// </summary>
        private string originalText = String.Empty;
        string pageID = "login";
        public LoginPage()
        {

            InitializeComponent();

            instituteDetailsDatabase = new InstituteDetailsDatabase();
            // Stored details and the in-memory list are both reset on every construction, so the
            // instDATA rows added in CheckUdise start from an empty list.
            instituteDetailsDatabase.DeleteInstituteDetails();
         
            App.ListInstituteDetails = new List<InstituteDetails>();

            LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
            // This call is not awaited, so it runs alongside FillLable, which makes the same call
            // again if the language list already has entries.
            languageMasterDatabase.FillLanguageMasterAsync(pageID);

            FillLable();

            App.update();
        }

        /// <summary>
        /// If cached language rows exist, they are refilled from the database. Otherwise the
        /// spinner is shown while the rows are fetched from the service. Page-specific texts are
        /// only replaced when some row's trimmed, lowercased form_id equals "login". Otherwise the
        /// entries and buttons keep their existing placeholders and text.
        /// </summary>
        private async void FillLable()
        {
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase =
                    new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_TORTERIOFooter.Text = await App.LableTextAsync("common", "Lbl_TORTERIOFooter", "Unknown");
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Entry_UDise.Placeholder = await App.LableTextAsync(pageID, "Entry_UDise", "Unknown");
                Entry_Password.Placeholder = await App.LableTextAsync(pageID, "Entry_Password", "Unknown");
                Btn_Login.Text = await App.LableTextAsync(pageID, "Btn_Login", "Unknown");
                Lbl_DontNowUdise.Text = await App.LableTextAsync(pageID, "Lbl_DontNowUdise", "Unknown");
                Btn_FindUdise.Text = await App.LableTextAsync(pageID, "Btn_FindUdise", "Unknown");

            }
            Loading_activity.IsVisible = false;
        }


        /// <summary>
        /// The branch depends on the UDISE length and on whether the password entry is visible, and
        /// CheckUdise makes that entry visible. For example, "12345" (5 characters) falls to the
        /// generic error, while a 10-character code with the password hidden goes to CheckUdise.
        /// The first branch ensures Text is non-null before Length is read.
        /// </summary>
        async void LoginBtn(System.Object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_UDise.Text))
            {
                await DisplayAlert(App.AppName, await App.LableTextAsync(pageID, "nullUdise", "Unknown"),
                    App.Btn_OK);
            }
            else if (Entry_UDise.Text.Length >= 10 & !Entry_Password.IsVisible)
            {
                await CheckUdise(Entry_UDise.Text);
            }
            else if (Entry_UDise.Text.Length >= 10 & Entry_Password.IsVisible)
            {
                Loading_activity.IsVisible = true;
                await HitService.ValidateLogin(Entry_UDise.Text, Entry_Password.Text);
                Loading_activity.IsVisible = false;
            }
            else
            {
                await DisplayAlert(App.AppName,
                    await App.LableTextAsync("common", "something_wrong", "Unknown"), App.Btn_OK);
                Loading_activity.IsVisible = false;
            }

            // Clears the spinner on every path, including the alert paths that never showed it.
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// A caught exception is only recorded here as a category code, and the alert for it is
        /// shown after the try block by the switch.
        /// </summary>
        public async Task CheckUdise(string UDise)
        {
            Exception exception = null;
            Loading_activity.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int patt = 0;
                try
                {
                    var client = new HttpClient();
                    // The full endpoint is stored as BaseAddress and then passed back as the
                    // request URI for PostAsync.
                    client.BaseAddress = new Uri(App.Method_Name + "/CheckUdiseInst");
                    // URL-encoding the encrypted text keeps any '+', '=' or '&' in it from being
                    // read as form syntax in the udise_code field.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(UDise)),
                        Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    // The early return skips the final spinner reset below, so the spinner is
                    // hidden here before returning.
                    if (!response.IsSuccessStatusCode)
                    {
                        await DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!",
                            response.StatusCode), App.Btn_OK);
                        Loading_activity.IsVisible = false;
                        return;
                    }
                    var json = await response.Content.ReadAsStringAsync();
                    JObject stuff = JObject.Parse(json);
                    // An empty JSON object matches no branch and shows no message, and the spinner
                    // is cleared at the end of the method.
                    if (stuff.HasValues)
                    {
                        // A missing "Result" array or status field throws here, which ends in the
                        // general catch and shows the raw exception message.
                        if (stuff["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            // Locking the code entry and showing the password makes the next
                            // LoginBtn press take the ValidateLogin branch with this same code.
                            Entry_UDise.IsEnabled = false;
                            Entry_Password.IsVisible = true;
                            Entry_Password.Focus();
                            Loading_activity.IsVisible = false;
                            return;
                        }
                        else if (stuff["Result"][0]["Status_Code"].ToString() == "300")
                        {
                            // Only the top-level "instDATA" property is read, and each element of
                            // its array becomes one InstituteDetails row.
                            foreach (var values in stuff)
                            {
                                if (values.Key == "instDATA")
                                {
                                    JToken tokenvalue = values.Value;
                                    foreach (var instituteDetail in tokenvalue)
                                    {
                                        InstituteDetails instituteDetails = new InstituteDetails();
                                        instituteDetails.udise_code = instituteDetail["udise_cd"].ToString();
                                        instituteDetails.institution_name = instituteDetail["inst_name"].ToString();
                                        instituteDetails.institution_funded_by = instituteDetail["inst_funded_by_cd"].ToString();
                                        instituteDetails.institution_type = instituteDetail["inst_type_id"].ToString();
                                        // A zero is always prefixed to the state code: "9" becomes
                                        // "09", and "27" becomes "027".
                                        instituteDetails.state_cd = "0" + instituteDetail["state_cd"].ToString();
                                        instituteDetails.dist_cd = instituteDetail["dist_code"].ToString();
                                        instituteDetails.blk_cd = instituteDetail["block_cd"].ToString();
                                        App.ListInstituteDetails.Add(instituteDetails);
                                    }
                                }
                            }
                            await Navigation.PushAsync(new AddNewInstititePage(Entry_UDise.Text));
                            Loading_activity.IsVisible = false;
                            return;
                        }
                        else
                        {
                            // Any language code other than "en" selects the Message_hi field.
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName,
                                    stuff["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName,
                                    stuff["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }

                            Loading_activity.IsVisible = false;
                        }
                    }
                }
                catch (OperationCanceledException e)
                {
                    exception = e;
                    patt = 1;
                }
                catch (TimeoutException e)
                {
                    exception = e;
                    patt = 2;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    exception = e;
                    patt = 3;
                }
                catch (Exception e)
                {
                    exception = e;
                    patt = 4;
                }

                // Categories 1 to 3 all show the same localized timeout alert. Category 4 shows
                // the exception's own message, and 0 (no exception) shows nothing.
                switch (patt)
                {
                    case 1:
                        await DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 2:
                        await DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 3:
                        await DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 4:
                        await DisplayAlert("Exception", exception.Message, App.Btn_OK);
                        break;
                }
            }
            else
            {
                // Reached when Connectivity reports anything other than full internet access, so
                // no request is sent.
                await DisplayAlert(App.AppName,
                    await App.LableTextAsync("common", "no_internet_msg", "Unknown"),
                    App.Btn_OK);
            }

            Loading_activity.IsVisible = false;
        }
        private void FindUdise_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the browser opens.
            Browser.OpenAsync("http://src.udiseplus.gov.in");
        }

        /// <summary>
        /// Clears the password whenever one change adds more than one character. For example, going
        /// from "ab" to "abcd" is a difference of 2, so the field is cleared, while single
        /// keystrokes and deletions are kept. In the null state, any text longer than 2 characters
        /// is cleared. A null NewTextValue in the else branch throws, and the empty catch swallows
        /// it, leaving originalText unchanged.
        /// </summary>
        private async void Entry_Password_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (originalText == null)
                {
                    if ((e.NewTextValue ?? "").Length > 2)
                        Entry_Password.Text = null;
                    else
                        originalText = e.NewTextValue;
                }
                else
                {
                    if (e.NewTextValue.Length - originalText.Length > 1)
                        Entry_Password.Text = null;
                    originalText = e.NewTextValue;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The stored code toggles only between "en" and "hi".
        /// </summary>
        private void Btn_Language_Clicked(object sender, EventArgs e)
        {
            if (Preferences.Get("LanguageCode", "en") == "en")
            {
                Preferences.Set("LanguageCode", "hi");
            }
            else
            {
                Preferences.Set("LanguageCode", "en");
            }

            // Replacing MainPage discards the navigation stack and reruns the constructor, which
            // clears institute details again and reloads the labels in the new language.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        
    }
}
