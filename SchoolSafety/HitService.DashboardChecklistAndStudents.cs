/*
 * Fetches dashboard counts, dashboard lists, a school's emergency-management checklist and its
 * student details from a remote service, and stores each result in a local table through its
 * database helper class. Every method follows the same path: check for internet access, POST a
 * form body whose values are AES-encrypted and then URL-encoded to App.Method_Name plus the
 * endpoint name, parse the JSON reply, and read Result[0].Status_Code. When that code is "200",
 * the rows in the method's data array are written to the local table. In every other case the user
 * sees an alert and the method returns an integer code. The two dashboard methods take their
 * filters as arguments and clear their table before any network work. The checklist and student
 * methods read the school code and year from Preferences and clear their table only on success.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using System;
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
        /// <summary>
        /// Returns 200 when the counts were stored. It returns 500 when the server reports a
        /// non-200 status, the reply is empty or an exception occurs, 300 when the HTTP status is
        /// not a success code, and 101 when there is no internet access.
        /// </summary>
        public async Task<int> SSMIS_Dashboard_Counts(string statecd, string dist_cd, string block_cd, string ac_year)
        {
            Dashboard_CountDatabase dashboard_CountDatabase = new Dashboard_CountDatabase();
            // The table is cleared before the connectivity check, so every outcome other than 200
            // leaves the counts table empty rather than holding older data.
            dashboard_CountDatabase.DeleteDashboard_Count();

            // Only full internet access passes this check, so limited or local-only access goes to
            // the else branch and returns 101 without sending a request.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new client is built on each call, and its BaseAddress is then passed to
                    // PostAsync as the full request URL, so no relative path is added.
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/SSMIS_Dashboard_Counts");
                    // Each value is encrypted first and then URL-encoded, so the cipher text's
                    // characters survive form decoding on the server. isCount is always sent as
                    // the encryption of an empty string.
                    var content = new StringContent("statecd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(statecd)) + "&dist_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(dist_cd)) + "&block_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(block_cd)) + "&academicyr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ac_year)) + "&isCount=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES("")), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, content);
                    // Any HTTP status outside the 2xx range skips parsing and returns 300 after
                    // the alert.
                    if (response.IsSuccessStatusCode)
                    {
                        // JObject.Parse throws when the body is not a JSON object, for example an
                        // array or plain text. The general catch then turns that into an alert and
                        // 500.
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        // HasValues is false for a bare "{}", which shows the generic server alert
                        // and reaches the return of 500 further down.
                        if (parsed.HasValues)
                        {
                            // A missing "Result" key yields a null token, and indexing it throws,
                            // which also ends in the general catch. The code is compared as text,
                            // so both a numeric 200 and the string "200" match.
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // This second clear runs only on the success path. It removes
                                // anything written to the table while the request was awaited.
                                dashboard_CountDatabase.DeleteDashboard_Count();
                                // Enumerating the JObject visits its top-level properties. Only
                                // the one whose trimmed key is "Data" is read, and a reply without
                                // it still returns 200 with an empty table.
                                foreach (var item in parsed)
                                {
                                    if (item.Key.Trim() == "Data")
                                    {
                                        // Each element of the Data array becomes one row. A
                                        // missing field makes ToString throw partway through, so
                                        // rows added before that stay in the table while the
                                        // method returns 500.
                                        foreach (var item1 in item.Value)
                                        {
                                            Dashboard_Count objs = new Dashboard_Count();
                                            objs.id = item1["id"].ToString();
                                            objs.displayName = item1["displayName"].ToString();
                                            objs.displayName_hi = item1["displayName_hi"].ToString();
                                            objs.count = item1["count"].ToString();
                                            dashboard_CountDatabase.AddDashboard_Count(objs);
                                        }
                                    }
                                }
                                return 200;
                            }
                            else
                            {
                                // The language preference defaults to "en" when it is unset, and
                                // any other stored value selects the Hindi message field.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);

                                }
                                return 500;
                            }
                        }
                        else
                        {
                            // There is no return here, so this branch falls through to the return
                            // of 500 after the if/else.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, "Server is Failed to Respond\nPlease try again!", App.Btn_OK);

                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                        // 300 lets callers tell an HTTP-level failure apart from a server-reported
                        // failure, which returns 500.
                        return 300;
                    }
                    return 500;

                }
                catch (OperationCanceledException ex)
                {
                    // HttpClient reports its own timeout as TaskCanceledException, which derives
                    // from OperationCanceledException, so a slow server lands in this catch.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);

                    return 500;
                }

                catch (TimeoutException ex)
                {
                    // TimeoutException and SocketException show the same localized timeout title
                    // and message as a cancellation, so the user cannot tell them apart.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);

                    return 500;
                }
                catch (SocketException ex)
                {

                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);

                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other exception, including parse errors and missing JSON fields, shows
                    // its raw message under a title naming this method.
                    await Application.Current.MainPage.DisplayAlert("Exception In SSMIS_Dashboard_Counts", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg"), App.Btn_OK);
                // 101 is used only by the dashboard methods for missing connectivity, and the
                // table was already cleared above.
                return 101;
            }
        }

        /// <summary>
        /// Works like SSMIS_Dashboard_Counts but sends ListType in place of isCount, fills the list
        /// table with detail rows, and returns the same codes: 200, 500, 300 or 101.
        /// </summary>
        public async Task<int> SSMIS_Dashboard_Lists(string statecd, string dist_cd, string block_cd, string ac_year, string _ListType)
        {
            Dashboard_ListDatabase dashboard_ListDatabase = new Dashboard_ListDatabase();
            // Like the counts table, the list table is emptied before the connectivity check, so
            // any failure leaves no rows to display.
            dashboard_ListDatabase.DeleteDashboard_List();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/SSMIS_Dashboard_Lists");
                    var content = new StringContent("statecd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(statecd)) + "&dist_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(dist_cd)) + "&block_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(block_cd)) + "&academicyr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ac_year)) + "&ListType=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(_ListType)), Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, content);
                    if (response.IsSuccessStatusCode)
                    {
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // Unlike the counts method, there is no second clear before the
                                // loop, so this table relies only on the clear at entry.
                                foreach (var item in parsed)
                                {
                                    if (item.Key.Trim() == "Data")
                                    {
                                        // Each element of the Data array becomes one stored row.
                                        // The English and "_hi" name pairs are copied side by side
                                        // for later display in either language.
                                        foreach (var item1 in item.Value)
                                        {
                                            Dashboard_List objs = new Dashboard_List();
                                            objs.id = item1["id"].ToString();
                                            objs.dis_name = item1["dis_name"].ToString();
                                            objs.dis_name_hi = item1["dis_name_hi"].ToString();
                                            objs.block_name = item1["block_name"].ToString();
                                            objs.block_name_hi = item1["block_name_hi"].ToString();
                                            objs.udise_code = item1["udise_code"].ToString();
                                            objs.institution_name = item1["institution_name"].ToString();
                                            objs.institution_name_hi = item1["institution_name_hi"].ToString();
                                            objs.display_value_name = item1["display_value_name"].ToString();
                                            objs.display_value_name_hi = item1["display_value_name_hi"].ToString();
                                            objs.display_value = item1["display_value"].ToString();
                                            // The DMPPlanURL value from the reply is kept in the
                                            // general-purpose Extra5 column, because the row type
                                            // has no field with that name.
                                            objs.Extra5 = item1["DMPPlanURL"].ToString();
                                            dashboard_ListDatabase.AddDashboard_List(objs);
                                        }
                                    }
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
                                return 500;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, "Server is Failed to Respond\nPlease try again!", App.Btn_OK);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                        // As in the counts method, an HTTP failure returns 300, while an empty
                        // reply falls through to 500.
                        return 300;
                    }
                    return 500;

                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                    return 500;
                }

                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title names SSMIS_Dashboard_List, which helps when matching a
                    // reported message to this method.
                    await Application.Current.MainPage.DisplayAlert("Exception In SSMIS_Dashboard_List", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg"), App.Btn_OK);
                // No request is sent without internet access, and the caller gets 101.
                return 101;
            }
        }

        /// <summary>
        /// Downloads the checklist for the school and year saved in Preferences and replaces the
        /// local checklist rows. It returns 200 on success, the server's own status code when the
        /// server reports a failure, and 500 in every other case.
        /// </summary>
        public static async Task<int> GetEmergencyMgt_Checklist()
        {
            // The table is not cleared here, so every failure path below leaves the previously
            // stored checklist in place.
            CheckListDatabase checkListDatabase = new CheckListDatabase();
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        HttpClient client = new HttpClient();
                        client.BaseAddress = new Uri(App.Method_Name + "/GetEmergencyMgt_Checklist");
                        // When no "ay" preference exists, the year is taken from the date three
                        // months back. In February this gives the previous calendar year, and from
                        // April on it gives the current one. A missing "udise" preference sends
                        // the encryption of an empty string.
                        var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, content);
                        if (response.IsSuccessStatusCode)
                        {
                            JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                            if (parsed.HasValues)
                            {
                                // The status must be checked before the delete on the next line,
                                // so that a rejected request never wipes the stored checklist.
                                if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                                {

                                    checkListDatabase.DeleteCheckList();
                                    foreach (var item in parsed)
                                    {
                                        // This key is matched exactly, without the Trim used by
                                        // the dashboard methods, so a padded key would be skipped
                                        // and the method would return 200 with an empty table.
                                        if (item.Key == "EmergencyMgtChecklistDATA")
                                        {
                                            foreach (var item1 in item.Value)
                                            {
                                                CheckList objs = new CheckList();
                                                objs.udise_cd=item1["udise_cd"].ToString();
                                                objs.academic_yr=item1["academic_yr"].ToString();
                                                objs.ID = item1["item_id"].ToString();
                                                // When item_desc_hi is missing, indexing yields null
                                                // and ToString throws. The catch then stores the
                                                // English description as the Hindi text instead of
                                                // failing the whole row.
                                                objs.NM= item1["item_desc"].ToString();try { objs.NM_hi = item1["item_desc_hi"].ToString(); } catch { objs.NM_hi = item1["item_desc"].ToString(); }
                                                objs.yes_no = item1["yes_no"].ToString();
                                                // The server's yes_no value is stored twice, in
                                                // yes_no and in Extra1, so both columns start with
                                                // the same answer.
                                                objs.Extra1 = item1["yes_no"].ToString();
                                                checkListDatabase.AddCheckList(objs);
                                            }
                                        }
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
                                    // The server's status code is returned to the caller as is,
                                    // for example 404 for a reply with Status_Code "404". A
                                    // non-numeric code makes Convert.ToInt32 throw, and the
                                    // general catch then returns 500.
                                    return Convert.ToInt32(parsed["Result"][0]["Status_Code"].ToString());
                                }
                            }
                            else
                            {
                                // An empty JSON object falls through to the shared return of 500
                                // below.
                                await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            }
                        }
                        else
                        {
                            // Unlike the dashboard methods, an HTTP failure here returns 500
                            // rather than 300.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        }
                        return 500;
                    }
                    catch (OperationCanceledException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }

                    catch (TimeoutException ex)
                    {

                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }
                    catch (SocketException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }
                    catch (Exception ex)
                    {

                        await Application.Current.MainPage.DisplayAlert("Exception GetEmergencyMgt_Checklist", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                        return 500;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg"), App.Btn_OK);
                    // Missing connectivity returns 500 here, not the 101 used by the dashboard
                    // methods, so callers cannot tell it apart from a server failure by the code
                    // alone.
                    return 500;
                }
            }
        }

        /// <summary>
        /// Downloads the student summary for the saved school and year, replaces the stored rows,
        /// and uses the same return codes as GetEmergencyMgt_Checklist.
        /// </summary>
        public static async Task<int> GetInstStudents()
        {
            // This assigns a static member of the class rather than a local, so every call
            // replaces the helper instance that any other code in the class shares.
            studentDetailsDatabase = new StudentDetailsDatabase();
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        HttpClient client = new HttpClient();
                        client.BaseAddress = new Uri(App.Method_Name + "/GetInstStudents");
                        // The year is posted under the key academic_year, while the checklist
                        // request uses academic_yr. It gets the same three-months-back default
                        // when no "ay" preference exists.
                        var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_year=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, content);
                        if (response.IsSuccessStatusCode)
                        {
                            JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                            if (parsed.HasValues)
                            {
                                if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                                {
                                    // Clearing only after a "200" status keeps the earlier student
                                    // rows when the server rejects the request or the call fails.
                                    studentDetailsDatabase.DeleteStudentDetails();
                                    foreach (var item in parsed)
                                    {
                                        // Only the InstStudentsDATA array is read, and its key is
                                        // matched exactly, with no trimming.
                                        if (item.Key == "InstStudentsDATA")
                                        {
                                            foreach (var item1 in item.Value)
                                            {
                                                StudentDetails objs = new StudentDetails();
                                                // The reply's academic_year field is stored in the
                                                // row's academic_yr property, so the JSON names and
                                                // column names differ here.
                                                objs.academic_yr = item1["academic_year"].ToString();
                                                objs.institution_name = item1["institution_name"].ToString();
                                                objs.udise_code = item1["udise_code"].ToString();
                                                // All counts, including total, gender and
                                                // special-needs numbers, are stored as text exactly
                                                // as received, and no check is made that the parts
                                                // add up to the total.
                                                objs.total_students_no = item1["total_students_no"].ToString();
                                                objs.male_students_no = item1["male_students_no"].ToString();
                                                objs.female_students_no = item1["female_students_no"].ToString();
                                                objs.third_gender_students_no = item1["third_gender_students_no"].ToString();
                                                objs.specially_abled_students_no = item1["specially_abled_students_no"].ToString();
                                                objs.specially_abled_students_details = item1["specially_abled_students_details"].ToString();
                                                objs.medication_required_students_no = item1["medication_required_students_no"].ToString();
                                                objs.medication_required_students_details = item1["medication_required_students_details"].ToString();
                                                objs.NCC = item1["NCC"].ToString();
                                                objs.NSS = item1["NSS"].ToString();
                                                objs.BSG = item1["BSG"].ToString();
                                                // The reply field UploadPDF is stored as
                                                // Uploaded_PDF.
                                                objs.Uploaded_PDF = item1["UploadPDF"].ToString();
                                                studentDetailsDatabase.AddStudentDetails(objs);
                                            }
                                        }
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
                                    // As in the checklist method, a server-reported failure
                                    // returns its own numeric status, and a non-numeric one ends
                                    // in the general catch with 500.
                                    return Convert.ToInt32(parsed["Result"][0]["Status_Code"].ToString());
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        }
                        // This shared return is reached after an empty reply or an HTTP failure,
                        // both of which have already shown an alert.
                        return 500;
                    }
                    catch (OperationCanceledException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }

                    catch (TimeoutException ex)
                    {

                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }
                    catch (SocketException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out"), await App.LableTextAsync("common", "time_out_msg"), App.Btn_OK);
                        return 500;
                    }
                    catch (Exception ex)
                    {

                        await Application.Current.MainPage.DisplayAlert("Exception GetInstStudents", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                        return 500;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg"), App.Btn_OK);
                    // Missing connectivity leaves the stored student rows untouched and returns
                    // 500.
                    return 500;
                }
            }
        }
    }
}
