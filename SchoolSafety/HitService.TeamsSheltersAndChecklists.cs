/*
 * Downloads five kinds of school-safety data from the server and replaces the matching local
 * tables with them: a school's mitigation team members, its relief shelters, and three shared
 * lists (mitigation team names, emergency checklist items and safe areas). Every method follows
 * the same path. It checks for internet access, POSTs a form to App.Method_Name plus an endpoint
 * name, and parses the JSON reply. If the first "Result" entry has a "Status_Code" of "200", it
 * clears the local table and inserts each row found under one expected key. Failures show an alert
 * on the main page and return an int code, so callers check the number rather than catch
 * exceptions. The three list downloads also record through RequiredUpdateDatabase that their data
 * was fetched.
 */
using Xamarin.Forms;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Web;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;

namespace SchoolSafety
{
    public partial class HitService
    {
        //Method = Get MitigationTeams List wth Details
        public static async Task<int> GetDisastermitigationteams()
        {
            // The database object is opened before the connectivity check, but it is only written
            // to after a reply whose status is "200".
            MitigationTeamDatabase aMitigationTeamDB = new MitigationTeamDatabase();
            // Only NetworkAccess.Internet counts as online. Local-only, constrained or unknown
            // access all go to the else branch at the end, which alerts and returns 500 without
            // sending anything.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The catch clauses below turn network, parse and lookup errors inside this block
                // into an alert plus 500, so they reach the caller as a return code rather than as
                // an exception.
                try
                {
                    // The full endpoint URL is stored as BaseAddress and then passed again to
                    // PostAsync, so the request goes to exactly App.Method_Name +
                    // "/GetDisastermitigationteams". A new client is built on every call.
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/GetDisastermitigationteams")
                    };

                    // Both form values are encrypted with AESCryptography.EncryptAES and then
                    // URL-encoded, so any '&', '=' or '+' in the encrypted text cannot split or
                    // alter the form fields. The school code comes from the "udise" preference and
                    // is empty when unset. The year falls back to the year of the date three
                    // months ago: in February that is November of the previous year, so the
                    // previous year is sent; from April on, the current year is sent.
                    HttpContent content = new StringContent("udise_code="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&academic_yr="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))),
                        System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    // An HttpClient timeout during this call surfaces as a TaskCanceledException,
                    // which the OperationCanceledException clause below handles.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    // Any non-2xx HTTP status stops here. The alert shows the status name, for
                    // example "NotFound Failed to connect to server", and the caller gets 500
                    // whatever the real HTTP code was.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server" + "\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        // An empty body returns 300 without any alert and leaves the local table
                        // untouched. The other four methods pass an empty body straight to
                        // JObject.Parse, which throws and ends in the general catch with 500.
                        var responsedata = await response.Content.ReadAsStringAsync();
                        if (String.IsNullOrEmpty(responsedata))
                        {
                            return 300;
                        }
                        // JObject.Parse throws if the body is not a JSON object, for example a
                        // top-level array or an HTML page. The general catch turns that into 500.
                        JObject parsed = JObject.Parse(responsedata);
                        // HasValues is false for an empty object "{}", which is reported with a
                        // generic alert and 500.
                        if (parsed.HasValues)
                        {
                            // The outcome is read from the first element of the "Result" array. If
                            // "Result" is absent, the indexer returns null and the chained access
                            // throws, ending in the general catch. The comparison is on the string
                            // form, so a numeric 200 and a string "200" both pass.
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The existing rows are deleted before the new data is read. If
                                // the reply has no "MitigationteamDATA" key, the table is left
                                // empty while 200 is still returned. If a row fails partway, the
                                // table keeps only the rows added before the failure.
                                aMitigationTeamDB.DeleteMitigationTeam();
                                // The top-level properties are scanned and each key is trimmed
                                // before comparison, so a key sent with surrounding spaces still
                                // matches.
                                foreach (KeyValuePair<string, JToken> item in parsed)
                                {
                                    if (item.Key.Trim() == "MitigationteamDATA")
                                    {
                                        JToken JTokenMitigationTeam_Details = item.Value;

                                        // One instance is created here and refilled for each row
                                        // before being passed to AddMitigationTeam, so every call
                                        // receives the same object holding the current row's
                                        // values.
                                        MitigationTeam aMitigationTeam = new MitigationTeam();
                                        // Each array element is one team member; an empty array
                                        // adds nothing.
                                        foreach (JToken item22 in JTokenMitigationTeam_Details)
                                        {
                                            // Each field is read by name and converted with
                                            // ToString, and a JSON null becomes an empty string.
                                            // If a row lacks any of these keys, the indexer
                                            // returns null and ToString throws, which stops the
                                            // loop and returns 500 through the general catch.
                                            aMitigationTeam.udise_cd = item22["udise_cd"].ToString();
                                            aMitigationTeam.academic_yr = item22["academic_yr"].ToString();
                                            aMitigationTeam.team_id = item22["team_id"].ToString();
                                            aMitigationTeam.name = item22["name"].ToString();
                                            aMitigationTeam.sex = item22["sex"].ToString();
                                            aMitigationTeam.contact_no = item22["contact_no"].ToString();
                                            aMitigationTeam.email_id = item22["email_id"].ToString();
                                            // The JSON key "class" is stored in the property
                                            // classs.
                                            aMitigationTeam.classs = item22["class"].ToString();
                                            aMitigationTeam.section = item22["section"].ToString();
                                            aMitigationTeam.team_description = item22["team_description"].ToString();
                                            aMitigationTeamDB.AddMitigationTeam(aMitigationTeam);
                                        }
                                    }
                                }
                                // 200 is returned after all matching rows are added, even when
                                // there were none.
                                return 200;
                            }
                            else
                            {
                                // The message language follows the "LanguageCode" preference.
                                // "en", or an unset preference, shows "Message"; any other code
                                // shows "Message_hi".
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // The server's own status code is parsed and returned, so the
                                // caller sees, for example, 404 taken from the body. A code that
                                // is not an integer makes int.Parse throw, which the general catch
                                // reports and turns into 500.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            // An empty JSON object is reported with this fixed English text rather
                            // than a localized one.
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // This clause must come before the general Exception clause. HttpClient
                    // timeouts arrive as a TaskCanceledException, which derives from
                    // OperationCanceledException, so they get the time-out title and message
                    // looked up through App.LableTextAsync.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    // TimeoutException and SocketException get the same time-out alert as
                    // cancellation, and all three return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other failure shows the exception message under a title naming this
                    // method and returns 500. This includes JSON parse errors, missing keys and a
                    // failed int.Parse.
                    await Application.Current.MainPage.DisplayAlert("Exception GetDisastermitigationteams", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // On the offline path nothing is sent and the local table keeps its previous rows.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }



        //Method = Get Releif Sheltter List with Details
        public static async Task<int> GetReliefShelter()
        {
            // Follows the same flow as the team download, but fills the relief shelter table.
            ReliefSheltersDatabase aReliefSheltersDB = new ReliefSheltersDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/GetReliefShelter")
                    };

                    // Sends the same encrypted school code and year as the team download, but this
                    // endpoint receives the year under "academic_year" rather than "academic_yr".
                    HttpContent content = new StringContent("udise_code="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&academic_year="
                        + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))),
                        System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    // Timeouts here also land in the OperationCanceledException clause.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    // A non-2xx status returns 500 with the status name shown, as above.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server" + "\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        // There is no empty-body check here, so an empty reply makes JObject.Parse
                        // throw and ends in the general catch with 500 rather than 300.
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            // Success depends only on the first "Result" entry's "Status_Code"
                            // being "200".
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The table is cleared first, so a reply without
                                // "ReliefShelterData" leaves no shelters stored while 200 is still
                                // returned.
                                aReliefSheltersDB.DeleteReliefShelters();
                                foreach (KeyValuePair<string, JToken> item in parsed)
                                {
                                    if (item.Key.Trim() == "ReliefShelterData")
                                    {
                                        JToken JTokenMitigationTeam_Details = item.Value;

                                        // A single instance is refilled for every shelter row and
                                        // handed to AddReliefShelters each time.
                                        ReliefShelters aReliefShelters = new ReliefShelters();
                                        foreach (JToken item22 in JTokenMitigationTeam_Details)
                                        {
                                            aReliefShelters.udise_cd = item22["udise_cd"].ToString();
                                            // The JSON key "relief_shelter_id" fills the property
                                            // relief_shelters_id. The name and address keys keep
                                            // the spelling "Shalter" on both sides.
                                            aReliefShelters.relief_shelters_id = item22["relief_shelter_id"].ToString();
                                            aReliefShelters.relief_Shalter_name = item22["relief_Shalter_name"].ToString();
                                            aReliefShelters.relief_Shalter_address = item22["relief_Shalter_address"].ToString();
                                            aReliefShelters.distance_from_school = item22["distance_from_school"].ToString();
                                            aReliefShelters.occupancy = item22["occupancy"].ToString();
                                            aReliefSheltersDB.AddReliefShelters(aReliefShelters);
                                        }
                                    }
                                }
                                // 200 is returned even if the key was missing or its array was
                                // empty.
                                return 200;
                            }
                            else
                            {
                                // The same language rule applies: "Message" for "en" or an unset
                                // preference, "Message_hi" otherwise.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // Returns the server's code; a non-integer code falls through to
                                // the general catch as 500.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation, timeout and socket errors all show the localized time-out
                    // alert and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title names this method so the failing download can be identified.
                    await Application.Current.MainPage.DisplayAlert("Exception GetReliefShelter", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Offline: no request is made and the shelter table is not cleared.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }





        //Method = Get Mitigationteams Master List for Populate
        public static async Task<int> Getmitigationteams_populate()
        {
            // Replaces the shared list of mitigation team names; each entry carries ID, NM and
            // NM_hi.
            MitigationTeam_MasterDatabase aMitigationTeam_MasterDB = new MitigationTeam_MasterDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/mitigationteams_populate")
                    };

                    // Both form fields are sent empty and unencrypted, so the request does not
                    // depend on the stored school code or year.
                    HttpContent content = new StringContent("udise_code="
                             + "&academic_yr=", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    // Any exception from the POST is handled by the same catch clauses as in the
                    // other methods.
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server" + "\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        // An empty body makes JObject.Parse throw, which ends as 500 in the
                        // general catch.
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // RequiredUpdateDatabase is opened only on a "200" reply. It
                                // records that this list has been downloaded.
                                var aRequiredUpdateDB = new RequiredUpdateDatabase();
                                // The list is cleared before reading, so a reply without the
                                // expected key leaves it empty.
                                aMitigationTeam_MasterDB.DeleteMitigationTeam_Master();
                                foreach (KeyValuePair<string, JToken> item in parsed)
                                {
                                    // The expected key contains a space, "Mitigation Teams", and
                                    // must match exactly after trimming.
                                    if (item.Key.Trim() == "Mitigation Teams")
                                    {
                                        JToken JTokenMitigationTeam_Master = item.Value;

                                        // The same instance is refilled for every entry before
                                        // each AddMitigationTeam_Master call.
                                        MitigationTeam_Master aMitigationTeam_Master = new MitigationTeam_Master();
                                        foreach (JToken item22 in JTokenMitigationTeam_Master)
                                        {
                                            aMitigationTeam_Master.ID = item22["ID"].ToString();
                                            aMitigationTeam_Master.NM = item22["NM"].ToString();
                                            aMitigationTeam_Master.NM_hi = item22["NM_hi"].ToString();
                                            aMitigationTeam_MasterDB.AddMitigationTeam_Master(aMitigationTeam_Master);
                                            // UpdateDataDone and FillRequiredUpdate run once per
                                            // row, inside the loop. A list of 5 rows runs them 5
                                            // times, while an empty array never marks
                                            // "mitigationteams_populate" as done. The checklist
                                            // download instead runs them once after its loop.
                                            aRequiredUpdateDB.UpdateDataDone("mitigationteams_populate");
                                            aRequiredUpdateDB.FillRequiredUpdate();
                                        }
                                    }
                                }
                                // 200 is also returned when the key is absent, and in that case
                                // the update record is not touched.
                                return 200;
                            }
                            else
                            {
                                // The same language rule applies: "Message" for "en" or unset,
                                // "Message_hi" otherwise.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // A non-integer server code makes int.Parse throw, which the
                                // general catch turns into 500.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // A timeout during the POST shows the localized time-out alert and returns
                    // 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title uses the endpoint name rather than the method name.
                    await Application.Current.MainPage.DisplayAlert("Exception mitigationteams_populate", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Offline: nothing is sent and the stored list is kept.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }




        //Method = Get EmergencyMgtChecklist Master List for Populate
        public static async Task<int> EmergencyMgtChecklist_Populate()
        {
            // Replaces the emergency management checklist; each item carries ID, NM and NM_hi.
            CheckListDatabase aCheckListDB = new CheckListDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/EmergencyMgtChecklist_Populate")
                    };

                    // The body is the fixed form "s=s". No school code or year is sent, so the
                    // request does not depend on stored preferences.
                    HttpContent content = new StringContent("s=s", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    // A non-2xx status returns 500 with the status name shown.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server" + "\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        // An empty body throws inside JObject.Parse and ends as 500.
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            // Only a "200" in the first "Result" entry clears and refills the
                            // table.
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                var aRequiredUpdateDB = new RequiredUpdateDatabase();
                                // Deletion happens before the key is found, so a reply without
                                // "EmergencyMgtChecklist" leaves the checklist empty.
                                aCheckListDB.DeleteCheckList();
                                foreach (KeyValuePair<string, JToken> item in parsed)
                                {
                                    if (item.Key.Trim() == "EmergencyMgtChecklist")
                                    {
                                        JToken JTokenCheckList = item.Value;

                                        // One instance is refilled and passed to AddCheckList for
                                        // each item.
                                        CheckList aCheckList = new CheckList();
                                        foreach (JToken item22 in JTokenCheckList)
                                        {
                                            aCheckList.ID = item22["ID"].ToString();
                                            aCheckList.NM = item22["NM"].ToString();
                                            aCheckList.NM_hi = item22["NM_hi"].ToString();
                                            aCheckListDB.AddCheckList(aCheckList);
                                        }
                                        // This list is marked done once, after all items are
                                        // added. That happens whenever the "EmergencyMgtChecklist"
                                        // key is present, even if its array is empty.
                                        aRequiredUpdateDB.UpdateDataDone("EmergencyMgtChecklist_Populate");
                                        aRequiredUpdateDB.FillRequiredUpdate();
                                    }
                                }
                                // 200 is returned whether or not the key was present.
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
                                // Returns the server's code, or 500 through the general catch if
                                // it is not an integer.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation, timeout and socket errors share the localized time-out alert.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other failure shows the exception message and returns 500, leaving
                    // whatever rows were added before it.
                    await Application.Current.MainPage.DisplayAlert("Exception EmergencyMgtChecklist_Populate", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Offline: no request is made and the checklist is left as stored.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }




        //Method = Get safeareas Master List for Populate
        public static async Task<int> Getsafeareas_populate()
        {
            // Replaces the shared list of safe areas; each entry carries only ID and NM.
            SafeArea_MasterDatabase aSafeArea_MasterDB = new SafeArea_MasterDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/safeareas_populate")
                    };

                    // As in the team-name download, both form fields are sent empty and
                    // unencrypted.
                    HttpContent content = new StringContent("udise_code="
                             + "&academic_yr=", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode.ToString() + " Failed to connect to server" + "\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                    else
                    {
                        // An empty body throws here and ends as 500 in the general catch.
                        JObject parsed = JObject.Parse(await response.Content.ReadAsStringAsync());
                        if (parsed.HasValues)
                        {
                            // The reply is checked the same way: the first "Result" entry must
                            // carry "200".
                            if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                var aRequiredUpdateDB = new RequiredUpdateDatabase();
                                // The list is cleared before the "DisasterSafeAreas" key is found,
                                // so a reply without that key leaves it empty.
                                aSafeArea_MasterDB.DeleteSafeArea_Master();
                                foreach (KeyValuePair<string, JToken> item in parsed)
                                {
                                    if (item.Key.Trim() == "DisasterSafeAreas")
                                    {
                                        JToken JTokenSafeArea_Master = item.Value;

                                        // The same instance is refilled for every safe area before
                                        // each AddSafeArea_Master call.
                                        SafeArea_Master aSafeArea_Master = new SafeArea_Master();
                                        foreach (JToken item22 in JTokenSafeArea_Master)
                                        {
                                            // No NM_hi is read for safe areas, so only the NM text
                                            // is stored.
                                            aSafeArea_Master.ID = item22["ID"].ToString();
                                            aSafeArea_Master.NM = item22["NM"].ToString();
                                            aSafeArea_MasterDB.AddSafeArea_Master(aSafeArea_Master);
                                            // As with team names, the update record is written
                                            // once per row. An empty array therefore never marks
                                            // "safeareas_populate" as done.
                                            aRequiredUpdateDB.UpdateDataDone("safeareas_populate");
                                            aRequiredUpdateDB.FillRequiredUpdate();
                                        }
                                    }
                                }
                                // 200 is returned even when no safe areas were stored.
                                return 200;
                            }
                            else
                            {
                                // The same language rule applies: "Message" for "en" or unset,
                                // "Message_hi" otherwise.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // A non-integer server code becomes 500 through the general catch.
                                return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Timeouts and socket errors show the localized time-out alert and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // The alert title uses the endpoint name "safeareas_populate".
                    await Application.Current.MainPage.DisplayAlert("Exception safeareas_populate", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Offline: nothing is sent and the safe area list is kept as stored.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }
    }
}
