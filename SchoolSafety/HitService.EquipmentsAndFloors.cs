/*
 * Downloads four sets of school safety data from the server and replaces the matching local tables
 * with them: DM kit equipment rows, floor master lists, building descriptions and per-floor
 * details. Each public static method takes the same path. It checks for internet access, POSTs a
 * form-encoded body to App.Method_Name plus its own path, and parses the JSON reply. When
 * Result[0].Status_Code is "200", it clears its local table and then inserts one row per child of
 * a named array. None of the methods calls another here; each builds its own HttpClient and
 * database helpers and reads only Preferences and App values. Each returns 200 on success, the
 * server's own status code when the server reports failure, and 500 after an alert for any other
 * failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.Sockets;
using System.Web;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Fetches the school's DM kit equipment records for the stored udise code and academic
        /// year, then rebuilds the DM_EquipmentsDetails table from them.
        /// </summary>
        public async static Task<int> GetDMKITEquipments()
        {
            DM_EquipmentsDetails_Database DM_EquipmentsDetails_DB = new DM_EquipmentsDetails_Database();

            // Without Internet access no request is made and nothing is deleted; the final else
            // branch shows the localized no-internet text and returns 500.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new client is made for each call, and BaseAddress holds the full endpoint
                    // URL. That address is passed straight to PostAsync, so no relative path is
                    // appended.
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/GetDMKITEquipments")
                    };
                    // Both values are AES-encrypted and then URL-encoded so that reserved
                    // characters in the encrypted text survive form decoding. When "ay" is unset,
                    // the year falls back to the year three months ago: from January to March that
                    // is the previous calendar year, and from April onward the current one.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    // A client timeout surfaces as TaskCanceledException, which derives from
                    // OperationCanceledException and is handled by the first catch below.
                    HttpResponseMessage result = await client.PostAsync(client.BaseAddress, content);

                    // Any non-2xx HTTP status skips parsing and goes to the alert that names the
                    // status, returning 500.
                    if (result.IsSuccessStatusCode)
                    {
                        // JObject.Parse throws on a body that is not a JSON object, and that
                        // exception lands in the general catch.
                        JObject response = JObject.Parse(await result.Content.ReadAsStringAsync());
                        // An empty object such as {} has no values and takes the generic "OOPs"
                        // branch.
                        if (response.HasValues)
                        {
                            // The server's own status is in the first element of the Result array,
                            // and only the exact string "200" counts as success. A missing Result
                            // or an empty array throws, which ends in the general catch with 500.
                            if (response["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // The table is cleared before any row is inserted, so after a 200
                                // it holds only what this reply carried. If the reply has no
                                // DMKITEquipmentsData key, the table stays empty and 200 is still
                                // returned.
                                DM_EquipmentsDetails_DB.DeleteDM_EquipmentsDetails();

                                // Iterating a JObject yields its top-level properties. The key is
                                // trimmed before comparison, so a name with surrounding spaces
                                // still matches.
                                foreach (var item in response)
                                {
                                    if (item.Key.Trim() == "DMKITEquipmentsData")
                                    {
                                        var _DMKITEquipmentsData = item.Value;
                                        // One instance is created per array, and its fields are
                                        // overwritten for each child before every
                                        // AddDM_EquipmentsDetails call.
                                        DM_EquipmentsDetails DM_EquipmentsDetails_ = new DM_EquipmentsDetails();

                                        foreach (var Child in _DMKITEquipmentsData)
                                        {
                                            // Each indexer must find its key. A missing key yields
                                            // null and ToString throws, which sends control to the
                                            // general catch after the table was cleared and
                                            // possibly partly refilled.
                                            DM_EquipmentsDetails_.udise_code = Child["udise_code"].ToString();
                                            DM_EquipmentsDetails_.academic_yr = Child["academic_yr"].ToString();
                                            DM_EquipmentsDetails_.buiding_id = Child["buiding_id"].ToString();
                                            DM_EquipmentsDetails_.floor_id = Child["floor_id"].ToString();
                                            DM_EquipmentsDetails_.dmkitid = Child["dmkitid"].ToString();
                                            DM_EquipmentsDetails_.person_in_charge = Child["person_in_charge"].ToString();
                                            DM_EquipmentsDetails_.available = Child["available"].ToString();
                                            DM_EquipmentsDetails_.quantity = Child["quantity"].ToString();
                                            DM_EquipmentsDetails_.whether_working = Child["whether_working"].ToString();
                                            DM_EquipmentsDetails_.need_repair = Child["need_repair"].ToString();
                                            DM_EquipmentsDetails_.location_on_floor = Child["location_on_floor"].ToString();
                                            DM_EquipmentsDetails_.remarks = Child["remarks"].ToString();

                                            DM_EquipmentsDetails_DB.AddDM_EquipmentsDetails(DM_EquipmentsDetails_);

                                        }
                                    }
                                }
                                return 200;
                            }
                            else
                            {
                                // Any language code other than "en", the default, shows the
                                // Message_hi text instead of Message.
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // The failing server code is returned as an int so callers can
                                // tell it apart from 200 and 500. A non-numeric code makes
                                // int.Parse throw, and the general catch then returns 500.
                                return int.Parse(response["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;                          
                        }
                    }
                    else
                    {
                        // StatusCode.ToString gives the enum name, so a 404 reply reads "NotFound
                        // Failed to connect to server".
                        await Application.Current.MainPage.DisplayAlert(App.AppName, result.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }

                }
                catch (OperationCanceledException ex)
                {
                   // Cancellations, timeouts and socket errors all show the same localized
                   // time_out title and message, looked up through App.LableTextAsync with
                   // "Unknown" as the fallback.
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
                    // Any other exception, including JSON parse and key lookup errors from above,
                    // shows its raw message under a title naming this method.
                    await Application.Current.MainPage.DisplayAlert("Exception GetDMKITEquipments", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // This localized no-internet alert is the only effect of this path.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500; 
            }
        }

        /// <summary>
        /// Downloads the two floor master lists, disaster-prone areas and hazardous items, and
        /// replaces both local master tables. No school or year parameter is sent. It returns 200,
        /// the server's code, or 500, like the other methods.
        /// </summary>
        public async static Task<int> GetFloorMasters()
        {
            FloorDisasterProneareaMasterDatabase FloorDisasterProneareaMasterDB = new FloorDisasterProneareaMasterDatabase();
            FloorHazardousitemMasterDatabase FloorHazardousitemMasterDB = new FloorHazardousitemMasterDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/GetFloorMasters")
                    };
                    // The body is a fixed form pair with no per-school data, so only the endpoint
                    // decides what comes back.
                    var content = new StringContent("t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage result = await client.PostAsync(client.BaseAddress, content);

                    if (result.IsSuccessStatusCode)
                    {
                        JObject response = JObject.Parse(await result.Content.ReadAsStringAsync());
                        if (response.HasValues)
                        {
                            if (response["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                // Both master tables are cleared before either list is read. A
                                // reply that lacks one list leaves that table empty and still
                                // returns 200.
                                FloorHazardousitemMasterDB.DeleteFloorHazardousitemMaster();

                                FloorDisasterProneareaMasterDB.DeleteFloorDisasterProneareaMaster();
                                // The lists sit inside the FloorMaster property, whose ToString
                                // text is parsed again as a new JObject. This works whether the
                                // property holds a nested object or a JSON string. From here on
                                // response refers only to the inner object; if FloorMaster is
                                // missing, ToString on null throws into the general catch.
                                response = JObject.Parse(response["FloorMaster"].ToString());

                                foreach (var item in response)
                                {
                                    // Each key is tested against both list names independently,
                                    // and a key matching neither is ignored.
                                    if (item.Key.Trim() == "InstfloorDisasterPronearea")
                                    {
                                        foreach (var Child in item.Value)
                                        {
                                            // A fresh FloorDisasterProneareaMaster is built for
                                            // every child, copying ID, Name and Name_hi as
                                            // strings.
                                            FloorDisasterProneareaMaster _floorDisasterProneareaMaster = new FloorDisasterProneareaMaster();
                                            _floorDisasterProneareaMaster.ID = Child["ID"].ToString();
                                            _floorDisasterProneareaMaster.Name = Child["Name"].ToString();
                                            _floorDisasterProneareaMaster.Name_hi = Child["Name_hi"].ToString();

                                            FloorDisasterProneareaMasterDB.AddFloorDisasterProneareaMaster(_floorDisasterProneareaMaster);

                                        }
                                    }
                                    if (item.Key.Trim() == "InstfloorHazardousitem")
                                    {
                                        var _InstfloorHazardousitem = item.Value;
                                        // Unlike the disaster-prone loop, this one reuses a single
                                        // FloorHazardousitemMaster instance and overwrites it for
                                        // every child before each Add call.
                                        FloorHazardousitemMaster _floorHazardousitemMaster = new FloorHazardousitemMaster();

                                        foreach (var Child in _InstfloorHazardousitem)
                                        {
                                            _floorHazardousitemMaster.ID = Child["ID"].ToString();
                                            _floorHazardousitemMaster.Name = Child["Name"].ToString();
                                            _floorHazardousitemMaster.Name_hi = Child["Name_hi"].ToString();

                                            FloorHazardousitemMasterDB.AddFloorHazardousitemMaster(_floorHazardousitemMaster);

                                        }
                                    }

                                }
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // The reparse at FloorMaster happens only on the 200 branch, so
                                // response here is still the outer reply that holds Result.
                                return int.Parse(response["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;                           
                        }
                    }
                    else
                    {
                        // The body is not read when the HTTP status fails; only the status name
                        // reaches the user.
                        await Application.Current.MainPage.DisplayAlert(App.AppName, result.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }

                }
                catch (OperationCanceledException ex)
                {
                    // Timeouts, cancellations and socket errors all share one localized alert and
                    // return 500.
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
                    // Any other exception shows its raw message under a title naming this method
                    // and returns 500.
                    await Application.Current.MainPage.DisplayAlert("Exception GetFloorMasters", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // With no Internet access, neither master table is touched.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }

        /// <summary>
        /// Refreshes the building description master for the stored school and year and records
        /// each inserted row in RequiredUpdateDatabase. ShowAlert affects only the alert for a
        /// non-200 server status. That alert is shown when ShowAlert is "N", the default, and
        /// skipped for any other value; every other alert is shown regardless.
        /// </summary>
        public async static Task<int> Getbuilding_description_populate(string ShowAlert = "N")
        {
            BuildingDescMasterDatabase _buildingDescMasterDatabase = new BuildingDescMasterDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/Getbuilding_description_populate")
                    };
                    // The body is the same encrypted pair as the equipment call, except that the
                    // year field is named academic_year here rather than academic_yr.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_year=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage result = await client.PostAsync(client.BaseAddress, content);

                    if (result.IsSuccessStatusCode)
                    {
                        JObject response = JObject.Parse(await result.Content.ReadAsStringAsync());
                        if (response.HasValues)
                        {
                            if (response["Result"][0]["Status_Code"].ToString() == "200")
                            {

                                // Created only on the success path, because it is used only while
                                // rows are inserted.
                                RequiredUpdateDatabase _requiredUpdateDatabase = new RequiredUpdateDatabase();

                                // Clearing happens before the loop, so a reply without
                                // BuildingDescDATA leaves the master empty and still returns 200.
                                _buildingDescMasterDatabase.DeleteBuildingDescMaster();

                                foreach (var item in response)
                                {
                                    if (item.Key.Trim() == "BuildingDescDATA")
                                    {
                                        var _buildingDescDATA = item.Value;
                                        // One instance is reused and overwritten for every child
                                        // before each AddBuildingDescMaster call.
                                        BuildingDescMaster _buildingDescMaster = new BuildingDescMaster();

                                        foreach (var Child in _buildingDescDATA)
                                        {
                                            // ID, NM and no_of_floors are stored as the strings
                                            // the JSON renders; a numeric no_of_floors of 3
                                            // becomes "3".
                                            _buildingDescMaster.ID = Child["ID"].ToString();
                                            _buildingDescMaster.NM = Child["NM"].ToString();
                                            _buildingDescMaster.no_of_floors = Child["no_of_floors"].ToString();

                                            _buildingDescMasterDatabase.AddBuildingDescMaster(_buildingDescMaster);

                                            // Marks this method's data as updated and refills the
                                            // required-update list after every inserted row. Three
                                            // rows mean three pairs of calls, and an empty or
                                            // missing BuildingDescDATA means none at all.
                                            _requiredUpdateDatabase.UpdateDataDone("Getbuilding_description_populate");
                                            _requiredUpdateDatabase.FillRequiredUpdate();
                                        }
                                    }
                                }
                                return 200;

                            }
                            else
                            {
                                // With any ShowAlert value other than "N", the server's failure
                                // message is suppressed, but its code is still returned.
                                if (ShowAlert == "N")
                                {
                                    if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                                return int.Parse(response["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;                           
                        }
                    }
                    else
                    {
                        // This alert ignores ShowAlert and is shown whenever the HTTP status
                        // fails.
                        await Application.Current.MainPage.DisplayAlert(App.AppName, result.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }               

                }
                catch (OperationCanceledException ex)
                {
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
                    // Exception alerts are also shown regardless of ShowAlert.
                    await Application.Current.MainPage.DisplayAlert("Exception Getbuilding_description_populate", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // The no-internet alert is shown whatever ShowAlert holds.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }

        /// <summary>
        /// Downloads the per-floor details for the stored school and year, covering building,
        /// rooms, exit points, disaster-prone areas and hazardous items, then rebuilds the Floor
        /// table. It returns 200, the server's code, or 500, like the other methods.
        /// </summary>
        public async static Task<int> Getinstfloordetails()
        {
            FloorDatabase _FloorDB = new FloorDatabase();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/Getinstfloordetails")
                    };
                    // Uses academic_yr as the year field name, like the equipment call and unlike
                    // the building description call.
                    var content = new StringContent("udise_code=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) + "&academic_yr=" + HttpUtility.UrlEncode( AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage result = await client.PostAsync(client.BaseAddress, content);

                    if (result.IsSuccessStatusCode)
                    {
                        JObject response = JObject.Parse(await result.Content.ReadAsStringAsync());
                        if (response.HasValues)
                        {
                            if (response["Result"][0]["Status_Code"].ToString() == "200")
                            {
                               
                                // The Floor table is emptied before the reply's rows are read, so
                                // the table always mirrors only the latest successful reply.
                                _FloorDB.DeleteFloor();

                                foreach (var item in response)
                                {
                                    // Only the InstfloorDATA property is read; any other top-level
                                    // key, including Result, is skipped.
                                    if (item.Key.Trim() == "InstfloorDATA")
                                    {
                                        var _removeItemData = item.Value;
                                        // One Floor instance is reused, and all its fields are
                                        // overwritten for each child before AddFloor is called.
                                        Floor _Floor = new Floor();

                                        foreach (var Child in _removeItemData)
                                        {
                                            // Seventeen fields are copied one to one using the key
                                            // names exactly as the server spells them, such as
                                            // buiding_id and details_disaster_prione_area. A key
                                            // absent from a child throws and ends in the general
                                            // catch.
                                            _Floor.udise_code = Child["udise_code"].ToString();
                                            _Floor.academic_yr = Child["academic_yr"].ToString();
                                            _Floor.buiding_id = Child["buiding_id"].ToString();
                                            _Floor.buidling_desc = Child["buidling_desc"].ToString();
                                            _Floor.floor_id = Child["floor_id"].ToString();
                                            _Floor.floor_desc = Child["floor_desc"].ToString();
                                            _Floor.no_of_rooms = Child["no_of_rooms"].ToString();
                                            _Floor.whether_any_disaster_prone_area_located = Child["whether_any_disaster_prone_area_located"].ToString();
                                            _Floor.dp_area_id = Child["dp_area_id"].ToString();
                                            _Floor.details_disaster_prione_area = Child["details_disaster_prione_area"].ToString();
                                             _Floor.Area_desc = Child["Area_desc"].ToString();
                                            _Floor.no_pr_exit_point = Child["no_pr_exit_point"].ToString();
                                            _Floor.no_sec_exit_point = Child["no_sec_exit_point"].ToString();
                                            _Floor.hitem_id = Child["hitem_id"].ToString();
                                            _Floor.no_h_item = Child["no_h_item"].ToString();
                                            _Floor.h_item_desc = Child["h_item_desc"].ToString();
                                            _Floor.details_h_item = Child["details_h_item"].ToString();
                                          
                                            // Each child is added as soon as it is filled, so an
                                            // exception on a later child leaves the earlier rows
                                            // in the table.
                                            _FloorDB.AddFloor(_Floor);
                                        }
                                    }
                                }

                                // This return is also reached when InstfloorDATA is absent,
                                // leaving the Floor table empty.
                                return 200;
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, response["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                                // A non-numeric server code makes int.Parse throw, so the result
                                // becomes 500 through the general catch.
                                return int.Parse(response["Result"][0]["Status_Code"].ToString());
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                            return 500;                           
                        }
                    }
                    else
                    {
                        // The status name, such as "InternalServerError" for a 500 reply, is
                        // shown, and the method returns 500.
                        await Application.Current.MainPage.DisplayAlert(App.AppName, result.StatusCode.ToString() + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return 500;
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // The three network-related catches show the same localized time_out alert,
                    // and each returns 500.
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
                    // Any remaining exception, including missing keys in a child, shows its
                    // message under a title naming this method.
                    await Application.Current.MainPage.DisplayAlert("Exception Getinstfloordetails", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return 500;
                }
            }
            else
            {
                // Without Internet access the request is skipped, the Floor table keeps its
                // previous rows, and 500 is returned.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }
        }
    }
}
