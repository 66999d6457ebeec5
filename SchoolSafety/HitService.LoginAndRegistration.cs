/*
 * Logs a school in, changes its password and registers a new school by posting form-encoded
 * requests to the remote service, where every field is AES-encrypted and then URL-encoded.
 * ValidateLogin reads the Status_Code in the first Result entry of the reply. When it is "200",
 * the method clears the local institute and principal tables, refills them from Data, reloads them
 * into App lists and picks the next page from what was stored. RegisterInst and the principal-less
 * login path both leave one LoginData row holding the udise code and password. State flows through
 * static database fields, App lists and the Preferences keys "udise" and "ay". Errors end in
 * alerts, not thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SchoolSafety.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    //Hit Services 
    public partial class HitService
    {
        #region Login authentication
        /// <summary>
        /// To authenticate the login with username and password
        /// </summary>
        public static async Task ValidateLogin(string udise, string password)
        {
            // These static fields are replaced on every call, so both the parsing inside the try
            // block and the reload after it use fresh instances.
            instituteDetailsDatabase = new InstituteDetailsDatabase();
            institutePrincipleDatabase = new InstitutePrincipleDatabase();
            // Only a "200" status sets this to true. No network, an HTTP error, an empty reply, a
            // non-200 status or an exception all leave it false, and the method then returns
            // before touching the stored lists or navigation.
            bool authenticated = false;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int status = 0;
                Exception exception = null;
                try
                {
                    // A new salt is drawn for each request, so the password field differs on every
                    // login. It carries Sha256(salt + Sha256(password)), and the same salt travels
                    // beside it in the Salt field.
                    var saltkey = App.GenerateRandomSeed();
                    var HashedPassword = Models.Sha256Hash.Sha256(saltkey + Models.Sha256Hash.Sha256(password));
                    var client = new HttpClient();
                    // BaseAddress holds the full endpoint URL, and PostAsync below posts to that
                    // same address.
                    client.BaseAddress = new Uri(App.Method_Name + "/UserAuthentication");
                    // Each value is encrypted first and URL-encoded second, so any reserved
                    // characters in the ciphertext cannot split the form body. SecureToken is the
                    // current local time in the 14-digit yyyyMMddHHmmss format, also encrypted.
                    var content = new StringContent(
                        "udise_code=" +
                        HttpUtility.UrlEncode(AESCryptography.EncryptAES(udise)) +
                        "&password=" +
                        HttpUtility.UrlEncode(AESCryptography.EncryptAES(HashedPassword)) +
                        "&Salt=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(saltkey))
                         + "&SecureToken=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(DateTime.Now.ToString("yyyyMMddHHmmss"))),
                        Encoding.UTF8, "application/x-www-form-urlencoded");

                    var response = await client.PostAsync(client.BaseAddress, content);
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        // An empty body ends the method at once, with no alert and authenticated
                        // still false, so the user sees nothing happen.
                        if (string.IsNullOrEmpty(result))
                        {
                            return;
                        }
                        // The reply is expected to hold a Result array whose first entry has
                        // Status_Code, Message and Message_hi, and on success a Data value.
                        // Status_Code is compared as text, so it must be exactly "200".
                        JObject parsed = JObject.Parse(result);
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // Data is turned to text and parsed again. This works whether the
                                // server sends Data as a nested object or as a JSON string that
                                // holds one.
                                parsed = JObject.Parse(parsed["Data"].ToString());
                                authenticated = true;
                                // The local rows are deleted only after a successful status, so a
                                // failed login keeps any school stored earlier. From here on, the
                                // tables hold only this reply's data.
                                instituteDetailsDatabase.DeleteInstituteDetails();
                                institutePrincipleDatabase.DeleteInstitutePrinciple();
                                // Only the keys instDATA and PrincipalData are read. Any other key
                                // in Data is ignored.
                                foreach (KeyValuePair<string, JToken> pair in parsed)
                                {
                                    if (pair.Key == "instDATA")
                                    {
                                        var allData = pair.Value;
                                        // One object is created before the loop and refilled on
                                        // each pass. With several array entries, each
                                        // AddInstituteDetails call gets the same instance with new
                                        // values.
                                        var instituteDetails = new InstituteDetails();
                                        foreach (var item in allData)
                                        {
                                            // The state code gets a leading zero, so a server
                                            // value of 9 is stored as "09". If any key read here
                                            // is missing, the indexer yields null and ToString
                                            // throws. The generic catch then reports that as an
                                            // exception alert.
                                            instituteDetails.state_cd = "0" + item["state_cd"].ToString();
                                            instituteDetails.dist_cd = item["dist_cd"].ToString();
                                            instituteDetails.blk_cd = item["blk_cd"].ToString();
                                            instituteDetails.udise_code = item["udise_code"].ToString();
                                            instituteDetails.institution_id = item["institution_id"].ToString();
                                            instituteDetails.institution_name = item["institution_name"].ToString();
                                            instituteDetails.institution_address = item["institution_address"].ToString();
                                            instituteDetails.email_id = item["email_id"].ToString();
                                            instituteDetails.institution_pin_code = item["institution_pin_code"].ToString();
                                            instituteDetails.institution_funded_by = item["institution_funded_by"].ToString();
                                            instituteDetails.institution_type = item["institution_type"].ToString();
                                            instituteDetails.logitude = item["logitude"].ToString();
                                            instituteDetails.latitude = item["latitude"].ToString();
                                            instituteDetails.officeid_genpmis = item["officeid_genpmis"].ToString();
                                            instituteDetails.passwrdupdated = item["passwrdupdated"].ToString();
                                            instituteDetails.PasswordChange = item["PasswordChange"].ToString();
                                            instituteDetailsDatabase.AddInstituteDetails(instituteDetails);
                                            // "ay" is set to the calendar year here. When
                                            // principal data also arrives, the first branch after
                                            // the reload overwrites it with the principal's
                                            // academic year.
                                            Preferences.Set("ay", DateTime.Now.Year.ToString());
                                            Preferences.Set("udise", instituteDetails.udise_code);
                                        }
                                    }
                                    if (pair.Key == "PrincipalData")
                                    {
                                        var allData = pair.Value;
                                        var instituitePrinciple = new InstitutePrinciple();
                                        foreach (var item in allData)
                                        {
                                            // The principal row takes the udise code the user
                                            // typed, not a value from the reply.
                                            instituitePrinciple.udise_code = udise;
                                            instituitePrinciple.principal_name = item["principal_name"].ToString();
                                            instituitePrinciple.principal_email = item["principal_email"].ToString();
                                            instituitePrinciple.academic_year = item["academic_year"].ToString();
                                            instituitePrinciple.std_code = item["std_code"].ToString();
                                            instituitePrinciple.telephone_no = item["telephone_no"].ToString();
                                            instituitePrinciple.sex = item["sex"].ToString();
                                            instituitePrinciple.mobile_no = item["mobile_no"].ToString();
                                            institutePrincipleDatabase.AddInstitutePrinciple(instituitePrinciple);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The stored LanguageCode picks the message text. "en", or no
                                // stored value, shows Message, and any other code shows
                                // Message_hi.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the reply parses to an object with no properties, such
                            // as {}.
                            await Application.Current.MainPage.DisplayAlert(
                              "OOPs", " " + "Something went wrong with this request please try again!", App.Btn_OK);
                        }

                    }
                    else
                    {
                        // A non-success HTTP status is shown by its enum name, for example
                        // InternalServerError, ahead of the retry text.
                        await Application.Current.MainPage.DisplayAlert(
                                         App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                    }
                }
                catch (OperationCanceledException e)
                {
                    // HttpClient signals an elapsed timeout with a TaskCanceledException, which
                    // derives from OperationCanceledException, so this case also covers request
                    // timeouts.
                    status = 1;
                }
                catch (TimeoutException e)
                {
                    status = 2;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    status = 3;
                }
                catch (Exception ex)
                {
                    status = 4;
                    exception = ex;
                }
                // Status 0 means no exception occurred, so no alert is shown. Cases 1 to 3 show
                // the same localized timeout text, and case 4 shows the raw exception message.
                switch (status)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 4:
                        await Application.Current.MainPage.DisplayAlert("Exception UserAuthentication", exception.Message, App.Btn_OK);
                        break;
                }
            }
            else
            {
                // Without internet no request is made, and the method returns at the next check
                // because authenticated is still false.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }

            if (!authenticated)
            {
                return;
            }

            // The lists are read back from the local database, not taken from the reply, so App
            // state matches exactly what the Add calls stored.
            App.ListInstituteDetails = instituteDetailsDatabase.GetInstituteDetails("Select * from InstituteDetails").ToList();
            App.ListInstitutePrinciple = institutePrincipleDatabase.GetInstitutePrinciple("Select * from InstitutePrinciple").ToList();

            // With bool operands, & evaluates both Any() calls and gives the same result as &&. If
            // no institute row was stored, neither branch runs and the user stays on the current
            // page with no message.
            if (App.ListInstituteDetails.Any() & App.ListInstitutePrinciple.Any())
            {
                loginDataDatabase = new LoginDataDatabase();
                loginDataDatabase.DeleteLoginData();
                var loginData = new LoginData();
                loginData.Udise = udise;
                loginData.password = password;
                try
                {
                    // The list is non-empty in this branch. If reading the year fails anyway, the
                    // catch stores the current local date and time as text.
                    loginData.AcademicYear = App.ListInstitutePrinciple.FirstOrDefault().academic_year;
                }
                catch (Exception e)
                {
                    loginData.AcademicYear = DateTime.Now.ToString();
                }
                // This overwrites the values written while reading instDATA, so "ay" ends up
                // holding the principal's academic year.
                Preferences.Set("ay", loginData.AcademicYear);
                Preferences.Set("udise", loginData.Udise);
                loginDataDatabase.AddLoginData(loginData);
                App.ListLoginData = loginDataDatabase.GetLoginData("Select * from LoginData").ToList();
                // Only "N" sends the user to change the password first; any other value, including
                // an empty one, opens the main tab page. Setting MainPage to a new NavigationPage
                // discards the previous navigation stack.
                if (App.ListInstituteDetails.FirstOrDefault().PasswordChange == "N")
                {
                    Application.Current.MainPage = new NavigationPage(new ChangePasswordPage());
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
            }
            else if (App.ListInstituteDetails.Any() & !App.ListInstitutePrinciple.Any())
            {
                // Saved as RegisterInst does, so the principal page's save logs the school in.
                loginDataDatabase = new LoginDataDatabase();
                // Only one login row is kept: the old one is deleted before the typed udise and
                // password are stored, and the App list is reloaded from the table.
                loginDataDatabase.DeleteLoginData();
                loginDataDatabase.AddLoginData(new LoginData { Udise = udise, password = password });
                App.ListLoginData = loginDataDatabase.GetLoginData("Select * from LoginData").ToList();
                // The school has no principal stored yet, so the user goes to the principal page
                // instead of the main tabs.
                Application.Current.MainPage = new NavigationPage(new PrinciplePage());
            }
        }
        #endregion

        #region Change new password 
        /// <summary>
        /// The method returns 200 on success and the server's Status_Code when the server refuses.
        /// Any other outcome returns 500: no network, an HTTP error, an empty JSON object or an
        /// exception. Both passwords are sent as unsalted SHA-256 hashes, and the new one is also
        /// sent encrypted in NewPassP.
        /// </summary>
        public static async Task<int> reset_password(string password, string newpassword)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/ResetPassword");
                    // The udise code comes from the "udise" preference written during login. If it
                    // was never set, the default empty string is encrypted and sent.
                    var content = new StringContent("udise_code=" +
                                                      HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                                                      "&OldPass=" +
                                                      HttpUtility.UrlEncode(AESCryptography.EncryptAES(Models.Sha256Hash.Sha256(password))) +
                                                      "&NewPass=" +
                                                      HttpUtility.UrlEncode(AESCryptography.EncryptAES(Models.Sha256Hash.Sha256(newpassword))) +
                                                      "&NewPassP=" +
                                                      HttpUtility.UrlEncode(AESCryptography.EncryptAES(newpassword)), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, content);
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        // Unlike login, there is no empty-body check here. An empty or non-JSON
                        // reply makes Parse throw, the outer catch shows it, and the method
                        // returns 500.
                        JObject parsed = JObject.Parse(result);
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // If Message or Message_hi is missing from the first Result entry,
                                // ToString throws and the catch shows the top-level Message
                                // instead. 200 is returned either way.
                                try
                                {
                                    if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                                catch (Exception e)
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Message"].ToString(), App.Btn_OK);
                                }
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }

                                // A non-numeric code makes int.Parse throw. The outer catch then
                                // shows the exception, and the method falls through to return 500.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(
                              "OOPs", " " + "Something went wrong with this request please try again!", App.Btn_OK);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(
                                         App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Exception In Reset Password", ex.Message, App.Btn_OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            // Every path that does not return earlier ends here with 500, including the
            // no-internet case and the caught exception.
            return 500;
        }
        #endregion

        #region Register school/ principal
        /// <summary>
        /// Only the first list element is sent. An empty list makes FirstOrDefault return null, and
        /// the first property read throws, which gives the exception alert and 300. The method
        /// returns 200 on success, the server's Status_Code on refusal, and 300 for no network or
        /// any caught exception.
        /// </summary>
        public static async Task<int> RegisterInst(List<InstituteDetails> Listhere)
        {
            // new int() is 0. Each path that reaches the final return sets final first: 300
            // without internet, or the server's code on refusal.
            int final = new int();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int status = 0;
                Exception exception = null;
                try
                {
                    var client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    instituteDetailsDatabase = new InstituteDetailsDatabase();
                    var instituteDetails = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertInstMast");
                    var stateCode = instituteDetails.FirstOrDefault().state_cd;
                    // passwrd and Hpasswrd are sent exactly as the caller supplied them, so this
                    // method hashes nothing itself. The IP address is awaited inline while the
                    // body is built.
                    var content = new StringContent("state_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(stateCode)) +
                        "&dist_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().dist_cd)) +
                        "&blk_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().blk_cd)) +
                        "&udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().udise_code))
                        + "&institution_name=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().institution_name)) +
                        "&institution_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().institution_address)) +
                        "&institution_pin_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().institution_pin_code)) +
                        "&institution_type=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().institution_type)) +
                        "&institution_funded_by=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().institution_funded_by)) +
                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(await GetIPAddress())) + "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().mac_address)) +
                        "&email_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().email_id)) +
                        "&passwrd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().passwrd)) +
                        "&Hpasswrd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().Hpasswrd)) +
                            "&logitude=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().logitude)) +
                            "&latitude=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().latitude)) +
                            "&officeid_genpmis=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(instituteDetails.FirstOrDefault().officeid_genpmis)),
                            Encoding.UTF8, "application/x-www-form-urlencoded");

                    // The HTTP status is not checked; the body is parsed in every case. A reply
                    // that is not JSON, or that has no Result array, throws and ends in the
                    // exception alert with 300 returned.
                    var response = await client.PostAsync(client.BaseAddress, content);
                    var result = await response.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(result);
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        // On success, the submitted udise code and plain password become the only
                        // LoginData row, and the App list is reloaded from that table.
                        loginDataDatabase = new LoginDataDatabase();
                        loginDataDatabase.DeleteLoginData();
                        var loginData = new LoginData();
                        loginData.Udise = instituteDetails.FirstOrDefault().udise_code;
                        loginData.password = instituteDetails.FirstOrDefault().passwrd;
                        loginDataDatabase.AddLoginData(loginData);
                        App.ListLoginData = loginDataDatabase.GetLoginData("Select * from LoginData").ToList();
                        return 200;
                    }
                    else
                    {
                        // The message language follows the same rule as login: "en" or no stored
                        // value shows Message, and any other code shows Message_hi.
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                        // A non-numeric code makes int.Parse throw, which is caught as status 4
                        // and returned as 300.
                        final = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch (OperationCanceledException e)
                {
                    status = 1;
                }
                catch (TimeoutException e)
                {
                    status = 2;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    status = 3;
                }
                catch (Exception ex)
                {
                    status = 4;
                    exception = ex;
                }
                // Every caught exception returns 300 from here. Status 0 means the server refused
                // without an exception, so control falls through to return final.
                switch (status)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 300;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 300;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                            await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 300;
                    case 4:
                        await Application.Current.MainPage.DisplayAlert("Exception In InsertInstMast", exception.Message + "\nSomething went wrong. Please try again!", App.Btn_OK);
                        return 300;
                }
            }
            else
            {
                // Without internet no request is sent, and 300 is returned, the same code used for
                // exceptions.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                final = 300;
            }

            return final;
        }
        #endregion
    }
}
