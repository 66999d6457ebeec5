/*
 * Four static async methods each fetch one data set for the stored school code and academic year
 * and mirror it into a local table. Each one checks connectivity, then POSTs a form body whose two
 * values are AES-encrypted and URL-encoded to an endpoint under App.Method_Name, and parses the
 * JSON reply. When the first entry of the reply's Result array carries Status_Code "200", the
 * method clears its table and refills it from one named array in the reply. Every failure path
 * shows an alert on the main page, and callers receive only an integer code. GetInstStaff and
 * GetSocialServices assign the shared static fields staffDetailsDatabase and
 * socialServicesDatabase, while the other two work on local database objects.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Net;
using System.Web;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Returns 200 once the forms-not-filled table has been cleared and refilled. It returns
        /// 500 on an HTTP error status, a server Status_Code other than "200", any caught
        /// exception, or no internet. It returns 300 only when the reply parses to an empty JSON
        /// object.
        /// </summary>
        public static async Task<int> forms_not_filled()
        {
           
            // The database object is created before the connectivity check, so it is constructed
            // even on the offline path, where it is never used.
            FormsNotFilled_Database database= new FormsNotFilled_Database();
            // Only full internet access counts as online; any other NetworkAccess value skips the
            // request and falls through to the localized no-internet alert and a return of 500.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A fresh HttpClient is made on every call. Its BaseAddress holds the complete
                    // endpoint URL, which is then passed straight to PostAsync as the request
                    // address.
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/forms_not_filled");
                    // Both values are encrypted and then URL-encoded, so any '&', '=' or '+' in
                    // the encrypted text cannot split or corrupt the form fields. If no "ay"
                    // preference is stored, the year of the date three months ago is used: in
                    // February of a year Y this gives November of Y-1 and so "Y-1", while from
                    // April onward it gives "Y".
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response_gifts = await client.PostAsync(client.BaseAddress, content);
                    // For a non-success HTTP status the body is never read. The alert shows the
                    // status code, and the method returns 500.
                    if (!response_gifts.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, (response_gifts.StatusCode) + "-Unable to connect server" + "\n" + "Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        string str_jsonResult = await response_gifts.Content.ReadAsStringAsync();
                        // JObject.Parse throws if the body is not a JSON object, for example an
                        // array or HTML. The general catch below handles that case and returns
                        // 500.
                        JObject parsed = JObject.Parse(str_jsonResult);
                        // HasValues is false only for an object with no properties, such as "{}".
                        // That case leads to the "OOPs" alert and the 300 return further down.
                        if (parsed.HasValues)
                        {
                            // The status is read from the first element of the Result array and
                            // compared as a string, so a numeric 200 also matches once it is
                            // converted with ToString. A missing Result property or an empty array
                            // throws, which lands in the general catch.
                            if ((parsed["Result"][0]["Status_Code"]).ToString() == "200")
                            {
                                // The table is cleared only after the server has reported success,
                                // so failed calls leave the old rows in place. An exception thrown
                                // later in the loop leaves the table empty or only partly
                                // refilled.
                                database.DeleteFormsNotFilled();

                                // All top-level properties are scanned, and the key is trimmed
                                // before the comparison. If no FormsNotFilled property exists, the
                                // table stays empty and the method still returns 200.
                                foreach (KeyValuePair<String, JToken> pair in parsed)
                                {
                                    if (pair.Key.Trim() == "FormsNotFilled")
                                    {
                                        FormsNotFilled formsNotFilled = new FormsNotFilled();
                                        foreach (JToken jitem in pair.Value)
                                        {
                                            // int.Parse throws on a non-integer ID. Because the
                                            // table has already been cleared at that point, the
                                            // general catch returns 500 with the table left partly
                                            // filled.
                                            formsNotFilled.ID = int.Parse((jitem["ID"]).ToString());
                                            formsNotFilled.nfilled = (jitem["nfilled"]).ToString();
                                            
                                            database.AddFormsNotFilled(formsNotFilled);
                                        }
                                    }
                                }

                                return 200;
                            }
                            else
                            {
                                // Any LanguageCode other than "en" shows the server's Message_hi
                                // text instead of Message. With no preference stored, the code
                                // defaults to "en".
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message"]).ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message_hi"]).ToString(), App.Btn_OK);
                                }

                                return 500;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        }
                    }
                    // This line is reached only after the empty-object alert, because every other
                    // branch inside the try has already returned.
                    return 300;
                }
                catch (OperationCanceledException t_ex)
                {
                    // HttpClient reports its own time-outs as TaskCanceledException, which derives
                    // from OperationCanceledException, so request time-outs are caught here. The
                    // alert title and text come from App.LableTextAsync under the "common"
                    // section.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException t_ex)
                {
                    // Socket-level failures are shown with the same time-out title and message as
                    // the cancellation and time-out cases.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other exception, including JSON parsing or field conversion errors,
                    // shows its raw message under a title that names this method.
                    await Application.Current.MainPage.DisplayAlert("Exception forms_not_filled", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            return 500;
        }
        /// <summary>
        /// Follows the same flow as forms_not_filled, but fills the progress-value table from the
        /// ProgressbarCount array. Unlike forms_not_filled, an empty JSON object makes it return
        /// 500 instead of 300.
        /// </summary>
        public static async Task<int> Progress_bar_percentage()
        {
            Progress_Value_Database database= new Progress_Value_Database();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/Progress_bar_percentage");
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response_gifts = await client.PostAsync(client.BaseAddress, content);
                    if (!response_gifts.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, (response_gifts.StatusCode) + "-Unable to connect server" + "\n" + "Please try again!", App.Btn_OK);
                        return 500;
                   }
                    else
                    {
                        // Any text that is not a JSON object makes JObject.Parse throw here, and
                        // the general catch then returns 500.
                        string str_jsonResult = await response_gifts.Content.ReadAsStringAsync();
                        JObject parsed = JObject.Parse(str_jsonResult);
                        if (parsed.HasValues)
                        {
                            if ((parsed["Result"][0]["Status_Code"]).ToString() == "200")
                            {
                                // Existing progress rows are removed only after the "200" status
                                // check has passed.
                                database.DeleteProgress_Value();

                                foreach (KeyValuePair<String, JToken> pair in parsed)
                                {
                                    // The key is trimmed before it is compared. If the reply has
                                    // no ProgressbarCount property, the table stays empty and the
                                    // method still returns 200.
                                    if (pair.Key.Trim() == "ProgressbarCount")
                                    {
                                        Progress_Value progress_Value = new Progress_Value();
                                        foreach (JToken jitem in pair.Value)
                                        {
                                            // Each item's Msg must parse as an integer. A missing
                                            // Msg or a non-numeric value throws after the table
                                            // has been cleared and ends in the general catch with
                                            // 500.
                                            progress_Value.Msg = int.Parse((jitem["Msg"]).ToString());
                                            database.AddProgress_Value(progress_Value);
                                        }
                                    }
                                }

                                return 200;
                            }
                            else
                            {
                                // As in the other methods, the alert text comes from Message when
                                // the language is "en" and from Message_hi for any other language
                                // code.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message"]).ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message_hi"]).ToString(), App.Btn_OK);
                                }

                                return 500;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        }
                    }
                    // This line is reached only after the empty-object alert; every other path
                    // inside the try has already returned.
                    return 500;
                }
                catch (OperationCanceledException t_ex)
                {
                    // Cancellations, which include HttpClient time-outs, show the localized
                    // time-out alert and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title names this method, so its exceptions can be told apart from
                    // those of the sibling methods.
                    await Application.Current.MainPage.DisplayAlert("Exception Progress_bar_percentage", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            return 500;
        }
        /// <summary>
        /// Replaces the cached staff details for the school with the server's staffDATA rows. On a
        /// non-"200" server status it returns that status code parsed as an integer rather than a
        /// fixed 500. The output variable only carries the 500 result for the empty-reply and
        /// offline paths.
        /// </summary>
        public static async Task<int> GetInstStaff()
        {
            int output = 0;
            // This assigns the shared static field rather than a local variable, so each call
            // replaces the instance held there.
            staffDetailsDatabase = new StaffDetailsDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/GetInstStaff");
                    // The year field here is named academic_year, while the first two methods send
                    // academic_yr. The values are encrypted and encoded in the same way.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_year=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response_gifts = await client.PostAsync(client.BaseAddress, content);
                    if (!response_gifts.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, (response_gifts.StatusCode) + " Failed to connect to server" + "\n" + " Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        string str_jsonResult = await response_gifts.Content.ReadAsStringAsync();
                        JObject parsed = JObject.Parse(str_jsonResult);
                        // A reply of "{}" has no values, so it skips to the "OOPs" alert and
                        // output is set to 500.
                        if (parsed.HasValues)
                        {
                            if ((parsed["Result"][0]["Status_Code"]).ToString() == "200")
                            {
                                // Staff rows are cleared only after the success status has been
                                // confirmed.
                                staffDetailsDatabase.DeleteStaffDetails();
                                foreach (KeyValuePair<String, JToken> pair in parsed)
                                {
                                    // Unlike the first two methods, this key is matched exactly,
                                    // without trimming. A reply without staffDATA leaves the table
                                    // empty and still returns 200.
                                    if (pair.Key == "staffDATA")
                                    {
                                        foreach (JToken pair1 in pair.Value)
                                        {
                                            // A new StaffDetails object is created for each array
                                            // item, so every inserted row is a separate instance.
                                            StaffDetails staffDetails = new StaffDetails();
                                            // Every field is copied as text through ToString. A
                                            // missing property gives a null token, so the call
                                            // throws and the general catch returns 500 after the
                                            // table has already been cleared.
                                            staffDetails.institution_name =(pair1["institution_name"]).ToString();
                                            staffDetails.udise_code = (pair1["udise_code"]).ToString();
                                            staffDetails.academic_yr = (pair1["academic_yr"]).ToString();
                                            staffDetails.total_teaching_staff_no = (pair1["total_teaching_staff_no"]).ToString();
                                            staffDetails.male_teaching_st_no = (pair1["male_teaching_st_no"]).ToString();
                                            staffDetails.female_teaching_st_no = (pair1["female_teaching_st_no"]).ToString();
                                            staffDetails.third_gender_teaching_st_no = (pair1["third_gender_teaching_st_no"]).ToString();
                                            staffDetails.specially_abled_teaching_st_no = (pair1["specially_abled_teaching_st_no"]).ToString();
                                            staffDetails.specially_abled_teaching_st_details = (pair1["specially_abled_teaching_st_details"]).ToString();
                                            staffDetails.medication_required_teaching_st_no = (pair1["medication_required_teaching_st_no"]).ToString();
                                            staffDetails.medication_required_teaching_st_details = (pair1["medication_required_teaching_st_details"]).ToString();
                                            staffDetails.total_non_teaching_staff_no = (pair1["total_non_teaching_staff_no"]).ToString();
                                            staffDetails.male_non_teaching_st_no = (pair1["male_non_teaching_st_no"]).ToString();
                                            staffDetails.female_non_teaching_st_no = (pair1["female_non_teaching_st_no"]).ToString();
                                            staffDetails.third_gender_non_teaching_st_no = (pair1["third_gender_non_teaching_st_no"]).ToString();
                                            staffDetails.specially_abled_non_teaching_st_no = (pair1["specially_abled_non_teaching_st_no"]).ToString();
                                            staffDetails.specially_abled_non_teaching_st_details = (pair1["specially_abled_non_teaching_st_details"]).ToString();
                                            staffDetails.medication_required_non_teaching_st_no = (pair1["medication_required_non_teaching_st_no"]).ToString();
                                            staffDetails.medication_required_non_teaching_st_details = (pair1["medication_required_non_teaching_st_details"]).ToString();
                                            // The server's UploadPDF and UploadPDF_NT properties
                                            // feed TS_Upload_PDF and NS_Upload_PDF.
                                            staffDetails.TS_Upload_PDF = (pair1["UploadPDF"]).ToString();
                                            staffDetails.NS_Upload_PDF = (pair1["UploadPDF_NT"]).ToString();
                                            staffDetailsDatabase.AddStaffDetails(staffDetails);

                                        }
                                    }
                                }
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message"]).ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message_hi"]).ToString(), App.Btn_OK);
                                }
                                // The server's own status code is returned, for example 404 when
                                // Status_Code is "404". A non-numeric code makes Int32.Parse
                                // throw, and the general catch then returns 500.
                                return Int32.Parse((parsed["Result"][0]["Status_Code"]).ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        }
                        // Only the empty-object branch reaches this assignment, because both
                        // status branches return earlier.
                        output = 500;
                    }
                }
                catch (OperationCanceledException t_ex)
                {
                    // Cancellations, including HttpClient time-outs, return 500 directly and do
                    // not go through output.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The raw exception message is followed by a generic retry hint in the alert.
                    await Application.Current.MainPage.DisplayAlert("Exception GetInstStaff", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                // When offline, the alert is shown and output is set to 500, which the final
                // return passes back to the caller.
                output = 500;
            }
            return output;
        }
        /// <summary>
        /// Replaces the cached social-service contacts with the socialservicesDATA rows. It returns
        /// 200 on success and 500 in every other case, including a non-"200" server status.
        /// </summary>
        public static async Task<int> GetSocialServices()
        {
            int output = 0;
            // This assigns the shared static field, replacing any instance that a previous call
            // left there.
            socialServicesDatabase = new SocialServicesDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/GetSocialServices");
                    // This endpoint takes the school code under the form name udise_cd rather than
                    // udise_code.
                    var content = new StringContent("udise_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_year=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response_gifts = await client.PostAsync(client.BaseAddress, content);
                    if (!response_gifts.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, (response_gifts.StatusCode) + " Failed to connect to server" + "\n" + " Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        string str_jsonResult = await response_gifts.Content.ReadAsStringAsync();
                        JObject parsed = JObject.Parse(str_jsonResult);
                        // An empty JSON object skips the status check, shows the "OOPs" alert and
                        // sets output to 500.
                        if (parsed.HasValues)
                        {
                            if ((parsed["Result"][0]["Status_Code"]).ToString() == "200")
                            {
                                // Existing social-service rows are removed only after the server
                                // has returned Status_Code "200".
                                socialServicesDatabase.DeleteSocialServices();
                                foreach (KeyValuePair<String, JToken> pair in parsed)
                                {
                                    // The key is matched exactly, without trimming. If the reply
                                    // has no socialservicesDATA property, the table stays empty
                                    // and the method still returns 200.
                                    if (pair.Key == "socialservicesDATA")
                                    {
                                        SocialServices s = new SocialServices();
                                        foreach (JToken pair1 in pair.Value)
                                        {
                                            // Each value is converted with ToString. A missing
                                            // property throws and leaves the table partly filled,
                                            // and the general catch then returns 500.
                                            s.SSID = (pair1["SSID"]).ToString();
                                            s.SSName = (pair1["SSName"]).ToString();
                                            s.name = (pair1["name"]).ToString();
                                            s.std = (pair1["std"]).ToString();
                                            s.tel_no = (pair1["tel_no"]).ToString();
                                            s.distance = (pair1["distance"]).ToString();
                                            // The server's admdiv property is stored in adm_div.
                                            s.adm_div = (pair1["admdiv"]).ToString();
                                            socialServicesDatabase.AddSocialServices(s);
                                        }
                                    }
                                }
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message"]).ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, (parsed["Result"][0]["Message_hi"]).ToString(), App.Btn_OK);
                                }
                                // Unlike GetInstStaff, a non-"200" server status always returns
                                // 500 here, whatever code the server sent.
                                return 500;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        }
                        output = 500;
                    }
                }
                catch (OperationCanceledException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException t_ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title names this method, and the exception message is followed by
                    // a generic retry hint.
                    await Application.Current.MainPage.DisplayAlert("Exception GetSocialServices", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                output = 500;
            }
            return output;
        }
    }
}
