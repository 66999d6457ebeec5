/*
 * Downloads several lookup and record sets from the server's web methods and writes each into a
 * local SQLite-backed table. Each method checks Connectivity, POSTs a form body to App.Method_Name
 * plus a method path, and parses the reply as a JObject whose "Result" array carries Status_Code
 * and an English or Hindi message. On a "200" code it writes the elements found under one named
 * top-level key into its local table. Failures are reported rather than thrown: HTTP errors,
 * server-side codes, time-outs and other exceptions each end in a DisplayAlert on the current main
 * page. The two lookup loaders also rebuild a static list on App from the local table, and the two
 * record loaders return 200 or a failure code to the caller.
 */
using Newtonsoft.Json.Linq;
using SQLite;
using System;
using System.Linq;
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
        #region "Proceducer Bind"
        /// <summary>
        /// Refreshes the institution type lookup from the "/InstitutionType" method. It then
        /// reloads App.ListInstitutionType from the local table on every path except an empty
        /// response body, so an offline or failed call still leaves the list holding the rows
        /// stored before.
        /// </summary>
        public static async Task GetInstitutionType()
        {
            institutionTypeDatabase = new InstitutionTypeDatabase();
            // The request is attempted only when an internet connection is reported; otherwise the
            // no-internet message is shown and the local reload still runs.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // The base address holds the full method URL, so PostAsync posts straight to
                    // it; the client is disposed when the block ends.
                    using (var client = new HttpClient { BaseAddress = new Uri(App.Method_Name + "/InstitutionType") })
                    {
                        // The endpoint is sent only the fixed pair "t=t" as a form-encoded body,
                        // with no user data.
                        var stringContent = new StringContent("t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, stringContent);

                        if (!response.IsSuccessStatusCode)
                        {
                            // StatusCode formats as the enum name, so a 404 reply shows
                            // "NotFound-Unable to connect server".
                            await Application.Current.MainPage.DisplayAlert(App.AppName, $"{response.StatusCode}-Unable to connect server\nPlease try again!", App.Btn_OK);
                        }
                        else
                        {
                            string resvalue = await response.Content.ReadAsStringAsync();
                            if (string.IsNullOrEmpty(resvalue))
                            {
                                // Returning here skips the list reload at the end, unlike the
                                // other failure paths.
                                return;
                            }
                            // A body that is not a JSON object makes Parse throw, and the general
                            // catch turns that into an exception alert.
                            JObject parsed = JObject.Parse(resvalue);
                            if (parsed.HasValues)
                            {
                                // Status_Code is compared as text. A reply without a "Result"
                                // array makes this indexer chain throw and lands in the general
                                // catch.
                                if (parsed["Result"][0]["Status_Code"].ToString() == "200")//sccess code
                                {
                                    RequiredUpdateDatabase requiredUpdate = new RequiredUpdateDatabase();
                                    institutionTypeDatabase = new InstitutionTypeDatabase();
                                    // Local rows are deleted only after the server reports
                                    // success, so a reply with any other status keeps the existing
                                    // rows.
                                    institutionTypeDatabase.DeleteInstitutionType();
                                    // Iterating a JObject yields its top-level properties as
                                    // name/value pairs; only the one named "Institution Type" is
                                    // stored and any others are ignored.
                                    foreach (var item1 in parsed)
                                    {

                                        if (item1.Key == "Institution Type")
                                        {
                                            InstitutionType Data = new InstitutionType();
                                            // The value is expected to be an array of objects,
                                            // each with the three institution type fields. A
                                            // missing field gives a null token, and ToString then
                                            // throws into the general catch.
                                            foreach (var item in item1.Value)
                                            {

                                                Data.institution_type_id = item["institution_type_id"].ToString();
                                                Data.institution_type_desc = item["institution_type_desc"].ToString();
                                                Data.institution_type_desc_hi = item["institution_type_desc_hi"].ToString();
                                                institutionTypeDatabase.AddInstitutionType(Data);

                                            }
                                            // Runs once per matching key, after all rows are
                                            // inserted: the data set is marked as refreshed and
                                            // FillRequiredUpdate is then called.
                                            requiredUpdate.UpdateDataDone("InstitutionType");
                                            requiredUpdate.FillRequiredUpdate();
                                        }

                                    }
                                }
                                else
                                {
                                    // The LanguageCode preference defaults to "en"; any other
                                    // value shows the Hindi Message_hi text.
                                    if (Preferences.Get("LanguageCode", "en") == "en")
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message"].ToString()}", App.Btn_OK);
                                    else
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message_hi"].ToString()}", App.Btn_OK);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // HttpClient reports its own time-out as a TaskCanceledException, which
                    // derives from OperationCanceledException, so it lands here. The title and
                    // message are looked up through App.LableTextAsync under the "common" section.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (TimeoutException tEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (SocketException sEx)
                {
                    // A socket failure, such as a refused connection, gets the same time-out
                    // wording rather than a separate message.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception ex)
                {
                    // Any other failure, including parse errors and missing JSON fields, shows the
                    // raw exception message under a caption naming this method.
                    await Application.Current.MainPage.DisplayAlert("Exception in InstitutionType", ex.Message, App.Btn_OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            // Runs a raw SQL query against the local table whether or not the download succeeded.
            App.ListInstitutionType = institutionTypeDatabase.GetInstitutionType("Select * from InstitutionType").ToList();
        }
        /// <summary>
        /// Refreshes the social service pop-up table from "/SocialServicePopUp". Unlike the
        /// institution type loader, it returns on an HTTP error and rebuilds no list on App.
        /// </summary>
        public static async Task SocialServicePopUp()
        {
            SocialServicePopUpDatabase socialServicePopUpDatabase = new SocialServicePopUpDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (var client = new HttpClient { BaseAddress = new Uri(App.Method_Name + "/SocialServicePopUp") })
                    {
                        var stringContent = new StringContent("t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, stringContent);

                        if (!response.IsSuccessStatusCode)
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, $"{response.StatusCode}-Unable to connect server\nPlease try again!", App.Btn_OK);
                            // Returns straight after the alert, leaving the local table untouched.
                            return;
                        }

                        string resvalue = await response.Content.ReadAsStringAsync();
                        if (string.IsNullOrEmpty(resvalue))
                        {
                            return;
                        }
                        JObject parsed = JObject.Parse(resvalue);
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")//sccess code
                            {
                                RequiredUpdateDatabase requiredUpdate = new RequiredUpdateDatabase();
                                // The delete depends on a plain substring test over the raw body.
                                // Old rows are kept when the reply has no "SocialServicePopUp"
                                // text at all, and cleared whenever the text appears anywhere,
                                // even when the key's array is empty.
                                if (resvalue.Contains("SocialServicePopUp"))
                                {
                                    socialServicePopUpDatabase.DeleteSocialServicePopUp();
                                }
                                foreach (var item1 in parsed)
                                {

                                    // Only the top-level "SocialServicePopUp" array is read; each
                                    // element supplies SSID and SSName.
                                    if (item1.Key == "SocialServicePopUp")
                                    {
                                        SocialServicePopUp Data = new SocialServicePopUp();
                                        foreach (var item in item1.Value)
                                        {

                                            Data.SSID = item["SSID"].ToString();
                                            Data.SSName = item["SSName"].ToString();
                                            socialServicePopUpDatabase.AddSocialServicePopUp(Data);
                                            // These two calls sit inside the item loop, so they
                                            // run once per inserted row, and an empty array never
                                            // marks the set as refreshed.
                                            requiredUpdate.UpdateDataDone("SocialServicePopUp");
                                            requiredUpdate.FillRequiredUpdate();
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // The same language switch as above: "en" or an unset preference
                                // shows Message, and anything else shows Message_hi.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message"].ToString()}", App.Btn_OK);
                                else
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message_hi"].ToString()}", App.Btn_OK);
                            }
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation, time-out and socket errors share one localized time-out alert.
                    // Nothing is returned, so a caller cannot tell failure from success.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (TimeoutException tEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (SocketException sEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception ex)
                {
                    // Other exceptions show their message. The table may be left cleared or partly
                    // filled if the failure came after DeleteSocialServicePopUp.
                    await Application.Current.MainPage.DisplayAlert("Exception SocialServicePopUp", ex.Message, App.Btn_OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }

        }
        #endregion
        //AwarenessActivityconducttedfor_populate
        public static async Task GetAwarenessActivityconducttedfor()
        {
            // Refreshes the "conducted for" menu of awareness activities from
            // "/AwarenessActivityconducttedfor_populate" into the static
            // awarenessActivityMenuDatabase. It then rebuilds App.ListAwarenessActivityMenu from
            // the local table on every path except an empty response body.
            awarenessActivityMenuDatabase = new AwarenessActivityMenuDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (var client = new HttpClient { BaseAddress = new Uri(App.Method_Name + "/AwarenessActivityconducttedfor_populate") })
                    {
                        var stringContent = new StringContent("t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        // The same parameterless POST as the other lookup loaders.
                        var response = await client.PostAsync(client.BaseAddress, stringContent);

                        if (!response.IsSuccessStatusCode)
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, $"{response.StatusCode}-Unable to connect server\nPlease try again!", App.Btn_OK);
                        }
                        else
                        {
                            string resvalue = await response.Content.ReadAsStringAsync();
                            if (string.IsNullOrEmpty(resvalue))
                            {
                                // As in the institution type loader, an empty body returns before
                                // the menu list is reloaded.
                                return;
                            }
                            JObject parsed = JObject.Parse(resvalue);
                            if (parsed.HasValues)
                            {
                                if (parsed["Result"][0]["Status_Code"].ToString() == "200")//sccess code
                                {
                                    RequiredUpdateDatabase requiredUpdate = new RequiredUpdateDatabase();
                                    // Clearing depends only on the success code and happens before
                                    // the key is checked, so a successful reply without a
                                    // "Conducted For" key leaves the menu empty.
                                    awarenessActivityMenuDatabase.DeleteAwarenessActivityMenu();
                                    foreach (var item1 in parsed)
                                    {

                                        if (item1.Key == "Conducted For")
                                        {
                                            foreach (var item in item1.Value)
                                            {

                                                // A new menu object is made for each element. Each
                                                // element needs ID, NM and NM_hi, the last holding
                                                // the Hindi name.
                                                AwarenessActivityMenu Data = new AwarenessActivityMenu();
                                                Data.ID = item["ID"].ToString();
                                                Data.NM = item["NM"].ToString();
                                                Data.NM_hi = item["NM_hi"].ToString();
                                                awarenessActivityMenuDatabase.AddAwarenessActivityMenu(Data);
                                                // Called per inserted row, as in the social service
                                                // loader, so the refresh mark is written once for
                                                // each menu entry.
                                                requiredUpdate.UpdateDataDone("AwarenessActivityconducttedfor_populate");
                                                requiredUpdate.FillRequiredUpdate();
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Shows the server's own failure message in English or Hindi,
                                    // chosen by the LanguageCode preference.
                                    if (Preferences.Get("LanguageCode", "en") == "en")
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message"].ToString()}", App.Btn_OK);
                                    else
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message_hi"].ToString()}", App.Btn_OK);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (TimeoutException tEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (SocketException sEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception ex)
                {
                    // Any other exception shows its message under a caption naming the web method.
                    await Application.Current.MainPage.DisplayAlert("Exception AwarenessActivityconducttedfor_populate", ex.Message, App.Btn_OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            // The list is ordered by the SQL ORDER BY ID on the local table, so its order does not
            // depend on the order the server sent.
            App.ListAwarenessActivityMenu = awarenessActivityMenuDatabase.GetAwarenessActivityMenu("select * from AwarenessActivityMenu order by ID").ToList();
        }
        /// <summary>
        /// Downloads the school's awareness activity records for one academic year into the local
        /// table and returns a status. It returns 200 on success and the server's own Status_Code
        /// when the server reports failure. Every local failure returns 500, including no internet,
        /// HTTP errors, exceptions and an empty JSON object.
        /// </summary>
        public static async Task<int> GetAwarenessactivityDetails()
        {
            awarenessActivitiesDatabase = new AwarenessActivitiesDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (var client = new HttpClient { BaseAddress = new Uri(App.Method_Name + "/GetAwarenessactivityDetails") })
                    {
                        // The school code comes from the "udise" preference, empty when unset, and
                        // the year from "ay". Each value is encrypted with
                        // AESCryptography.EncryptAES and URL-encoded so that reserved characters
                        // such as + and & survive the form body. When "ay" is unset, the year is
                        // taken from three months before now: a call in February yields the
                        // previous year, while one in May yields the current year.
                        var stringContent = new StringContent("udise_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, stringContent);

                        if (!response.IsSuccessStatusCode)
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, $"{response.StatusCode}-Unable to connect server\nPlease try again!", App.Btn_OK);
                            // A non-success HTTP reply reports 500 to the caller, whatever the
                            // actual status code was.
                            return 500;
                        }

                        string resvalue = await response.Content.ReadAsStringAsync();
                        // There is no empty-body check here: an empty or malformed body makes
                        // Parse throw, and the general catch returns 500.
                        JObject parsed = JObject.Parse(resvalue);
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")//sccess code
                            {
                                // Old records are cleared only once the server reports 200, so any
                                // other outcome keeps the previous local copy.
                                awarenessActivitiesDatabase.DeleteAwarenessActivities();
                                foreach (var item1 in parsed)
                                {

                                    // The key is trimmed before the comparison, so
                                    // "AwarenessActivityDATA" matches even with surrounding spaces
                                    // in the reply.
                                    if (item1.Key.Trim() == "AwarenessActivityDATA")
                                    {
                                        AwarenessActivities Data = new AwarenessActivities();
                                        foreach (var item in item1.Value)
                                        {
                                            // Some JSON names differ from the local fields:
                                            // udise_cd fills udise_code, Awareness_activity_id
                                            // fills awareness_id, and conducted_for_description is
                                            // stored in Extra1.
                                            Data.udise_code = item["udise_cd"].ToString();
                                            Data.academic_yr = item["academic_yr"].ToString();
                                            Data.Awareness_activity_conduction_date = item["Awareness_activity_conduction_date"].ToString();                                            
                                            Data.conducted_for_id = item["conducted_for_id"].ToString();
                                            Data.Strength_of_participants = item["Strength_of_participants"].ToString();
                                            Data.awareness_id = item["Awareness_activity_id"].ToString();
                                            Data.Extra1 = item["conducted_for_description"].ToString();
                                            Data.UploadFile1 = item["UploadFile1"].ToString();
                                            Data.UploadFile2 = item["UploadFile2"].ToString();
                                            awarenessActivitiesDatabase.AddAwarenessActivities(Data);
                                        }
                                    }
                                }
                                // 200 is returned even when no "AwarenessActivityDATA" key was
                                // present, in which case the table is left empty.
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message"].ToString()}", App.Btn_OK);
                                    // Int32.Parse turns the server code into the return value. For
                                    // example, a reply with Status_Code "404" shows its message
                                    // and returns 404. A non-numeric code throws instead and ends
                                    // up as 500 from the general catch.
                                    return Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message_hi"].ToString()}", App.Btn_OK);
                                    return Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                                }

                            }
                        }
                        else
                        {
                            // A JSON object with no properties, such as "{}", is treated as a
                            // failed request.
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Each caught failure shows its alert and then returns 500, the same code used
                    // for HTTP and connectivity failures.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException tEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException sEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other exception, including a missing JSON field, shows its message and
                    // returns 500.
                    await Application.Current.MainPage.DisplayAlert("Exception GetAwarenessactivityDetails", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Without internet nothing is sent or cleared, and 500 is returned.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }
        /// <summary>
        /// Downloads the school's IEC master records for the stored academic year into the local
        /// table. It uses the same return convention as GetAwarenessactivityDetails: 200, the
        /// server's failure code, or 500.
        /// </summary>
        public static async Task<int> GetIECMaster()
        {
            IECMasterDatabase iECMasterDatabase = new IECMasterDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (var client = new HttpClient { BaseAddress = new Uri(App.Method_Name + "/GetIECMaster") })
                    {
                        // Sends the same encrypted parameters as GetAwarenessactivityDetails,
                        // except that the school code is posted under the name udise_code rather
                        // than udise_cd.
                        var stringContent = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(client.BaseAddress, stringContent);

                        if (!response.IsSuccessStatusCode)
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, $"{response.StatusCode}-Unable to connect server\nPlease try again!", App.Btn_OK);
                            return 500;
                        }

                        string resvalue = await response.Content.ReadAsStringAsync();
                        // An empty or non-object body throws here and returns 500 through the
                        // general catch.
                        JObject parsed = JObject.Parse(resvalue);
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")//sccess code
                            {
                                // The local table is emptied only after a 200 status.
                                iECMasterDatabase.DeleteIECMaster();
                                foreach (var item1 in parsed)
                                {

                                    // Only the trimmed "IECMasterData" key is read, and a fresh
                                    // IECMaster is built for each element.
                                    if (item1.Key.Trim() == "IECMasterData")
                                    {
                                        foreach (var item in item1.Value)
                                        {
                                            IECMaster Data = new IECMaster();
                                            Data.udise_code = item["udise_cd"].ToString();
                                            Data.academic_yr = item["academic_yr"].ToString();
                                            Data.IECId= item["IECId"].ToString();
                                            Data.Remarks = item["Remarks"].ToString();
                                            // A DocFile value of "Y" marks the record as having a
                                            // PDF. For any other value, Extension is not assigned
                                            // and keeps whatever a new IECMaster instance holds.
                                            if (item["DocFile"].ToString()=="Y")
                                            {
                                                Data.Extension = "PDF";
                                            }
                                            
                                            // UploadPDF is copied exactly as the server sent it.
                                            Data.UploadPDF = item["UploadPDF"].ToString();
                                            iECMasterDatabase.AddIECMaster(Data);
                                        }
                                    }                                    
                                }
                                // Returned after the loop even if no "IECMasterData" key was
                                // present.
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")                                
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message"].ToString()}", App.Btn_OK);                                
                                else                                
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, $"{parsed["Result"][0]["Message_hi"].ToString()}", App.Btn_OK);
                                // Both language branches fall through to this return. Int32.Parse
                                // throws on a non-numeric code, which the general catch turns into
                                // 500.
                                return Int32.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            // An empty JSON object shows the generic failure alert and returns
                            // 500.
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellations, including HttpClient's own time-out, show the localized
                    // time-out alert and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException tEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException sEx)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Other exceptions show their message and return 500.
                    await Application.Current.MainPage.DisplayAlert("Exception GetAwarenessactivityDetails", ex.Message, App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // No request is made offline; the local table stays as it was and 500 is returned.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }

    }
}
