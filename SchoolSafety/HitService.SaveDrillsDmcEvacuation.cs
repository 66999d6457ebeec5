/*
 * Posts three kinds of record to a web service, each to its own endpoint under App.Method_Name:
 * the first entry of a MockDrill list, the first entry of a DMCMembers list, and a single
 * evacuation plan photo. Each method checks for internet access, reads the udise and ay
 * preferences, encrypts most values with AESCryptography.EncryptAES, and URL-encodes them into a
 * form-urlencoded body that a new HttpClient posts. If the first Result entry of the JSON reply
 * has Status_Code "200", the method returns 200 without an alert. Any other server code is shown
 * to the user in English or from Message_hi and returned as an int. Connectivity loss, HTTP errors
 * and exceptions show an alert and return 300.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Text;
using Xamarin.Essentials;
namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Only the first MockDrill in the list is sent and the rest are ignored. The result is 200
        /// on success, the server's own Status_Code when the server rejects the record, or 300 when
        /// the failure happens on the device or in transport.
        /// </summary>
        public static async Task<int> InsertDrillsDetails(List<MockDrill> Listhere)
        {
            // Assigned only after a non-200 reply has been parsed and shown to the user. Every
            // other path through the try block returns directly.
            int ReturnValue;
            // Without internet, no request is built at all. The no_internet_msg text is shown and
            // 300 is returned at the end of the method.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {

                    // A new client is created on each call. BaseAddress holds the full endpoint
                    // URI, and PostAsync is later given that same URI.
                    HttpClient client = new HttpClient();
                    List<MockDrill> Details = Listhere;

                    client.BaseAddress = new Uri(App.Method_Name + "/InsertDrillsDetails");
                    // The udise preference defaults to an empty string and is encrypted before it
                    // is URL-encoded, like most fields.
                    string udise = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // When no ay preference is stored, the default is the year of the date three
                    // months ago. Runs in January, February or March therefore send the previous
                    // calendar year, and runs from April onward send the current year.
                    string ay = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // FirstOrDefault is evaluated again for every field and gives the same first
                    // element each time. On an empty list it returns null, so the property read
                    // throws and the general catch returns 300.
                    string drill_date = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().drill_date));
                    string NOS = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().No_of_participating_students));
                    string NOT = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().No_of_participating_teachers));
                    string NOP = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().No_of_participating_no_teaching_staff));
                    string Step = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().Steps_taken_before));
                    string sugg = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().Suggestions_for_improvement));
                    // The photos and their extensions are only URL-encoded, not encrypted. The
                    // encoding stops '&', '=' or '+' inside the data from breaking the form body.
                    string Photo1 = HttpUtility.UrlEncode(Details.FirstOrDefault().photo1);
                    string Photo2 = HttpUtility.UrlEncode(Details.FirstOrDefault().photo2);
                    string Photo3 = HttpUtility.UrlEncode(Details.FirstOrDefault().photo3);
                    string photo_ex1 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension1);
                    string photo_ex2 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension2);
                    string photo_ex3 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension3);
                    // The address returned here is encrypted and encoded inline in the body below.
                    string ip_address = await GetIPAddress();
                    // The body is built by hand in form-urlencoded form, so every value has to be
                    // encoded before it is added. Mac_address is sent present but empty.
                    var content = new StringContent("udise_cd=" + udise + "&academic_yr=" + ay + "&drill_date=" + drill_date + "&No_of_participating_students=" + NOS + "&No_of_participating_teachers=" + NOT + "&No_of_participating_no_teaching_staff=" + NOP + "&Steps_taken_before=" + Step + "&Suggestions_for_improvement=" + sugg +
                        "&photo1=" + Photo1 + "&photo2=" + Photo2 + "&photo3=" + Photo3 + "&Extension1=" + photo_ex1 + "&Extension2=" + photo_ex2 + "&Extension3=" + photo_ex3 + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) + "&Mac_address=" +
                        "&drills_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().drill_id)) +
                        "&contact_person_name=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().contact_person_name)) +
                        "&email_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().email_id)) +
                        "&std_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().std_code)) +
                        "&tel_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().tel_no)) +
                        "&is_count_after_evacuation=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().is_count_after_evacuation)) +
                        "&is_debriefing_done=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().is_debriefing_done)) +
                        "&OtherActivities=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().OtherActivities))
                        + "", Encoding.UTF8, "application/x-www-form-urlencoded");

                    // Posts to the endpoint stored in BaseAddress.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    // A non-success HTTP status never reaches JSON parsing. The user sees the
                    // status code, and 300 is returned.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", response.StatusCode), App.Btn_OK);
                        return 300;
                    }
                    var resultcontent = await response.Content.ReadAsStringAsync();
                    // The reply is expected to hold a Result array whose first object carries
                    // Status_Code, Message and Message_hi. If Result or its first entry is
                    // missing, the indexer chain throws and the general catch returns 300.
                    JObject parsed = JObject.Parse(resultcontent);
                    // The value is compared as text, so a numeric 200 and a string "200" both
                    // match. Success shows no alert.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    // The preference defaults to "en", so an unset language gets Message. Any
                    // other code, whatever it is, gets Message_hi.
                    if (Preferences.Get("LanguageCode", "en") == "en")
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    else
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    // For example, a Status_Code of "500" returns 500. A non-numeric code makes
                    // int.Parse throw after the message has already been shown, and the general
                    // catch then returns 300.
                    ReturnValue = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException oce)
                {
                    // HttpClient reports its own request timeout as TaskCanceledException, which
                    // derives from OperationCanceledException, so timed-out posts land here. The
                    // alert shows the time_out texts from App.LableTextAsync.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException exTimeout)
                {
                    // Shows the same time-out alert as the cancellation case.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException exSocket)
                {
                    // A SocketException caught here gets the time-out alert as well, not a
                    // separate connection message.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // This catch-all has to stay after the specific catches, because C# rejects a
                    // specific catch that follows it. It shows the raw exception message.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertDrillsDetails", "" + ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
                // Reached only after a non-200 server reply has been shown, so ReturnValue holds
                // the parsed server code.
                return ReturnValue;
            }
            // Connectivity is checked only once, before the request, so a connection lost later is
            // handled by the catch blocks.
            await Application.Current.MainPage.DisplayAlert(App.AppName, "" + await App.LableTextAsync("common", "no_internet_msg", "Unknown") + "", App.Btn_OK);
            ReturnValue = 300;
            return ReturnValue;
        }
        /// <summary>
        /// Only the first DMCMembers entry is sent, in the same request, reply and return-code
        /// pattern as InsertDrillsDetails: 200, a server code, or 300.
        /// </summary>
        public static async Task<int> InsertDMCMembers(List<DMCMembers> Listhere)
        {
            int ReturnValue;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {

                    HttpClient client = new HttpClient();
                    List<DMCMembers> Details = Listhere;

                    client.BaseAddress = new Uri(App.Method_Name + "/InsertDMCMembers");
                    // This endpoint takes the school code under the key udise_code, while the
                    // other two methods use udise_cd.
                    string udise = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // Uses the same three-months-back year default when no ay preference is
                    // stored.
                    string ay = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // An empty list makes this first property read throw, so the general catch
                    // returns 300 before anything is posted.
                    string name_member = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().name_member));
                    string member_desg_cd = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().member_desg_cd));
                    string member_description = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().member_description));
                    string mobile_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().mobile_no));
                    string std_cd = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().std_cd));
                    string telephone_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().telephone_no));
                    string email_address = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().email_address));
                    // dmcid is encrypted like the contact fields.
                    string dmcid = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().dmcid));

                    string ip_address = await GetIPAddress();
                    // Mac_address is sent as an empty value.
                    var content = new StringContent("udise_code=" + udise + "&academic_yr=" + ay + "&name_member=" + name_member + "&member_desg_cd=" + member_desg_cd + "&member_description=" + member_description + "&mobile_no=" + mobile_no + "&std_cd=" + std_cd + "&telephone_no=" + telephone_no + "&email_address=" + email_address + "&dmcid=" + dmcid +
                         "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) + "&Mac_address="
                        + "", Encoding.UTF8, "application/x-www-form-urlencoded");

                    // Posts the member form to the InsertDMCMembers URI held in BaseAddress.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    // Any non-success HTTP status returns 300 without reading the body.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", response.StatusCode), App.Btn_OK);
                        return 300;
                    }
                    var resultcontent = await response.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(resultcontent);
                    // The text comparison accepts the code whether the JSON holds it as a number
                    // or as a string.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    // The message field is chosen by the stored language code, with English as the
                    // default.
                    if (Preferences.Get("LanguageCode", "en") == "en")
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    else
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    // Returns the server's code as an int. If the code is not numeric, the throw
                    // is caught by the general catch and the result becomes 300.
                    ReturnValue = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException oce)
                {
                    // Covers HttpClient timeouts, which surface as TaskCanceledException.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException exTimeout)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException exSocket)
                {
                    // Socket errors get the same time-out wording.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // The title names this method so the alert shows which upload failed.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertDMCMembers", "" + ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
                return ReturnValue;
            }
            // With no internet, the user is alerted and nothing is posted.
            await Application.Current.MainPage.DisplayAlert(App.AppName, "" + await App.LableTextAsync("common", "no_internet_msg", "Unknown") + "", App.Btn_OK);
            ReturnValue = 300;
            return ReturnValue;
        }
        /// <summary>
        /// Takes one photo and its extension directly instead of a list, so there is no empty-list
        /// case. A null photo or extension is passed straight to UrlEncode.
        /// </summary>
        public static async Task<int> InsertEvacuationPlan(string photo, string extension)
        {
            int ReturnValue;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();

                    // A fresh client is created per call, targeting the InsertEvacuationPlan
                    // endpoint.
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertEvacuationPlan");

                    string udise = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // If ay is unset, January to March fall back to the previous year, as in the
                    // other two methods.
                    string ay = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));

                    // The photo and extension are URL-encoded but not encrypted, like the drill
                    // photos.
                    string Photo1 = HttpUtility.UrlEncode(photo);
                    string photo_ex1 = HttpUtility.UrlEncode(extension);

                    string ip_address = await GetIPAddress();
                    // The key here is lowercase mac_address, and its value is the encrypted and
                    // encoded empty string. The other two methods send Mac_address with no value
                    // at all.
                    var content = new StringContent("udise_cd=" + udise + "&academic_yr=" + ay + "&photo=" + Photo1 + "&Extension=" + photo_ex1 +
                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) + "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(""))
                        + "", Encoding.UTF8, "application/x-www-form-urlencoded");

                    // Posts the photo form to the URI in BaseAddress.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", response.StatusCode), App.Btn_OK);
                        return 300;
                    }
                    var resultcontent = await response.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(resultcontent);
                    // A Status_Code of "200" returns 200 without showing any message.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    // Picks Message or Message_hi, with the same rule as the other methods.
                    if (Preferences.Get("LanguageCode", "en") == "en")
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    else
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    // Passes the server's code back to the caller. A non-numeric code ends in the
                    // general catch with 300.
                    ReturnValue = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException oce)
                {
                    // Time-outs raised by HttpClient cancellation show the localized time-out
                    // texts.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException exTimeout)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException exSocket)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), "" + await App.LableTextAsync("common", "time_out_msg", "Unknown") + "", App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // Any remaining exception shows its message under a title naming this method,
                    // and the method returns 300.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertEvacuationPlan", "" + ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
                return ReturnValue;
            }
            // Without internet, the no-internet text is shown and nothing is uploaded.
            await Application.Current.MainPage.DisplayAlert(App.AppName, "" + await App.LableTextAsync("common", "no_internet_msg", "Unknown") + "", App.Btn_OK);
            ReturnValue = 300;
            return ReturnValue;
        }
    }
}
