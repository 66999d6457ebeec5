/*
 * Fetches the mitigation data and plan approval state for one school from the server. The school
 * is identified by the stored "udise" and "ay" preferences, and every call posts those two values
 * AES-encrypted and URL-encoded as a form body to App.Method_Name plus the method's own path. The
 * two mitigation downloads clear their local table and refill it from the reply, returning a
 * status code. The approval check returns three strings and keeps the whole parsed reply in
 * App.Plan_parsed. All three check connectivity, then the HTTP status, then the Status_Code of the
 * first "Result" entry, and report every failure through App.Current.MainPage, so a main page must
 * exist when they run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using SchoolSafety;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http;
using System.Net;


namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Downloads this school's structural mitigation records for the selected academic year
        /// and stores them in place of the local ones. Returns 200 on success, the server's own
        /// status code when it reports a failure, and 500 for every other failure, including no
        /// internet.
        /// </summary>
        public static async Task<int> Getstructuredmitigation()
        {
            // The database object is created even when offline, but it is only touched after the
            // server answers 200.
            StructuredMitigationDatabase dbms = new StructuredMitigationDatabase();
            // Only full internet access counts here. A constrained or local-only connection goes
            // straight to the no-internet alert and the final 500.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {

                try
                {
                    HttpClient httpclient = new HttpClient();

                    httpclient.BaseAddress = new Uri(App.Method_Name + "/Getstructuredmitigation");
                    // The academic year falls back to the year of the date three months back. Run
                    // in February with no "ay" stored, that sends the previous calendar year; run
                    // in June, it sends the current one. Each value is encrypted first and then
                    // URL-encoded, because cipher text can contain characters such as '+' or '='
                    // that would otherwise break the form body.
                    HttpContent content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                                                    + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES((Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))))
                                                    , System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    // BaseAddress already holds the full endpoint, so it doubles as the request
                    // URI. No timeout is set, so the HttpClient default applies.
                    HttpResponseMessage response = await httpclient.PostAsync(httpclient.BaseAddress, content);
                    // A non-2xx HTTP status ends the call here with 500 whatever the code was. The
                    // status only appears in the alert text.
                    if (!response.IsSuccessStatusCode)
                    {
                        await App.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    // A body that is not a JSON object makes JObject.Parse throw, which lands in
                    // the general catch and returns 500.
                    JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // An empty object such as {} has no values and takes the "OOPs" branch. A
                    // missing "Result" array throws on indexing and ends in the general catch.
                    if (parsed.HasValues)
                    {
                        // Status_Code is compared as text, so the server must send exactly 200,
                        // either as a number or as a string, for the success path.
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            // The table is emptied only once the server has answered 200, so being
                            // offline, a timeout or a server error keep the stored records.
                            dbms.DeleteStructuredMitigation();

                            // Only the top-level property named "StructuredMitigationdata" (after
                            // trimming) is read, and all other properties are ignored. If that
                            // property is absent, the table stays empty and the call still returns
                            // 200.
                            foreach (KeyValuePair<string, JToken> subparse in parsed)
                            {
                                if (subparse.Key.Trim() == "StructuredMitigationdata")
                                {
                                    var structuredData = subparse.Value;
                                    StructuredMitigation mitigation = new StructuredMitigation();
                                    // Each node must hold every key read below. A missing one
                                    // gives null from the indexer, and calling ToString on it
                                    // throws. The call then ends in the general catch with 500,
                                    // after the table was already cleared and only the earlier
                                    // nodes were added.
                                    foreach (JToken node in structuredData)
                                    {

                                        mitigation.udise_code = node["udise_code"].ToString();
                                        mitigation.academic_yr = node["academic_yr"].ToString();
                                        mitigation.building_id= node["building_id"].ToString();

                                        mitigation.whether_declared_unsafe = node["whether_declared_unsafe"].ToString();
                                        mitigation.declaring_unsafe_remarks = node["declaring_unsafe_remarks"].ToString();
                                        mitigation.whether_resolution_sent_to_sdm = node["whether_resolution_sent_to_sdm"].ToString();
                                        mitigation.whether_joint_inspection_held_for_declaring_building_unsafe = node["whether_joint_inspection_held_for_declaring_building_unsafe"].ToString();
                                        mitigation.whether_book_value_assessment_done = node["whether_book_value_assessment_done"].ToString();
                                        mitigation.whether_dismantling_orders_implemented = node["whether_dismantling_orders_implemented"].ToString();
                                        mitigation.whether_identified_for_repair = node["whether_identified_for_repair"].ToString();
                                        mitigation.Whether_RVS_is_done = node["Whether_RVS_is_done"].ToString();
                                        mitigation.Whether_Retrofitting_is_done = node["Whether_Retrofitting_is_done"].ToString();
                                        mitigation.repair_desc = node["repair_desc"].ToString();
                                        // The server key is "UploadFile1", while the local field
                                        // is the lowercase uploadfile1.
                                        mitigation.uploadfile1 = node["UploadFile1"].ToString();
                                        dbms.AddStructuredMitigation(mitigation);


                                    }
                                    
                                }
                            }
                            // 200 is returned as soon as the table is refilled, with no alert, so
                            // callers show their own success message.
                            return 200;
                            
                        }
                        else
                        {
                            // Any language code other than "en" shows the "Message_hi" text
                            // instead of "Message".
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }

                            // The server's code is passed through, so a reply with Status_Code 404
                            // returns 404. A code that is not an integer makes Int32.Parse throw,
                            // and the general catch returns 500.
                            return Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return 500;
                    }

                }
                catch (OperationCanceledException ex)
                {
                    // HttpClient reports its own timeout as a TaskCanceledException, which derives
                    // from OperationCanceledException, so timeouts end up here. These specific
                    // catches must stay before the general one, because C# uses the first catch
                    // that matches.
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other error, including a failed parse or a missing JSON key, shows its
                    // message and returns 500.
                    await App.Current.MainPage.DisplayAlert("Exception Getstructuredmitigation", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);

            }

            // Reached only on the offline path, after the alert, since every online path returns
            // inside the try.
            return 500;
        }

        /// <summary>
        /// Same flow as Getstructuredmitigation, but for non-structural records, which also carry
        /// floor, area and falling-hazard fields. It has the same return codes and the same
        /// clearing of the table once the server answers 200.
        /// </summary>
        public static async Task<int> Getnon_structuredmitigation()
        {
            Non_StructuredMitigationDatabase dbms = new Non_StructuredMitigationDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {


                try
                {
                    HttpClient httpclient = new HttpClient();

                    httpclient.BaseAddress = new Uri(App.Method_Name + "/Getnon_structuredmitigation");
                    // The form body is the same encrypted pair as in Getstructuredmitigation, with
                    // the same default year.
                    HttpContent content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                                                        + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES((Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))))
                                                        , System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response = await httpclient.PostAsync(httpclient.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await App.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    // Parsing and status handling match Getstructuredmitigation step for step.
                    JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                    if (parsed.HasValues)
                    {
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            // Emptied only after a 200, so any failure keeps the stored rows.
                            dbms.DeleteNon_StructuredMitigation();

                            foreach (KeyValuePair<string, JToken> subparse in parsed)
                            {
                                // The list is read only from the "NonStructuredMitigationdata"
                                // property. If it is absent, the call still yields 200 with an
                                // empty table.
                                if (subparse.Key.Trim() == "NonStructuredMitigationdata")
                                {
                                    var nonstructuredData = subparse.Value;
                                    Non_StructuredMitigation nonstructured = new Non_StructuredMitigation();
                                    foreach (JToken node in nonstructuredData)
                                    {
                                        nonstructured.udise_code = node["udise_code"].ToString();
                                        nonstructured.academic_yr = node["academic_yr"].ToString();
                                        nonstructured.building_id = node["building_id"].ToString();
                                        nonstructured.floor_id = node["floor_id"].ToString();
                                        nonstructured.dp_area_id = node["dp_area_id"].ToString();
                                        nonstructured.AreaDetails = node["AreaDetails"].ToString();
                                        // The two falling-hazard keys are optional. When they are
                                        // missing, ToString on the null value throws and the catch
                                        // shows an alert. The loop then goes on, so the row is
                                        // still stored without those two fields being set from
                                        // this node.
                                        try
                                        {
                                            nonstructured.falling_hazards_id = node["falling_hazards_id"].ToString();
                                            nonstructured.falling_hazards_Details = node["falling_hazards_Details"].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            // The alert is shown once for every node that lacks
                                            // the keys, so ten such nodes show it ten times.
                                            await App.Current.MainPage.DisplayAlert("service Update Getnon_structuredmitigation", "column 'falling_hazards_id' and 'falling_hazards_Details' not updated in service ", "OK");
                                        }

                                        // Unlike the falling-hazard keys, a missing key from here
                                        // on is not caught locally. It ends the whole call with
                                        // 500 in the general catch.
                                        nonstructured.whether_non_structural_mitigation_action_taken = node["whether_non_structural_mitigation_action_taken"].ToString();
                                        nonstructured.non_structural_mitigation_action_taken_description = node["non_structural_mitigation_action_taken_description"].ToString();
                                        nonstructured.uploadfile1 = node["UploadFile1"].ToString();
                                        dbms.AddNon_StructuredMitigation(nonstructured);


                                    }
                                }
                            }
                            return 200;
                        }
                        else
                        {
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }

                            // Non-200 codes from the server are returned as they are, the same as
                            // in Getstructuredmitigation.
                            return Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return 500;
                    }

                }
                catch (OperationCanceledException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    await App.Current.MainPage.DisplayAlert("Exception Getnon_structuredmitigation", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);

            }

            // Only the offline path reaches this return.
            return 500;
        }



        /// <summary>
        /// Asks the server for this school's plan approval details and returns { submit_status,
        /// Remarks, DMCPlanPDF } from the first "wheathertoApprove" entry. Every failure shows an
        /// alert and returns null, including a non-200 server code. Callers must check for null
        /// before indexing the array.
        /// </summary>
        public static async Task<string[]> checkDMPlanforApproval()
        {
            // This stays null unless the server answers 200, so the paths that return strDetails
            // also return null.
            string[] strDetails = null;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {


                try
                {
                    System.Net.Http.HttpClient httpclient = new HttpClient();
                    httpclient.BaseAddress = new Uri(App.Method_Name + "/checkDMPlanforApproval");

                    HttpContent content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                                                        + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES((Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))))
                                                        , System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response = await httpclient.PostAsync(httpclient.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await App.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        // strDetails is still null here, so an HTTP failure returns null like
                        // every other failure.
                        return strDetails;
                    }
                    JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());

                    // Passing parseData to APP.cs variable
                    App.Plan_parsed = parsed;

                    // App.Plan_parsed is set before any check, so it holds the reply even when
                    // HasValues is false or Status_Code is not 200. A call that fails before
                    // parsing leaves the earlier value in place.
                    if (parsed.HasValues)
                    {
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                           string FilePath = (parsed["wheathertoApprove"][0]["DMCPlanPDF"].ToString());

                            // Indexes 0, 1 and 2 are submit_status, Remarks and DMCPlanPDF in that
                            // order, and callers read them by position. A missing key or an empty
                            // "wheathertoApprove" array throws, and the general catch returns
                            // null.
                            strDetails = new string[3] { parsed["wheathertoApprove"][0]["submit_status"].ToString(), parsed["wheathertoApprove"][0]["Remarks"].ToString(), parsed["wheathertoApprove"][0]["DMCPlanPDF"].ToString() };

                            return strDetails;
                        }
                        else
                        {
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }

                            // This is null as well. The alert text, not the return value, tells
                            // the user why.
                            return strDetails;
                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return null;
                    }

                }
                catch (OperationCanceledException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    // Timeouts and socket errors show the same time-out alert as the downloads but
                    // return null instead of 500.
                    return null;
                }
                catch (TimeoutException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return null;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await App.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return null;
                }
                catch (Exception ex)
                {
                    await App.Current.MainPage.DisplayAlert("Exception checkDMPlanforApproval", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return null;
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                // The offline path returns null directly, while the downloads fall through to a
                // final return after the if-else.
                return null;
            }
        }

    }
}
