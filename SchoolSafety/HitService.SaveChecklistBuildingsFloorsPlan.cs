/*
 * Uploads school safety data to the server as form-encoded POSTs to App.Method_Name plus an action
 * name: checklist answers, one building, one floor, and a plan status request. Every value except
 * mac_address is AES-encrypted and then URL-encoded. Each call adds the udise preference and the
 * academic year read from Preferences. The three Insert methods return an int status: 200 on
 * success, 500 when offline or on an HTTP or exception failure, and otherwise the server's own
 * Status_Code. insertDMplanStatus returns nothing and reports only through alerts, and every
 * method checks connectivity before building a request.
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
using Xamarin.Forms.Xaml;
 
namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Sends each checklist item in its own request, in list order, and marks the matching
        /// local CheckList row as synced after each server 200. It returns 200 once every item
        /// succeeds, 500 when offline or on an HTTP or exception failure, or the server's status
        /// code for the first item it rejects. An empty list sends nothing but still returns 200
        /// when online.
        /// </summary>
        public static async Task<int> InsertEmergencyMgtChecklist(List<CheckList> Listhere)
        {
            int platform = 0;
            // The local database is opened up front so rows can be flagged isSync = 'Y' one at a
            // time as the server accepts them.
            CheckListDatabase db = new CheckListDatabase();
            List<CheckList> Details;
            // Details refers to the same list as Listhere, so the loop bound and the item lookups
            // read the same items.
            Details = Listhere;

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                
                try
                {

                    // The device IP is fetched once and reused for every item's request, even when
                    // the list is empty.
                    string ipadd = await GetIPAddress();


                    for (int i = 0; i < Listhere.Count(); i++)
                    {
                        // A new HttpClient and BaseAddress are built for each item, and that full
                        // endpoint URL is passed straight to PostAsync.
                        HttpClient client = new HttpClient();
                        client.BaseAddress = new Uri(App.Method_Name + "/InsertEmergencyMgtChecklist");
                        // Each value is AES-encrypted, then URL-encoded so that characters such as
                        // '+' or '/' in the ciphertext survive form encoding. The academic year
                        // defaults to the year three months back: a date in February falls back to
                        // the previous calendar year, and a date from April on gives the current
                        // year. Concatenating null appends nothing, so mac_address goes out empty.
                        HttpContent content = new StringContent("udise_cd="
                                                              + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                                                              "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", (DateTime.Now.AddMonths(-3)).Year.ToString()))) +
                                                              "&item_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.ElementAt(i).ID)) +
                                                              "&yes_no=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.ElementAt(i).Extra1)) +
                                                              "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipadd)) +
                                                             "&mac_address=" + null,
                                                             Encoding.UTF8, "application/x-www-form-urlencoded");
                        var result = await client.PostAsync(client.BaseAddress, content);
                        // A non-success HTTP status aborts the whole upload with 500 and no alert.
                        // Items sent before it stay flagged as synced, and later items are not
                        // tried.
                        if (!result.IsSuccessStatusCode)
                        {
                            return 500;
                        }
                        var resultContent = await result.Content.ReadAsStringAsync();
                        // The response must be an object whose Result array holds a first entry
                        // with Status_Code and message fields. A missing field makes the indexing
                        // throw, which the general catch turns into 500.
                        JObject parsed = JObject.Parse(resultContent);

                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            // The parameter is this item's ID, so only the row just accepted is
                            // flagged, and it stays flagged even if a later item fails.
                            db.CustomCheckList("update CheckList set isSync = 'Y' where ID = ?",
                                             new string[] { Details.ElementAt(i).ID });
                        }
                        else
                        {
                            // The alert shows Message when LanguageCode is "en", which is also the
                            // default when it is unset, and Message_hi for any other code.
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }
                            // Returning here ends the loop, so items after the rejected one are
                            // never sent. A non-numeric Status_Code makes int.Parse throw, and the
                            // general catch returns 500.
                            return int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }

                    }
                    // Reached only after every item got a 200 from the server, or when the list is
                    // empty.
                    return 200;                  
                }
                catch(OperationCanceledException ex)
                {
                    // HttpClient reports a request timeout as a TaskCanceledException, which
                    // derives from OperationCanceledException, so timeouts land here and show the
                    // localized time-out alert.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    // TimeoutException and SocketException get the same time-out alert, and all
                    // four catches return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any other exception, such as malformed JSON or a failed parse, shows its raw
                    // message.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertEmergencyMgtChecklist", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // When offline, the method shows the localized no-internet alert and reports 500
                // without touching the database.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                platform = 500;
            }

            return platform;
        }

        /// <summary>
        /// Posts only the first Building in the list and returns 200 when the server's Status_Code
        /// is "200". It returns 500 when offline or on an HTTP or exception failure, and otherwise
        /// shows the server's message and returns its code. An empty list makes FirstOrDefault
        /// return null, the field access throws, and the general catch returns 500.
        /// </summary>
        public static async Task<int> InsertInstBuilding(List<Building> Listhere)
        {
            int status_code = 0;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    List<Building> _building = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertInstBuilding");
                    // Every field is encrypted and URL-encoded before the body is built. The
                    // server field here is named udise_code, not udise_cd as in the checklist
                    // upload.
                    string udise_cd = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // The academic year default is the same three-months-back rule as in the
                    // checklist upload.
                    string academic_yr = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", (DateTime.Now.AddMonths(-3)).Year.ToString())));
                    // Each field is read from the first element only, so any further buildings in
                    // the list are ignored.
                    string buidling_desc = HttpUtility.UrlEncode(AESCryptography.EncryptAES(_building.FirstOrDefault().buidling_desc));
                    string no_of_floors = HttpUtility.UrlEncode(AESCryptography.EncryptAES(_building.FirstOrDefault().no_of_floors));
                    string Any_structural_hazard_identified = HttpUtility.UrlEncode(AESCryptography.EncryptAES(_building.FirstOrDefault().Any_structural_hazard_identified));
                    string structural_hazard_identified_desc = HttpUtility.UrlEncode(AESCryptography.EncryptAES(_building.FirstOrDefault().structural_hazard_identified_desc));
                    string buildings_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(_building.FirstOrDefault().buildings_id));
                    string ipadd = await GetIPAddress();
                    HttpContent content = new StringContent("udise_code=" + udise_cd +
                                                            "&academic_yr=" + academic_yr +
                                                            "&buidling_desc=" + buidling_desc +
                                                            "&no_of_floors=" + no_of_floors +
                                                            "&Any_structural_hazard_identified=" + Any_structural_hazard_identified +
                                                            "&structural_hazard_identified_desc=" + structural_hazard_identified_desc +
                                                            "&buildings_id=" + buildings_id +
                                                            "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipadd)) +
                                                            "&mac_address=" + null,
                                                            Encoding.UTF8, "application/x-www-form-urlencoded");
                    // Unlike the checklist upload, an HTTP failure here shows the status code
                    // before returning 500.
                    var result = await client.PostAsync(client.BaseAddress, content);
                    if (!result.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", result.StatusCode), App.Btn_OK);
                        return 500;
                    }
                    var resultContent = await result.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(resultContent);

                    // A 200 returns at once. Otherwise the server message is shown and its
                    // Status_Code becomes the return value through status_code.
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
                        // int.Parse throws on a non-numeric code, and the general catch turns that
                        // into 500.
                        status_code = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch(OperationCanceledException ex)
                {
                    // Cancellation, timeout and socket errors share the localized time-out alert
                    // and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Other exceptions, such as an empty list or malformed JSON, show the raw
                    // exception message.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertInstBuilding", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // When offline, the method alerts and returns 500 through status_code.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                status_code = 500;
            }
            return status_code;
        }

        /// <summary>
        /// Posts only the first Floor in the list, sending twelve of its fields plus the shared
        /// udise, academic year and IP values. It returns the same codes as InsertInstBuilding:
        /// 200, 500, or the server's own Status_Code. An empty list throws at the first field
        /// access and ends as 500.
        /// </summary>
        public static async Task<int> InsertFloorDetails(List<Floor> Listhere)
        {
            int status_code = 0;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    List<Floor> floor = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertFloorDetails");
                    // The common parameters are built exactly as in InsertInstBuilding, including
                    // the udise_code field name and the three-months-back academic year default.
                    string udise_cd = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string academic_yr = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", (DateTime.Now.AddMonths(-3)).Year.ToString())));
                    // Floor fields come from the first element only, so further floors in the list
                    // are not sent.
                    string buiding_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().buiding_id));
                    string floor_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().floor_id));
                    string no_of_rooms = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().no_of_rooms));
                    string whether_any_disaster_prone_area_located = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().whether_any_disaster_prone_area_located));
                    string dp_area_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().dp_area_id));
                    string details_disaster_prione_area = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().details_disaster_prione_area));
                    string no_pr_exit_point = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().no_pr_exit_point));
                    string no_sec_exit_point = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().no_sec_exit_point));
                    string hitem_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().hitem_id));
                    string no_h_item = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().no_h_item));
                    string h_item_desc = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().h_item_desc));
                    string details_h_item = HttpUtility.UrlEncode(AESCryptography.EncryptAES(floor.FirstOrDefault().details_h_item));
                    string ipadd = await GetIPAddress();
                    // Form field names match the Floor property names. mac_address is sent empty
                    // because null concatenates as nothing.
                    HttpContent content = new StringContent("udise_code=" + udise_cd +
                                                            "&academic_yr=" + academic_yr +
                                                            "&buiding_id=" + buiding_id +
                                                            "&floor_id=" + floor_id +
                                                            "&no_of_rooms=" + no_of_rooms +
                                                            "&whether_any_disaster_prone_area_located=" + whether_any_disaster_prone_area_located +
                                                            "&dp_area_id=" + dp_area_id +
                                                            "&details_disaster_prione_area=" + details_disaster_prione_area +
                                                            "&no_pr_exit_point=" + no_pr_exit_point +
                                                            "&no_sec_exit_point=" + no_sec_exit_point +
                                                            "&hitem_id=" + hitem_id +
                                                            "&no_h_item=" + no_h_item +
                                                            "&h_item_desc=" + h_item_desc +
                                                            "&details_h_item=" + details_h_item +
                                                            "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ipadd)) +
                                                            "&mac_address=" + null,
                                                            Encoding.UTF8, "application/x-www-form-urlencoded");
                    var result = await client.PostAsync(client.BaseAddress, content);
                    // An HTTP failure alerts with the status code and returns 500.
                    if (!result.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", result.StatusCode), App.Btn_OK);
                        return 500;
                    }
                    var resultContent = await result.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(resultContent);

                    // Only the exact string "200" counts as success. Any other code is shown to
                    // the user and returned as an int.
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
                        // A non-numeric code makes int.Parse throw, and the general catch returns
                        // 500.
                        status_code = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                    }
                }
                catch(OperationCanceledException ex)
                {
                    // Cancellation, including HttpClient timeouts, plus TimeoutException and
                    // SocketException, all show the time-out alert and return 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (TimeoutException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (Exception ex)
                {
                    // Any remaining exception, such as an empty list or unparsable JSON, shows its
                    // raw message.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertFloorDetails", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // When offline, the method alerts with the no-internet text and returns 500.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                status_code = 500;
            }
            return status_code;
        }

        /// <summary>
        /// Asks the server to record the DM plan status for the given state, district and block
        /// codes, together with the udise value and academic year. It returns no status, so callers
        /// cannot tell success from failure. The server's message is shown whenever the response
        /// object has any content, whatever its Status_Code.
        /// </summary>
        public static async Task insertDMplanStatus(string _state_code, string _district_code, string _block_code)
        {
            
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/insertDMplanStatus");
                    // Only five fields are sent, and unlike the Insert methods there is no
                    // ip_address or mac_address.
                    HttpContent content = new StringContent("udise_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")))
                        + "&state_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(_state_code))
                        + "&district_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(_district_code))
                        + "&block_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(_block_code))
                        + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", (DateTime.Now.AddMonths(-3)).Year.ToString()))),
                        Encoding.UTF8, "application/x-www-form-urlencoded");
                    var result = await client.PostAsync(client.BaseAddress, content);
                    if (!result.IsSuccessStatusCode)
                    {
                        // An HTTP failure shows the status code and stops without parsing the
                        // body.
                        await Application.Current.MainPage.DisplayAlert(App.AppName, result.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return;
                    }
                    var resultContent = await result.Content.ReadAsStringAsync();
                    JObject parsed = JObject.Parse(resultContent);
                    // HasValues is false only for an empty JSON object, and then nothing is shown.
                    // If Result or a message field is missing, the indexing throws and the catch
                    // below reports it.
                    if (parsed.HasValues)
                    {
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // There are no separate timeout catches here, so timeouts and socket errors
                    // also appear as this raw exception message.
                    await Application.Current.MainPage.DisplayAlert("Exception checkDMPlanforApproval", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                }
            }
            else
            {
                // When offline, only the no-internet alert is shown.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            
        }

    }
}
