/*
 * Four static calls pull a school's safety data from the server and rebuild local tables from it:
 * mock drills, disaster severity, committee members, and the member designation list. Each one
 * checks for internet access and posts a form body to App.Method_Name plus its endpoint name. It
 * then parses the JSON reply. Only when Result[0].Status_Code is "200" does it clear its local
 * table and insert one row per array element. Every call returns an int: 200 on success, the
 * server's own code when it reports another status, and 500 for connectivity, transport or parsing
 * failures, each after an alert.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using SchoolSafety;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using System.Web;

namespace SchoolSafety
{

    public partial class HitService
    {
        /// <summary>
        /// Returns 200 after replacing the local mock drill table with the server's DrillDATA array
        /// for the stored school and year. Any other result means the table was left as it was,
        /// unless a row fails to map after the delete.
        /// </summary>
        public async static Task<int> GetDrillDetails()
        {
            // Assigns the class-level mockDrillDatabase field rather than a local, so each call
            // replaces whatever instance that field held for the rest of the partial class.
            mockDrillDatabase = new MockDrillDatabase();
            int Status_Code;
            // Without internet access no request is made. The final else branch shows the
            // localized no_internet_msg text and returns 500 without touching the table.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // BaseAddress holds the full endpoint URL, and the same value is passed
                    // straight to PostAsync. If App.Method_Name does not form a valid absolute
                    // URI, the Uri constructor throws and the general catch reports it.
                    HttpClient httpfeedget = new HttpClient
                    {
                        BaseAddress = new Uri(@"" + App.Method_Name + "/GetDrillDetails")
                    };
                    // Both values are AES-encrypted and then URL-encoded, so characters such as
                    // '+', '=' or '&' in the encrypted text cannot break the form fields. When no
                    // "ay" preference is stored, the year of the date three months back is used.
                    // For example, in February the date rolls back to November of the year before,
                    // so the previous calendar year is sent; from April on, the current year is
                    // sent.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    // Timeouts and socket errors raised by this await are handled by the catch
                    // blocks below, not by the status check.
                    HttpResponseMessage response_message = await httpfeedget.PostAsync(httpfeedget.BaseAddress, content);
                    // A non-2xx reply shows the HttpStatusCode name, for example NotFound, with a
                    // retry message. Status_Code is then set to 500 and control falls through to
                    // the shared return after the if/else.
                    if (!response_message.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response_message.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        Status_Code = 500;
                    }
                    else
                    {
                        // JObject.Parse throws on a body that is not a JSON object, such as a
                        // top-level array or an HTML error page. The general catch reports that
                        // exception with its message.
                        var parsed = JObject.Parse(await response_message.Content.ReadAsStringAsync());
                        // HasValues is false only for an empty object "{}", which leads to the
                        // OOPs alert and 500. A non-empty object without a Result array makes the
                        // next indexer yield null and throw, which ends in the general catch.
                        if (parsed.HasValues)
                        {
                            // The status is compared as text, so both a JSON number 200 and a
                            // string "200" match, because ToString on either gives "200".
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The table is cleared only after the server confirms success, so
                                // a failed or rejected request keeps the previously stored drills.
                                // If a later element throws, this delete still stands and only the
                                // rows added before the failure remain.
                                mockDrillDatabase.DeleteMockDrill();
                                // Every top-level key is scanned, and only "DrillDATA" (after
                                // trimming) is read. If that key is absent, the table stays empty
                                // and 200 is still returned.
                                foreach (KeyValuePair<string, JToken> keyvalue in parsed)
                                {
                                    if (keyvalue.Key.Trim() == "DrillDATA")
                                    {
                                        var allData = keyvalue.Value;
                                        foreach (JToken JsonDataJToken in allData)
                                        {
                                            // A fresh MockDrill is built for each array element.
                                            // Indexing a missing property on a JObject yields
                                            // null, so an element lacking any of the names below
                                            // throws on ToString and the call ends in the general
                                            // catch with 500.
                                            MockDrill mockDrill = new MockDrill();
                                            // Several JSON names differ from the model names, for
                                            // example udise_cd to udise_code, ContactNo to tel_no
                                            // and HeadCount to is_count_after_evacuation. This
                                            // mapping must match the server's reply exactly,
                                            // including case.
                                            mockDrill.udise_code = JsonDataJToken["udise_cd"].ToString();
                                            mockDrill.academic_yr = JsonDataJToken["academic_yr"].ToString();
                                            mockDrill.drill_id = JsonDataJToken["drill_id"].ToString();
                                            mockDrill.drill_date = JsonDataJToken["drill_date"].ToString();
                                            mockDrill.No_of_participating_students = JsonDataJToken["No_of_participating_students"].ToString();
                                            mockDrill.No_of_participating_teachers = JsonDataJToken["No_of_participating_teachers"].ToString();
                                            mockDrill.No_of_participating_no_teaching_staff = JsonDataJToken["No_of_participating_no_teaching_staff"].ToString();
                                            mockDrill.contact_person_name = JsonDataJToken["ContactPersonName"].ToString();
                                            mockDrill.email_id = JsonDataJToken["EmailID"].ToString();
                                            mockDrill.std_code = JsonDataJToken["STDCode"].ToString();
                                            mockDrill.tel_no = JsonDataJToken["ContactNo"].ToString();
                                            mockDrill.is_count_after_evacuation = JsonDataJToken["HeadCount"].ToString();
                                            mockDrill.is_debriefing_done = JsonDataJToken["Debriefing"].ToString();
                                            // OtherActivities can carry both codes at once, so
                                            // each code is tested separately by substring. A flag
                                            // is set only when its code is present. An empty value
                                            // leaves both flags unset.
                                            if (!String.IsNullOrEmpty(JsonDataJToken["OtherActivities"].ToString()))
                                            {
                                                // Contains is case-sensitive, so "FA,SR" sets both
                                                // flags while "fa" sets neither.
                                                if (JsonDataJToken["OtherActivities"].ToString().Contains("FA"))
                                                {
                                                    mockDrill.is_first_aid = "FA";
                                                }
                                                if (JsonDataJToken["OtherActivities"].ToString().Contains("SR"))
                                                {
                                                    mockDrill.is_search_rescue = "SR";
                                                }
                                            }
                                            mockDrill.Steps_taken_before = JsonDataJToken["Steps_taken_before"].ToString();
                                            mockDrill.Suggestions_for_improvement = JsonDataJToken["Suggestions_for_improvement"].ToString();
                                            mockDrill.photo1 = JsonDataJToken["UploadFile1"].ToString();
                                            mockDrill.photo2 = JsonDataJToken["UploadFile2"].ToString();
                                            mockDrill.photo3 = JsonDataJToken["UploadFile3"].ToString();
                                            // Each row is added as soon as it is mapped, so rows
                                            // go in one at a time in array order.
                                            mockDrillDatabase.AddMockDrill(mockDrill);

                                        }
                                    }
                                }
                                Status_Code = 200;
                                return Status_Code;
                            }
                            else
                            {
                                // The English Message is shown when LanguageCode is "en" or unset.
                                // Any other stored value shows Message_hi instead.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                { 
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // The server's code is returned as is, so callers can receive
                                // codes other than 200 and 500. A non-numeric value makes
                                // Int32.Parse throw FormatException after the alert above was
                                // already shown, so the general catch shows a second alert and
                                // returns 500.
                                Status_Code = Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                return Status_Code;
                            }
                        }
                        else
                        {
                            // Reached only when the reply is the empty object "{}".
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            Status_Code = 500;
                        }
                    }
                    // Shared exit for the non-2xx and empty-object branches, which set Status_Code
                    // to 500 without returning.
                    return Status_Code;
                }
                catch (OperationCanceledException ex)
                {
                    // HttpClient reports its own timeout as TaskCanceledException, which derives
                    // from OperationCanceledException. Such timeouts land here and show the
                    // localized time_out title and time_out_msg text.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (TimeoutException ex)
                {
                    // TimeoutException gets the same localized timeout texts as cancellation and
                    // returns 500.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (SocketException ex)
                {
                    // Socket failures are reported with the same timeout texts, not a separate
                    // network message.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (System.Exception ex)
                {
                    // Any other exception lands here and shows its raw message under a title
                    // naming this method. This includes JSON parse errors, missing element fields
                    // and a non-numeric server status.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception GetDrillDetails", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
            }
            else
            {
                // Offline path: no request is sent, the local table is unchanged, and 500 is
                // returned.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"),App.Btn_OK);
                Status_Code = 500;
                return Status_Code;
            }
        }
        /// <summary>
        /// Sends the same encrypted school and year request as GetDrillDetails to
        /// Getdisaster_Severity_School. It rebuilds the local disaster severity table from the
        /// reply and follows the same status and alert rules.
        /// </summary>
        public async static Task<int> Getdisaster_Severity_School()
        {
            // The database wrapper here is a local variable, unlike the class-level field assigned
            // by GetDrillDetails.
            DisasterSeverityDatabase disasterSeverityDatabase = new DisasterSeverityDatabase();
            int Status_Code;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient httpfeedget = new HttpClient
                    {
                        BaseAddress = new Uri(@"" + App.Method_Name + "/Getdisaster_Severity_School")
                    };
                    // Same body as the drill request, including the fallback to the year three
                    // months back when "ay" is unset.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response_message = await httpfeedget.PostAsync(httpfeedget.BaseAddress, content);
                    if (!response_message.IsSuccessStatusCode)
                    {
                        // Non-2xx reply: alert with the status name, then 500 through the shared
                        // return below.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response_message.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        Status_Code = 500;
                    }
                    else
                    {
                        var parsed = JObject.Parse(await response_message.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            // Only a textual "200" leads to the delete-and-reload path; any other
                            // value is shown to the user and returned.
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // Cleared only after the server reports success. A failing element
                                // afterwards leaves the table cleared or partly refilled.
                                disasterSeverityDatabase.DeleteDisasterSeverity();
                                foreach (KeyValuePair<string, JToken> keyvalue in parsed)
                                {
                                    // Severity rows are read from the key "DMCMembersDATA", the
                                    // same key name GetDMCMembersDetails reads. If the reply has
                                    // no such key, the table stays empty and 200 is still
                                    // returned.
                                    if (keyvalue.Key.Trim() == "DMCMembersDATA")
                                    {
                                        var allData = keyvalue.Value;
                                        DisasterSeverity DM = new DisasterSeverity();
                                        foreach (JToken JsonDataJToken in allData)
                                        {
                                            // Each element must carry all eight properties read
                                            // here. A missing one yields null, throws on ToString,
                                            // and the general catch returns 500.
                                            DM.disaster_id = JsonDataJToken["disaster_id"].ToString();
                                            DM.disaster_desc = JsonDataJToken["disaster_desc"].ToString();
                                            DM.dis_severity_id = JsonDataJToken["dis_severity_id"].ToString();
                                            DM.dis_severity_desc = JsonDataJToken["dis_severity_desc"].ToString();
                                            DM.Previous_occurance_dt = JsonDataJToken["Previous_occurance_dt"].ToString();
                                            DM.Total_Casulties_reported_pr_occ = JsonDataJToken["Total_Casulties_reported_pr_occ"].ToString();
                                            DM.Previous_occurance_desciption = JsonDataJToken["Previous_occurance_desciption"].ToString();
                                            DM.Whether_Institute_Affected = JsonDataJToken["Whether_Institute_Affected"].ToString();
                                            // Rows are inserted one per array element, in the
                                            // order the server sends them.
                                            disasterSeverityDatabase.AddDisasterSeverity(DM);

                                        }
                                    }
                                }
                                Status_Code = 200;
                                return Status_Code;
                            }
                            else
                            {
                                // English Message for "en" or no stored language; Message_hi for
                                // any other value.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // Returns the server's code unchanged. A non-numeric code throws
                                // and ends in the general catch with 500.
                                Status_Code = Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                return Status_Code;
                            }
                        }
                        else
                        {
                            // Only an empty "{}" reply reaches this alert.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            Status_Code = 500;
                        }
                    }
                    // Shared exit for the non-2xx and empty-object branches.
                    return Status_Code;
                }
                catch (OperationCanceledException ex)
                {
                    // Covers HttpClient's own timeout, which surfaces as a TaskCanceledException.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (System.Exception ex)
                {
                    // The alert title names this method so the user-visible message shows which
                    // download failed.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception Getdisaster_Severity_School", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
            }
            else
            {
                // Offline: no request, no table change, result 500.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                Status_Code = 500;
                return Status_Code;
            }
        }
        /// <summary>
        /// Downloads the committee member list for the stored school and year and rebuilds the
        /// local members table. It uses the same request, status and alert rules as the two calls
        /// above.
        /// </summary>
        public async static Task<int> GetDMCMembersDetails()
        {
            DMCMembersDatabase dMCMembersDatabase = new DMCMembersDatabase();
            int Status_Code;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient httpfeedget = new HttpClient
                    {
                        BaseAddress = new Uri(@"" + App.Method_Name + "/GetDMCMembersDetails")
                    };
                    // Same encrypted udise and academic year fields, with the three-months-back
                    // year fallback.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response_message = await httpfeedget.PostAsync(httpfeedget.BaseAddress, content);
                    if (!response_message.IsSuccessStatusCode)
                    {
                        // Non-2xx reply: alert with the status name, then 500 through the shared
                        // return.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response_message.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        Status_Code = 500;
                    }
                    else
                    {
                        var parsed = JObject.Parse(await response_message.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            // Text comparison, so a numeric or string 200 both pass.
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The existing members are removed only after a confirmed success.
                                dMCMembersDatabase.DeleteDMCMembers();
                                foreach (KeyValuePair<string, JToken> keyvalue in parsed)
                                {
                                    // Members are read from the trimmed top-level key
                                    // "DMCMembersDATA". Without that key the table ends empty and
                                    // 200 is returned.
                                    if (keyvalue.Key.Trim() == "DMCMembersDATA")
                                    {
                                        var allData = keyvalue.Value;
                                        DMCMembers DM = new DMCMembers();
                                        foreach (JToken JsonDataJToken in allData)
                                        {
                                            DM.udise_code = JsonDataJToken["udise_code"].ToString();
                                            DM.academic_yr = JsonDataJToken["academic_yr"].ToString();
                                            // The server's srno value is stored as dmcid. Every
                                            // other field keeps the same name on both sides.
                                            DM.dmcid = JsonDataJToken["srno"].ToString();
                                            DM.name_member = JsonDataJToken["name_member"].ToString();
                                            DM.member_desg_cd = JsonDataJToken["member_desg_cd"].ToString();
                                            DM.member_description = JsonDataJToken["member_description"].ToString();
                                            DM.mobile_no = JsonDataJToken["mobile_no"].ToString();
                                            DM.std_cd = JsonDataJToken["std_cd"].ToString();
                                            DM.telephone_no = JsonDataJToken["telephone_no"].ToString();
                                            DM.email_address = JsonDataJToken["email_address"].ToString();
                                            // Each element is inserted right after its ten fields
                                            // are copied. A missing field throws first, so that
                                            // element is never added.
                                            dMCMembersDatabase.AddDMCMembers(DM);

                                        }
                                    }
                                }
                                Status_Code = 200;
                                return Status_Code;
                            }
                            else
                            {
                                // Chooses Message or Message_hi by the stored LanguageCode, with
                                // "en" as the default.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // The returned value is whatever code the server sent;
                                // FormatException on non-numeric text is caught below and turned
                                // into 500.
                                Status_Code = Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                return Status_Code;
                            }
                        }
                        else
                        {
                            // Reached for an empty JSON object only.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            Status_Code = 500;
                        }
                    }
                    // Shared exit for the non-2xx and empty-object branches.
                    return Status_Code;
                }
                catch (OperationCanceledException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (System.Exception ex)
                {
                    // Any unexpected exception is shown with its message under this method's name
                    // and yields 500.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception GetDMCMembersDetails", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
            }
            else
            {
                // Offline: no request, no table change, result 500.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                Status_Code = 500;
                return Status_Code;
            }
        }
        /// <summary>
        /// Refreshes the designation lookup list. Unlike the other three calls, it reads no stored
        /// preferences and encrypts nothing.
        /// </summary>
        public async static Task<int> DmcMembers_populate()
        {
            DMCMemberDesignationDatabase dMCMemberDesignationDatabase = new DMCMemberDesignationDatabase();
            int Status_Code;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient httpfeedget = new HttpClient
                    {
                        BaseAddress = new Uri(@"" + App.Method_Name + "/DmcMembers_populate")
                    };
                    // The body is the constant form field t=t, so every device sends an identical
                    // request.
                    var content = new StringContent("t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response_message = await httpfeedget.PostAsync(httpfeedget.BaseAddress, content);
                    if (!response_message.IsSuccessStatusCode)
                    {
                        // Non-2xx reply: alert with the status name, then 500 through the shared
                        // return.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response_message.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        Status_Code = 500;
                    }
                    else
                    {
                        var parsed = JObject.Parse(await response_message.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The RequiredUpdateDatabase wrapper is created only on a
                                // successful reply.
                                RequiredUpdateDatabase dBase = new RequiredUpdateDatabase();
                                // The designation table is cleared before reading, so an absent
                                // key leaves it empty.
                                dMCMemberDesignationDatabase.DeleteDMCMemberDesignation();
                                foreach (KeyValuePair<string, JToken> keyvalue in parsed)
                                {
                                    // The lower-case key "dmcmembersdesignation" is compared
                                    // case-sensitively after trimming.
                                    if (keyvalue.Key.Trim() == "dmcmembersdesignation")
                                    {
                                        var allData = keyvalue.Value;
                                        DMCMemberDesignation DM = new DMCMemberDesignation();
                                        foreach (JToken JsonDataJToken in allData)
                                        {
                                            // ID, NM and NM_hi are copied as text exactly as the
                                            // server sends them.
                                            DM.ID = JsonDataJToken["ID"].ToString();
                                            DM.NM = JsonDataJToken["NM"].ToString();
                                            DM.NM_hi = JsonDataJToken["NM_hi"].ToString();
                                            dMCMemberDesignationDatabase.AddDMCMemberDesignation(DM);
                                            // These two calls run inside the loop, once per
                                            // designation: with 5 designations both run 5 times.
                                            // With an empty or absent array neither runs, so
                                            // "DmcMembers_populate" is not marked done even though
                                            // 200 is returned.
                                            dBase.UpdateDataDone("DmcMembers_populate");
                                            dBase.FillRequiredUpdate();
                                        }
                                    }
                                }
                                Status_Code = 200;
                                return Status_Code;
                            }
                            else
                            {
                                // Any stored language other than "en" shows the Message_hi text.
                                if(Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // Returns the server's code as is; non-numeric text ends in the
                                // general catch.
                                Status_Code = Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                return Status_Code;
                            }
                        }
                        else
                        {
                            // Only an empty "{}" reply reaches this alert.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            Status_Code = 500;
                        }
                    }
                    // Shared exit for the non-2xx and empty-object branches.
                    return Status_Code;
                }
                catch (OperationCanceledException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
                catch (System.Exception ex)
                {
                    // Unexpected exceptions show their message under this method's name and return
                    // 500.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception DmcMembers_populate", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    Status_Code = 500;
                    return Status_Code;
                }
            }
            else
            {
                // Offline: nothing is sent, the lookup table is unchanged, and 500 is returned.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                Status_Code = 500;
                return Status_Code;
            }
        }
    }
}
