/*
 * Uploads school safety data to a remote service: staff counts with their uploaded PDFs, one
 * social service entry, and one awareness activity with its photos. Each method checks
 * connectivity, reads only the first element of the given list, AES-encrypts most values,
 * URL-encodes them into one form-urlencoded body, and posts it to App.Method_Name plus an endpoint
 * path. The JSON reply's Result[0].Status_Code decides the return value: 200 on success, the
 * server's code after an alert otherwise, and 300 for any local failure. The methods read the
 * "udise", "ay" and "LanguageCode" preferences, InsertSocialServices also reads
 * App.ListInstituteDetails, and every path may show an alert through Application.Current.MainPage.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Sends the staff summary held in the first list element. An empty list makes
        /// FirstOrDefault return null, so the first property read throws NullReferenceException;
        /// the general catch handles it, shows an alert and returns 300.
        /// </summary>
        public static async Task<int> InsertInstStaff(List<StaffDetails> Listhere)
        {
            // Only the no-internet branch uses this variable, because every path inside the try
            // returns directly.
            int ReturnStatus = 0;
            // Only full Internet access counts; any other NetworkAccess value goes to the else
            // branch and returns 300 without attempting a request.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // No timeout is set, so HttpClient's default applies. When it expires, the
                    // call throws TaskCanceledException, which the OperationCanceledException
                    // catch below handles.
                    var client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    var StaffDetails = Listhere;

                    // The full endpoint URL is stored as BaseAddress and then passed as the
                    // PostAsync target, so no relative path is added later.
                    client.BaseAddress = new Uri(App.Method_Name+"/InsertInstStaff");

                    // Each value is encrypted first and then URL-encoded, so the cipher text
                    // cannot break or add key=value pairs in the form body. A missing "udise"
                    // preference falls back to an empty string and is sent without any check.
                    string udise_code = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string pref_acad_year = "ay";
                    // When the "ay" preference is missing, the year is taken from the date three
                    // months ago. A run in February gives the previous calendar year, and a run
                    // from April onward gives the current one.
                    string acad_year_str = Preferences.Get(pref_acad_year, DateTime.Now.AddMonths(-3).Year.ToString());
                    string academic_yr = HttpUtility.UrlEncode(AESCryptography.EncryptAES(acad_year_str));

                    // Every staff field comes from a fresh FirstOrDefault call on the same list,
                    // so all values describe the first element, and any further elements are
                    // ignored.
                    string total_teaching_staff_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().total_teaching_staff_no));
                    string male_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().male_teaching_st_no));
                    string female_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().female_teaching_st_no));
                    string third_gender_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().third_gender_teaching_st_no));
                    string specially_abled_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().specially_abled_teaching_st_no));
                    string specially_abled_teaching_st_details = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().specially_abled_teaching_st_details));
                    string medication_required_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().medication_required_teaching_st_no));
                    string medication_required_teaching_st_details = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().medication_required_teaching_st_details));
                    
                    string total_non_teaching_staff_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().total_non_teaching_staff_no));
                    string male_non_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().male_non_teaching_st_no));
                    string female_non_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().female_non_teaching_st_no));
                    string third_gender_non_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().third_gender_non_teaching_st_no));
                    string specially_abled_non_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().specially_abled_non_teaching_st_no));
                    string specially_abled_non_teaching_st_details = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().specially_abled_non_teaching_st_details));
                    string medication_required_non_teaching_st_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().medication_required_non_teaching_st_no));
                    string medication_required_non_teaching_st_details = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().medication_required_non_teaching_st_details));
                    
                    // The address is encrypted inline where the body is built, not here, so the
                    // raw value stays available until then.
                    var ip_address = await GetIPAddress();
                    // The MAC address comes from the list element, not from the device, so it is
                    // whatever value the caller stored there.
                    string mac_address = HttpUtility.UrlEncode(AESCryptography.EncryptAES(StaffDetails.FirstOrDefault().mac_address));
                    // The two PDF fields are only URL-encoded, not encrypted, unlike the count and
                    // detail fields above.
                    string TS_Upload_PDF = HttpUtility.UrlEncode(StaffDetails.FirstOrDefault().TS_Upload_PDF);
                    string NS_Upload_PDF = HttpUtility.UrlEncode(StaffDetails.FirstOrDefault().NS_Upload_PDF);

                    // Field names in this string must match the ones the server expects. The
                    // teaching and non-teaching PDFs go out under the keys UploadPDF and
                    // UploadPDF_NT, not under their property names.
                    var data = new StringContent(("udise_code=" + udise_code +"&academic_yr=" + academic_yr + "&total_teaching_staff_no=" + total_teaching_staff_no + "&male_teaching_st_no=" + male_teaching_st_no + "&female_teaching_st_no=" + female_teaching_st_no +
                        "&third_gender_teaching_st_no=" + third_gender_teaching_st_no + "&specially_abled_teaching_st_no=" + specially_abled_teaching_st_no + "&specially_abled_teaching_st_details=" + specially_abled_teaching_st_details +
                        "&medication_required_teaching_st_no=" + medication_required_teaching_st_no + "&medication_required_teaching_st_details=" + medication_required_teaching_st_details + "&total_non_teaching_staff_no=" + total_non_teaching_staff_no +
                        "&male_non_teaching_st_no=" + male_non_teaching_st_no + "&female_non_teaching_st_no=" + female_non_teaching_st_no + "&third_gender_non_teaching_st_no=" + third_gender_non_teaching_st_no +
                        "&specially_abled_non_teaching_st_no=" + specially_abled_non_teaching_st_no + "&specially_abled_non_teaching_st_details=" + specially_abled_non_teaching_st_details + "&medication_required_non_teaching_st_no=" + medication_required_non_teaching_st_no +
                        "&medication_required_non_teaching_st_details=" + medication_required_non_teaching_st_details + "&ip_address="+ HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) +"&mac_address="+ mac_address + "&UploadPDF=" + TS_Upload_PDF + "&UploadPDF_NT=" + NS_Upload_PDF
                        ), Encoding.UTF8, "application/x-www-form-urlencoded");

                    // The HTTP status is not checked before the body is parsed, so an error page
                    // that is not JSON makes JObject.Parse throw, and the general catch returns
                    // 300.
                    string result = await (await client.PostAsync(client.BaseAddress, data)).Content.ReadAsStringAsync();

                    JObject parsed = JObject.Parse(result);

                    // This expects Result to be an array with at least one object holding
                    // Status_Code. Any other shape throws and ends in the general catch. The code
                    // is compared as text.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        // A "LanguageCode" of "en", or no stored value, shows the Message field.
                        // Any other language code shows Message_hi.
                        if (Preferences.Get("LanguageCode", "en") == "en")
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        else
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }
                    // A non-200 server code is passed back as an int, so a server reply of 300
                    // looks the same to the caller as a local failure. A non-numeric Status_Code
                    // makes int.Parse throw, and the general catch returns 300.
                    return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException ex)
                {
                    // The caption and text come from App.LableTextAsync with "Unknown" as the
                    // fallback argument. The same pair is shown for cancellation, timeout and
                    // socket errors.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    // C# requires these specific catches to come before catch (Exception); if the
                    // general catch came first, the code would not compile.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    // Socket failures are reported with the same timeout text, so the user sees
                    // one message for all three kinds of connection problem.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // Any other exception, including parse errors and a null list element, shows
                    // its raw message and maps to 300.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertInstStaff", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // With no internet, the alert is shown and 300 is set, and the method falls
                // through to the final return.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                ReturnStatus = 300;
            }
            return ReturnStatus;
        }

        /// <summary>
        /// Sends the first SocialServices entry together with the institute's state, district and
        /// block codes. Unlike the other two methods, it sends no academic year, IP or MAC address.
        /// </summary>
        public static async Task<int> InsertSocialServices(List<SocialServices> Listhere)
        {
            int ReturnStatus = 0;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new client is created per call with the default timeout, as in
                    // InsertInstStaff.
                    var client = new HttpClient();
                    socialServicesDatabase = new SocialServicesDatabase();

                    client.BaseAddress = new Uri(App.Method_Name+"/InsertSocialServices");

                    string udise_code = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // App.ListInstituteDetails must already hold at least one entry. If it is null
                    // or empty, this line throws, and the general catch returns 300 before any
                    // request is sent.
                    string state = HttpUtility.UrlEncode(AESCryptography.EncryptAES(App.ListInstituteDetails.FirstOrDefault().state_cd));
                    string district_code = HttpUtility.UrlEncode(AESCryptography.EncryptAES(App.ListInstituteDetails.FirstOrDefault().dist_cd));
                    string block_code = HttpUtility.UrlEncode(AESCryptography.EncryptAES(App.ListInstituteDetails.FirstOrDefault().blk_cd));
                    // Only the first list element is read, so a caller that wants several entries
                    // uploaded must call this method once per entry.
                    string ss_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().SSID));
                    string ss_name = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().name));
                    string ss_std = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().std));
                    string ss_tel_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().tel_no));
                    string ss_distance = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().distance));
                    string ss_adm_div = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Listhere.FirstOrDefault().adm_div));

                    // The entry's own values go out under keys with the ss_ prefix, except SSID.
                    // The location codes use the state_cd, dist_cd and blk_cd keys.
                    var data = new StringContent(("udise_code=" + udise_code + "&state_cd=" + state + "&dist_cd=" + district_code + "&blk_cd=" + block_code + "&SSID=" + ss_id + "&ss_name=" +
                        ss_name + "&ss_std=" + ss_std + "&ss_tel_no=" + ss_tel_no + "&ss_distance=" + ss_distance + "&ss_adm_div=" + ss_adm_div
                        ), Encoding.UTF8, "application/x-www-form-urlencoded");
                    // As in InsertInstStaff, the HTTP status is not checked here, so a body that
                    // is not JSON ends in the general catch with 300.
                    string result = await (await client.PostAsync(client.BaseAddress, data)).Content.ReadAsStringAsync();

                    JObject parsed = JObject.Parse(result);

                    // The success test and the message choice below follow the same Result[0]
                    // layout as InsertInstStaff.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        if (Preferences.Get("LanguageCode", "en") == "en")
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        else
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }
                    // The server's own non-200 code is returned after its message is shown. A
                    // non-numeric code throws, and the general catch returns 300.
                    return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    // The alert caption names this method, which is the only way to tell its
                    // failures apart from the other two methods'.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertSocialServices", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                ReturnStatus = 300;
            }
            return ReturnStatus;
        }

        /// <summary>
        /// Sends the first awareness activity with its two photos. It differs from the other
        /// methods by checking the HTTP status before reading the JSON reply.
        /// </summary>
        public static async Task<int> InsertAwarenessActivities(List<AwarenessActivities> Listhere)
        {
            var ReturnStatus = 0;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {

                    var client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    var Details=Listhere;

                    client.BaseAddress = new Uri(App.Method_Name + "/InsertAwarenessActivities");

                    // The key here is udise_cd, while the other two methods send udise_code.
                    string udise_cd = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string pref_acad_year = "ay";
                    // The same three-months-back fallback for the academic year as in
                    // InsertInstStaff.
                    string acad_year_str = Preferences.Get(pref_acad_year, DateTime.Now.AddMonths(-3).Year.ToString());
                    string academic_yr = HttpUtility.UrlEncode(AESCryptography.EncryptAES(acad_year_str));

                    // The conduction date is sent as whatever string the element holds, so its
                    // format is set by the caller.
                    string Awareness_activity_conduction_date = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().Awareness_activity_conduction_date));
                    string conducted_for_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().conducted_for_id));
                    string Strength_of_participants = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().Strength_of_participants));
                    // Photos and their extensions are only URL-encoded, not encrypted. Photo_1 and
                    // photo_2 keep their differing letter case in the form keys.
                    string Photo_1 = HttpUtility.UrlEncode(Details.FirstOrDefault().Photo_1);
                    string photo_2 = HttpUtility.UrlEncode(Details.FirstOrDefault().photo_2);
                    string Extension1 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension1);
                    string Extension2 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension2);

                    var ip_address = await GetIPAddress();
                    string mac_address = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().mac_address));
                    // The awareness_id value is encrypted and sent last in the body.
                    string awareness_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().awareness_id));

                    // The photo fields can make this body large, and it is built in memory as a
                    // single string before sending.
                    var data = new StringContent(("udise_cd=" + udise_cd + "&academic_yr=" + academic_yr + "&Awareness_activity_conduction_date=" +
                    Awareness_activity_conduction_date + "&conducted_for_id=" + conducted_for_id + "&Strength_of_participants=" + Strength_of_participants + "&Photo_1=" + Photo_1 +
                    "&photo_2=" + photo_2 + "&Extension1=" + Extension1 + "&Extension2=" + Extension2 + "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) + "&mac_address=" +
                    mac_address + "&awareness_id=" + awareness_id), Encoding.UTF8, "application/x-www-form-urlencoded");

                    var UploadRecord = await client.PostAsync(client.BaseAddress, data);
                    // A non-success HTTP status shows the status code with a fixed English message
                    // and returns 300, without trying to parse the body.
                    if(!UploadRecord.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, $"Error : {UploadRecord.StatusCode}\n"+"Could not connect to server. Please try again later!", App.Btn_OK);
                        ReturnStatus = 300;
                        return ReturnStatus;
                    }
                    // The body is read only after a success status, so parse failures here come
                    // from a success response that is not valid JSON.
                    string result = await UploadRecord.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(result);

                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        if (Preferences.Get("LanguageCode", "en") == "en")
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        else
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                    }

                    // Non-200 server codes are returned as they are. The caller treats 300 the
                    // same way whether it came from the server or from a local failure.
                    return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"),
                                await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 300;
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Exception InsertAwarenessActivities", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 300;
                }
            }
            else
            {
                // The offline path is the same as in the other two methods: the localized
                // no-internet message and a result of 300.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                ReturnStatus = 300;
            }
            return ReturnStatus;
        }
    }
}
