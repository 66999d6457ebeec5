/*
 * Sends four kinds of school-safety records to a remote web service as URL-encoded form posts: IEC
 * master entries, disaster severity entries, non-structural mitigation entries and DM kit
 * equipment entries. Each method checks for internet access and reads the school code from
 * Preferences; three of them also read the academic year. Each takes the first item of the given
 * list, passes most fields through AESCryptography.EncryptAES, URL-encodes them and posts them to
 * App.Method_Name plus an endpoint name. The reply is parsed as JSON: a Status_Code of 200 in the
 * first element of its Result array returns 200, and any other code shows the server message and
 * returns that code. Local failures, from no network to exceptions, show an alert and return 300,
 * so callers only see an int.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace SchoolSafety
{
    public partial class HitService
    {
        #region INSERT IIECMASTER DATA     

        /* IECMaster Details*/

        static public async Task<int> InsertIECMaster(List<IECMaster> Listhere)
        {
            // Nothing is sent without internet access; the else branch shows the no-internet
            // message and returns 300.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new HttpClient is created for every call with default settings, so the
                    // default timeout applies. A timeout surfaces as a cancellation exception,
                    // which is handled below.
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    var listIECMaster = Listhere;
                    // The full endpoint URL is stored as BaseAddress and later passed straight to
                    // PostAsync. App.Method_Name must therefore form an absolute URI, or the Uri
                    // constructor throws and the general catch returns 300.
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertIECMaster");
                    var UDCODE = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // When no "ay" preference is stored, the year of the date three months back is
                    // used. In February this gives the previous year; from April on it gives the
                    // current year.
                    var year = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // Only the first list element is sent. An empty list makes FirstOrDefault
                    // return null, so the property access throws and the general catch shows the
                    // exception text and returns 300.
                    var seventassess = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().Remarks));
                    var idCorrections = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().IECId));
                    // Extension and UploadPDF are only URL-encoded, without EncryptAES, unlike the
                    // other fields.
                    var updated_by = HttpUtility.UrlEncode(listIECMaster.FirstOrDefault().Extension);
                    var Ipaddress = HttpUtility.UrlEncode(listIECMaster.FirstOrDefault().UploadPDF);
                    // GetIPAddress is awaited before the body is built. Its result is encrypted
                    // like the other fields and sent as ip_address.
                    var ipAddress = await GetIPAddress();
                    // The body is built by joining strings, so each value must be URL-encoded
                    // first. An unencoded '&', '=' or '+' in the encrypted text would split fields
                    // or change their values when the server decodes the form.
                    var content = new StringContent("udise_code=" + UDCODE + "&academic_yr=" + year + "&Remarks=" + seventassess + "&IECId=" + idCorrections + "&Extension=" + updated_by + "&UploadPDF=" + Ipaddress + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipAddress)) + "&Mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES("")), Encoding.UTF8, "application/x-www-form-urlencoded");
                    // The HTTP status of the reply is not checked. Whatever body comes back, even
                    // with an error status, is read and handed to the JSON parsing below.
                    var response = await (await client.PostAsync(client.BaseAddress, content)).Content.ReadAsStringAsync();
                    
                    // An empty body returns 300 to the caller without any alert. The other three
                    // methods pass an empty body straight to JObject.Parse, which throws and
                    // reaches their general catch.
                    if (!string.IsNullOrEmpty(response))
                    {
                        JObject parsed = JObject.Parse(response);
                        // The server reports its outcome as a string in Result[0].Status_Code. If
                        // the Result array or a field is missing, this indexing throws and the
                        // general catch returns 300.
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            return 200;
                        }

                        // The alert text follows the stored LanguageCode. "en", or no stored
                        // value, uses Message; any other code uses Message_hi.
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                        // The server's own status code is returned after the alert, so callers can
                        // receive values other than 200 and 300. A non-numeric code makes
                        // int.Parse throw, and the general catch returns 300.
                        return int.Parse((parsed["Result"][0]["Status_Code"].ToString()));
                    }
                    else
                    {
                        return 300;
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation, timeout and socket errors all show the same time-out alert.
                    // Its title and text come from App.LableTextAsync, with "Unknown" as the
                    // fallback.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // Any other exception, including parse errors and the null reference from an
                    // empty list, shows its message under a title that names this method.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertIECMaster", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // Being offline returns the same 300 as the failure cases, so callers can't tell
                // it apart from a server or parse failure by the return value.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 300;
            }
        }
        #endregion
        #region INSERT Disaster Severity DATA   


        /// <summary>
        /// Posts the first DisasterSeverity entry to InsertDisasterSeverity. Unlike the other
        /// methods it sends no academic year, names the school code field udise_cd, and sends the
        /// addresses as ip_address and mac_address.
        /// </summary>
        static public async Task<int> InsertDisasterSeverity(List<DisasterSeverity> Listhere)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    var listIECMaster = Listhere;
                    // This endpoint path is built the same way as in InsertIECMaster, so the same
                    // absolute-URI requirement applies.
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertDisasterSeverity");
                    var UDCODE = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // Each field is encrypted and then URL-encoded. As in InsertIECMaster, an
                    // empty list throws here and ends in the general catch with 300.
                    var disaster_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().disaster_id));
                    var dis_severity_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().dis_severity_id));
                    var Previous_occurance_dt = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().Previous_occurance_dt));
                    var Total_Casulties_reported_pr_occ = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().Total_Casulties_reported_pr_occ));
                    var Previous_occurance_desciption = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().Previous_occurance_desciption));
                    var Whether_Institute_Affected = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().Whether_Institute_Affected));

                    // The address lookup runs only after every record field has been read, so an
                    // empty list fails before any lookup takes place.
                    var ipaddess = await GetIPAddress();

                    // The keys in this body are the parameter names the server reads, spelling
                    // included, so renaming one here stops the server from receiving that value.
                    var content = new StringContent("udise_cd=" + UDCODE + "&disaster_id=" + disaster_id +
                        "&dis_severity_id=" + dis_severity_id + "&Previous_occurance_dt=" + Previous_occurance_dt
                        + "&Total_Casulties_reported_pr_occ=" + Total_Casulties_reported_pr_occ + "&Previous_occurance_desciption=" + Previous_occurance_desciption +
                        "&Whether_Institute_Affected=" + Whether_Institute_Affected
                        + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipaddess)) + "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES("")), Encoding.UTF8, "application/x-www-form-urlencoded");

                    var response = await (await client.PostAsync(client.BaseAddress, content)).Content.ReadAsStringAsync();
                    // There is no empty-body check here. An empty reply makes JObject.Parse throw,
                    // and the general catch turns that into an alert and 300.
                    JObject parsed = JObject.Parse(response);
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }
                    // The result follows the same rule as the IEC upload: 200 on success,
                    // otherwise the localized server message is shown and the parsed status code
                    // is returned.
                    return int.Parse((parsed["Result"][0]["Status_Code"].ToString()));
                }
                catch (OperationCanceledException ex)
                {
                    // Time-out, cancellation and socket failures share one localized alert and
                    // return 300, the same as in the other uploads.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // The alert title names this method, so an exception here can be told apart
                    // from one raised by the other uploads.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertDisasterSeverity", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // Without internet access the request is never built, and the caller gets 300.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 300;
            }
        }
        #endregion
        #region INSERT Non_structuredmitigation DATA       

        /// <summary>
        /// Posts the first Non_StructuredMitigation entry to Insertnon_structuredmitigation,
        /// together with the school code and academic year.
        /// </summary>
        static public async Task<int> Insertnon_structuredmitigation(List<Non_StructuredMitigation> Listhere)
        {
            Non_StructuredMitigationDatabase non_StructuredMitigationDatabase = new Non_StructuredMitigationDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    var listIECMaster = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/Insertnon_structuredmitigation");
                    var UDCODE = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // Uses the same academic year fallback as InsertIECMaster: the stored "ay"
                    // value, otherwise the year of the date three months back.
                    var year = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    var building_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().building_id));
                    var floor_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().floor_id));
                    // The record's dp_area_id is sent under the form key dp_area_id, and
                    // falling_hazards_Details (capital D) is read into the lowercase local used
                    // two lines below.
                    var dp_area_id1 = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().dp_area_id));
                    var AreaDetails = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().AreaDetails));
                    var falling_hazards_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().falling_hazards_id));
                    var falling_hazards_details = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().falling_hazards_Details));
                    var whether_non_structural_mitigation_action_taken = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().whether_non_structural_mitigation_action_taken));
                    var non_structural_mitigation_action_taken_description = HttpUtility.UrlEncode(AESCryptography.EncryptAES(listIECMaster.FirstOrDefault().non_structural_mitigation_action_taken_description));
                    // Photo1 is only URL-encoded, without EncryptAES, so it reaches the server as
                    // stored in the record. A large value makes the form body equally large.
                    var Photo1 = HttpUtility.UrlEncode(listIECMaster.FirstOrDefault().Photo1);
                    var ipAddress = await GetIPAddress();


                    // This upload and the DM kit upload send the client address under the key
                    // GetIPAddress, while the other two use ip_address. Each key must match what
                    // its endpoint reads.
                    var content = new StringContent("udise_code=" + UDCODE + "&academic_yr=" + year + "&building_id=" + building_id +
                        "&floor_id=" + floor_id + "&dp_area_id=" + dp_area_id1 + "&AreaDetails=" + AreaDetails + "&falling_hazards_id=" + falling_hazards_id +
                        "&falling_hazards_Details=" + falling_hazards_details + "&whether_non_structural_mitigation_action_taken=" + whether_non_structural_mitigation_action_taken + "&non_structural_mitigation_action_taken_description=" + non_structural_mitigation_action_taken_description
                        + "&Photo1=" + Photo1 + "&GetIPAddress=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipAddress)), Encoding.UTF8, "application/x-www-form-urlencoded");

                    // As in the other methods, the reply body is read whatever the HTTP status and
                    // then parsed as JSON.
                    var response = await (await client.PostAsync(client.BaseAddress, content)).Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(response);
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }

                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }
                    // Non-200 server codes come back parsed from the reply after the localized
                    // message has been shown. A non-numeric code ends in the general catch with
                    // 300.
                    return int.Parse((parsed["Result"][0]["Status_Code"].ToString()));
                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // Any other exception, such as the null reference from an empty list or
                    // invalid JSON, is shown with this method's name and returns 300.
                    await Application.Current.MainPage.DisplayAlert("Exception Insertnon_structuredmitigation", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // The offline path shows the localized no-internet message and returns 300.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 300;
            }
        }
        #endregion

        #region INSERT PDM_EquipmentsDetails DATA       

        /// <summary>
        /// Posts the first DM_EquipmentsDetails entry to InsertDMKITEquipments_details, with the
        /// school code and academic year. It is the only upload here that takes the MAC address
        /// from the record itself.
        /// </summary>
        static public async Task<int> InsertDMKITEquipments_details(List<DM_EquipmentsDetails> Listhere)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertDMKITEquipments_details");
                    var UDCODE = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    var year = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // Listhere is read directly for each field. An empty list makes FirstOrDefault
                    // return null, so the first property access throws into the general catch,
                    // which returns 300.
                    var buiding_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().buiding_id));
                    var floor_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().floor_id));
                    var dmkitid = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().dmkitid));
                    var person_in_charge = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().person_in_charge));
                    var available = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().available));
                    // The record fields, quantity and the yes/no style values alike, all go
                    // through EncryptAES and URL-encoding, so the server receives every one of
                    // them in encrypted form.
                    var quantity = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().quantity));
                    var whether_working = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().whether_working));
                    var need_repair = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().need_repair));
                    var location_on_floor = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().location_on_floor));
                    var remarks = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().remarks));

                    var ipaddess = await GetIPAddress();

                    // The record's mac_address is encrypted and sent under GetMacAddress. This is
                    // the only upload here that reads it from the first record; the IEC master and
                    // disaster uploads encrypt an empty string instead.
                    var content = new StringContent("udise_code=" + UDCODE + "&academic_yr=" + year +
                        "&buiding_id=" + buiding_id + "&floor_id=" + floor_id + "&dmkitid=" + dmkitid +
                        "&person_in_charge=" + person_in_charge + "&available=" + available + "&quantity=" + quantity
                        + "&whether_working=" + whether_working + "&need_repair=" + need_repair + "&location_on_floor=" + location_on_floor +
                        "&remarks=" + remarks + "&GetIPAddress=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipaddess))
                        + "&GetMacAddress=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().mac_address)), Encoding.UTF8, "application/x-www-form-urlencoded");

                    // The request is posted to the same full URL stored in BaseAddress, and the
                    // reply body is read without checking the HTTP status.
                    var response = await (await client.PostAsync(client.BaseAddress, content)).Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(response);
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    if (Preferences.Get("LanguageCode", "en") == "en")
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }
                    // Returns the server's numeric status after the alert, following the same rule
                    // as the other uploads.
                    return int.Parse((parsed["Result"][0]["Status_Code"].ToString()));
                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // Unhandled errors show this method's name with the exception message and
                    // return 300.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertDMKITEquipments_details", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // Being offline gives the same 300 as every failure path, so callers can't tell
                // the two apart by the return value.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 300;
            }
        }
        #endregion

    }
}
