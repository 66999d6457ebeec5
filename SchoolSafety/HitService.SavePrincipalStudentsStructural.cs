/*
 * Uploads school safety records to a remote service, one method per record type: principal
 * details, student counts and structural mitigation data for a building. Each method needs
 * internet access, or it shows an alert and returns 300. It reads the first item of the given
 * list, encrypts each field with AESCryptography.EncryptAES and posts the fields as a
 * form-urlencoded body to an endpoint under App.Method_Name. The reply must be JSON whose
 * Result[0].Status_Code decides the outcome: "200" returns 200, and any other code shows the
 * server's message in the chosen language and returns that code. Every caught exception shows an
 * alert and returns 300. The UDISE code and academic year come from Preferences, not from the
 * list.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Only the first element of Listhere is sent and any others are ignored. An empty list
        /// makes FirstOrDefault return null, so reading a field throws and the general catch
        /// returns 300 after showing the exception alert. Callers should treat 200 as success and
        /// any other value as a failure that has already been shown to the user.
        /// </summary>
        public static async System.Threading.Tasks.Task<int> RegisterPrinciple(List<InstitutePrinciple> Listhere)
        {
            // Every branch below sets this or returns directly, so a 0 only comes back if the
            // server reports a Status_Code of "0".
            int returnType = 0;
            // Connectivity is checked once, before the request. A connection lost during the post
            // surfaces instead as one of the exceptions caught below.
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                try
                {
                    // The full endpoint URL is stored as BaseAddress and then passed again to
                    // PostAsync, so the request goes to exactly that URL.
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    List<InstitutePrinciple> data = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertInstPrincipal");
                    // Each value is encrypted first and then URL-encoded, because the encrypted
                    // text can hold characters such as '+', '/' or '=' that would corrupt a form
                    // body. The academic year default is the calendar year three months ago, so it
                    // is last year during January to March and the current year from April on.
                    // GetIPAddress is awaited while the string is being built, so a failure there
                    // also ends in the catches below.
                    HttpContent content = new StringContent("udise_code="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&academic_year=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())))
                        + "&principal_name=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().principal_name))
                        + "&principal_email=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().principal_email))
                        + "&mobile_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().mobile_no))
                        + "&std_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().std_code))
                        + "&telephone_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().telephone_no))
                        + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(await GetIPAddress()))
                        + "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().mac_address))
                        + "&sex=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().sex)), Encoding.UTF8, "application/x-www-form-urlencoded");
                    // The body is read whatever the HTTP status is, so a 500 reply with a JSON
                    // body is still handled through Status_Code.
                    var response = await client.PostAsync(client.BaseAddress, content);
                    var jsonrest = await response.Content.ReadAsStringAsync();
                    // A reply that is not JSON makes Parse throw, and a JSON object with no
                    // "Result" array fails on the indexing below. Both reach the general catch and
                    // give 300.
                    JObject parsed = JObject.Parse(jsonrest);
                    // Status_Code is compared as text, so a numeric 200 and a string "200" in the
                    // JSON both match.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        // The language preference defaults to "en". Any other stored code shows
                        // the Message_hi field, and the English Message is shown only for exactly
                        // "en".
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                        // The code is parsed only after the alert, so the user still sees the
                        // message even if a non-numeric code then makes int.Parse throw and the
                        // general catch returns 300.
                        returnType = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch (OperationCanceledException)
                {
                    // HttpClient reports its own timeout as a TaskCanceledException, which derives
                    // from OperationCanceledException, so request timeouts land here. If the label
                    // lookup finds no text it falls back to "Unknown".
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (TimeoutException)
                {
                    // The timeout-style catches must come before the general Exception catch,
                    // because C# rejects a more specific catch placed after a general one.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // Socket failures show the same time-out wording as real timeouts, so the user
                    // cannot tell a refused connection from a slow one.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (Exception r)
                {
                    // The exception message is shown as it is, in English, and it is not looked up
                    // through LableTextAsync.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertInstPrincipal", r.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    returnType = 300;
                }
            }
            else
            {
                // The no-internet path shows its alert before returning, just as the failure paths
                // do, so callers need not show one of their own.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                returnType = 300;
            }
            // This is reached only on failure paths, because success returns 200 from inside the
            // try.
            return returnType;
        }

        /// <summary>
        /// The request and reply handling follow RegisterPrinciple. Only the endpoint, the field
        /// list and the exception alert title differ.
        /// </summary>
        public static async System.Threading.Tasks.Task<int> InsertInstStudents(List<StudentDetails> Listhere)
        {
            int returnType = 0;
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    List<StudentDetails> data = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertInstStudents");

                    // The year key here is academic_yr, not the academic_year used for the
                    // principal endpoint. The UploadPDF value is only URL-encoded, not encrypted,
                    // so it goes to the server exactly as stored in Uploaded_PDF. The counts are
                    // passed to EncryptAES the same way as the text fields, so they are sent as
                    // whatever values the model holds, without any checks here.
                    HttpContent content = new StringContent("udise_code="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())))
                        + "&total_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().total_students_no))
                        + "&male_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().male_students_no))
                        + "&female_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().female_students_no))
                        + "&third_gender_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().third_gender_students_no))
                        + "&NCC=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().NCC))
                        + "&NSS=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().NSS))
                        + "&BSG=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().BSG))
                        + "&specially_abled_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().specially_abled_students_no))
                        + "&specially_abled_students_details=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().specially_abled_students_details))
                        + "&medication_required_students_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().medication_required_students_no))
                        + "&medication_required_students_details=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().medication_required_students_details))
                        + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(await GetIPAddress()))
                        + "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().mac_address))
                        + "&UploadPDF=" + HttpUtility.UrlEncode(data.FirstOrDefault().Uploaded_PDF), Encoding.UTF8, "application/x-www-form-urlencoded");

                    var response = await client.PostAsync(client.BaseAddress, content);
                    var jsonrest = await response.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(jsonrest);
                    // As in RegisterPrinciple, a "200" returns at once without a language-specific
                    // message, so a success shows no alert from this method.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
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
                        // A server code that is not 200 is passed back to the caller. If the
                        // server itself sends 300, the caller cannot tell it from a local failure.
                        returnType = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch (OperationCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (TimeoutException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (Exception r)
                {
                    // The alert title names the endpoint, which helps tell which upload failed
                    // when several run in a row.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertInstStudents", r.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    returnType = 300;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                returnType = 300;
            }
            return returnType;
        }

        /// <summary>
        /// Sends the mitigation record of one building, chosen by building_id from the first list
        /// element. The results and error alerts are the same as in the other two methods.
        /// </summary>
        public static async System.Threading.Tasks.Task<int> Insertstructuredmitigation(List<StructuredMitigation> Listhere)
        {
            int returnType = 0;
            StructuredMitigationDatabase structuredMitigationDatabase = new StructuredMitigationDatabase();
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    List<StructuredMitigation> data = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/Insertstructuredmitigation");


                    // Photo1 is only URL-encoded, like UploadPDF in InsertInstStudents, so an
                    // image string goes to the server unchanged apart from escaping. The device
                    // address is sent under the key GetIPAddress, not ip_address, and this
                    // endpoint gets no mac_address field. The whether_ flags are encrypted as
                    // their stored text, so the server receives whatever values the model holds.
                    HttpContent content = new StringContent("udise_code="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())))
                        + "&building_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().building_id))
                        + "&whether_declared_unsafe=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_declared_unsafe))
                        + "&declaring_unsafe_remarks=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().declaring_unsafe_remarks))
                        + "&whether_resolution_sent_to_sdm=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_resolution_sent_to_sdm))
                        + "&whether_joint_inspection_held_for_declaring_building_unsafe=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_joint_inspection_held_for_declaring_building_unsafe))
                        + "&whether_book_value_assessment_done=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_book_value_assessment_done))
                        + "&whether_dismantling_orders_implemented=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_dismantling_orders_implemented))
                        + "&whether_identified_for_repair=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().whether_identified_for_repair))
                        + "&repair_desc=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().repair_desc))
                        + "&Whether_RVS_is_done=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().Whether_RVS_is_done))
                        + "&Whether_Retrofitting_is_done=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(data.FirstOrDefault().Whether_Retrofitting_is_done))
                        + "&Photo1=" + HttpUtility.UrlEncode(data.FirstOrDefault().Photo1)
                        + "&GetIPAddress=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(await GetIPAddress())), Encoding.UTF8, "application/x-www-form-urlencoded");

                    var response = await client.PostAsync(client.BaseAddress, content);
                    var jsonrest = await response.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(jsonrest);
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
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

                        // Parsing happens after the alert, as in the other methods, so a code that
                        // is not a number still shows its message and then returns 300 through the
                        // general catch.
                        returnType = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch (OperationCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (TimeoutException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    returnType = 300;
                }
                catch (Exception r)
                {
                    // Any exception not caught above, including an empty list or a reply in an
                    // unexpected shape, ends here with 300.
                    await Application.Current.MainPage.DisplayAlert("Exception Insertstructuredmitigation", r.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    returnType = 300;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                returnType = 300;
            }
            // Like the other two methods, this returns 200 only through the early return in the
            // try. Every other path returns the server's code or 300.
            return returnType;
        }
    }
}
