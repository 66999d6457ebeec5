/*
 * Fetches device context and reference data for the app: the public IP address, the current
 * location, and master lists of UI labels, districts, blocks and academic years. Each master
 * download first checks Connectivity, then posts a form body to a path under App.Method_Name and
 * parses the JSON reply. Only when Result[0].Status_Code is "200" does it clear the local table,
 * insert the returned rows and mark that table done through RequiredUpdateDatabase. Every failure
 * is reported through alerts on Application.Current.MainPage, so these methods need a main page to
 * exist before they are called. The district and academic-year downloads end by reloading App
 * lists from the local tables, so previously cached rows stay in use after most failures.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Static database handles shared by the whole app. GetDistrictMaster, GetBlocks and
        /// GetAcademicYear each assign a new instance to their own field on every call.
        /// </summary>
        public static LoginDataDatabase loginDataDatabase;
        public static DistrictMasterDatabase districtMasterDatabase;
        public static BlockMasterDatabase blockMasterDatabase;
        public static AcademicYearDatabase academicYearDatabase;
        public static InstitutionFundedByDatabase institutionFundedByDatabase;
        public static InstitutionTypeDatabase institutionTypeDatabase;
        public static InstituteDetailsDatabase instituteDetailsDatabase;
        public static InstitutePrincipleDatabase institutePrincipleDatabase;
        public static StudentDetailsDatabase studentDetailsDatabase;
        public static StaffDetailsDatabase staffDetailsDatabase;
        public static SocialServicesDatabase socialServicesDatabase;
        public static AwarenessActivityMenuDatabase awarenessActivityMenuDatabase;
        public static AwarenessActivitiesDatabase awarenessActivitiesDatabase;
        public static MockDrillDatabase mockDrillDatabase;
        public static TrainingDatabase trainingDatabase;
        public static DM_Equipments_Database dM_Equipments_Database;
        /// <summary>
        /// Returns the public IP address as seen by an external echo service when the device
        /// reports internet access. Otherwise it returns the first address the local host name
        /// resolves to.
        /// </summary>
        public static async Task<string> GetIPAddress()
        {
            string IP;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new HttpClient is created on every call, and no timeout other than the
                    // default is set.
                    HttpClient client = new HttpClient();
                    // The service answers with a JSON object. Only its "ip" property is read, and
                    // it is returned as a plain string.
                    var s = await (await client.GetAsync("https://api.myip.com")).Content.ReadAsStringAsync();
                    JObject jdata = JObject.Parse(s);
                    var ip = jdata["ip"];
                    return jdata["ip"].ToString();
                }
                catch
                {
                    // Any failure of the web lookup, whether network, HTTP or JSON parsing, falls
                    // back to the same local DNS lookup used in the offline branch.
                    return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault().ToString();
                }
            }
            else
            {
                IP = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault().ToString();
            }
            return IP;
        }
        /// <summary>
        /// Sets App.Latitude, App.Longitude, App.Accuracy and App.LocationWiseTime as strings and a
        /// local time. It tries the cached last-known fix first, then a fresh fix. When location is
        /// unsupported, disabled or not permitted, or any other error occurs, it writes "0.00" into
        /// latitude and longitude. It does not reset accuracy or time in that case.
        /// </summary>
        public static async Task GetLocation()   //Method to get location coordinates
        {
            try
            {
                // The lowest accuracy level is requested for the fresh fix only, which favours a
                // quick answer over precision.
                var request = new GeolocationRequest(GeolocationAccuracy.Lowest);
                // The last-known fix is cheap and may be null. It fills the App values early so
                // that something is set even if the fresh request later fails.
                var location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    App.Latitude = location.Latitude.ToString(); //gets the Latitude
                    App.Longitude = location.Longitude.ToString();//gets the Longitude
                    App.Accuracy = location.Accuracy.ToString();
                    // The timestamp's date-time is formatted and parsed back, which drops
                    // fractional seconds. The parsed value has an unspecified kind, and
                    // ConvertTimeFromUtc treats it as UTC. For example, 10:15:30.750 becomes
                    // 10:15:30 and is then shifted by the device's UTC offset.
                    App.LocationWiseTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.ParseExact(location.Timestamp.DateTime.ToString("dd-MM-yyyy HH:mm:ss"), "dd-MM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), TimeZoneInfo.Local);
                }

                // When the fresh fix succeeds, it overwrites every value taken from the last-known
                // fix. If this call throws, the catch blocks below replace latitude and longitude
                // with "0.00", while accuracy and time keep the last-known values.
                var location1 = await Geolocation.GetLocationAsync(request);
                if (location1 != null)
                {
                    App.Latitude = location1.Latitude.ToString();
                    App.Longitude = location1.Longitude.ToString();
                    App.Accuracy = location1.Accuracy.ToString();
                    App.LocationWiseTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.ParseExact(location1.Timestamp.DateTime.ToString("dd-MM-yyyy HH:mm:ss"), "dd-MM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), TimeZoneInfo.Local);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Location is unsupported on this device, so the user is told the app cannot run
                // here and the main window is asked to close.
                await Application.Current.MainPage.DisplayAlert(App.AppName, fnsEx.Message + "\nApp cannnot be used on this device", App.Btn_OK);
                Process.GetCurrentProcess().CloseMainWindow();
                App.Latitude = "0.00"; App.Longitude = "0.00";
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // DisplayAlert returns true for the accept button, here "No Thanks", and false for
                // the cancel button, "Settings". Declining closes the main window. Choosing
                // Settings opens the app's system settings page so location can be turned on.
                var test = await Application.Current.MainPage.DisplayAlert(App.AppName, fneEx.Message + "\nApp cannnot be used without location service", "No Thanks", "Settings");
                if (test == true)
                {
                    Process.GetCurrentProcess().CloseMainWindow();
                }
                else
                {
                    AppInfo.ShowSettingsUI();
                }
                // The coordinates are zeroed after the dialog whichever button was pressed, so
                // code reading App.Latitude never sees a stale fix from this failed call.
                App.Latitude = "0.00"; App.Longitude = "0.00";
            }
            catch (PermissionException pEx)
            {
                // A denied location permission gets the same two-button dialog and the same
                // handling as a disabled location service.
                var test = await Application.Current.MainPage.DisplayAlert(App.AppName, pEx.Message + "\nApp cannnot be used without location service", "No Thanks", "Settings");
                if (test == true)
                {
                    Process.GetCurrentProcess().CloseMainWindow();
                }
                else
                {
                    AppInfo.ShowSettingsUI();
                }
                App.Latitude = "0.00"; App.Longitude = "0.00";
            }
            catch (Exception)
            {
                // Any other error zeroes the coordinates without showing the user anything.
                App.Latitude = "0.00"; App.Longitude = "0.00";
            }
        }
        /// <summary>
        /// Refreshes the label translations and returns a status code. The codes are 200 on
        /// success, 101 with no internet, 300 when the HTTP status is not a success, and 500 for a
        /// server-reported error, an empty JSON object or any exception. In every case the label
        /// cache for FormID has already been filled from the local table, so the caller can show
        /// labels even when the refresh fails.
        /// </summary>
        public async Task<int> GetLanguageMaster(string FormID)
        {
            int result = 0;
            LanguageMasterDatabase database = new LanguageMasterDatabase();
            // The local labels for this form are loaded before any network work, so the offline
            // and failure paths still have text to show.
            await database.FillLanguageMasterAsync(FormID);
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int exceptionValue = 0;
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/LanguageMaster");
                    // The endpoint takes no real parameters. A fixed form-encoded body is posted
                    // so that the request is a form POST.
                    StringContent httpContent = new StringContent("t=t", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, httpContent);
                    if (!(response.IsSuccessStatusCode))
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                        // A non-success HTTP status is reported with its status code in the
                        // message and returns 300, which is distinct from the 500 used for other
                        // failures.
                        return 300;
                    }
                    var s = await response.Content.ReadAsStringAsync();
                    JObject jdata = JObject.Parse(s);
                    if (jdata.HasValues)
                    {
                        // Result[0].Status_Code is compared as a string. Any value other than
                        // "200" is treated as an error whose message comes from the server.
                        if (jdata["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                            // Every stored label is deleted before the new rows are inserted. If
                            // an exception occurs part way through, the table holds only the rows
                            // added so far, and the method returns 500.
                            database.DeleteLanguageMaster();
                            foreach (KeyValuePair<string, JToken> prop in jdata)
                            {
                                if (prop.Key == "LanguageMaster")
                                {
                                    JToken children1 = prop.Value;
                                    // One LanguageMaster instance is created once and refilled for
                                    // each row before being passed to AddLanguageMaster.
                                    var data = new LanguageMaster();
                                    foreach (JToken child in children1)
                                    {
                                        data.form_id = child["form_id"].ToString();
                                        data.lable_id = child["lable_id"].ToString();
                                        data.lable_hi = child["lable_hi"].ToString();
                                        data.lable_en = child["lable_en"].ToString();
                                        database.AddLanguageMaster(data);
                                    }
                                    // The table is marked done only when a "LanguageMaster"
                                    // property is present in the reply. The required-update state
                                    // is then reloaded.
                                    requiredUpdateDatabase.UpdateDataDone("LanguageMaster");
                                    requiredUpdateDatabase.FillRequiredUpdate();
                                }
                            }
                            // The cache for FormID is filled again, now from the freshly inserted
                            // rows.
                            await database.FillLanguageMasterAsync(FormID);
                            return 200;
                        }
                        else
                        {
                            // The "LanguageCode" preference defaults to "en". Any other value
                            // selects the Hindi message field Message_hi.
                            if (Preferences.Get("LanguageCode", "en") == "en")
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message"].ToString(), App.Btn_OK);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            }
                            return 500;
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, "Server is Failed to Respond\nPlease try again!", App.Btn_OK);
                        return 500;
                    }
                }
                catch (OperationCanceledException)
                {
                    // HttpClient reports its own timeout as a TaskCanceledException, which is an
                    // OperationCanceledException, so a timed-out request lands here.
                    exceptionValue = 1;
                }
                catch (TimeoutException)
                {
                    exceptionValue = 2;
                }
                catch (SocketException)
                {
                    exceptionValue = 3;
                }
                catch (Exception)
                {
                    // Every other exception, including JSON parse errors and missing properties,
                    // returns 500 without an alert.
                    return 500;
                }
                // Cancellation, timeout and socket errors all show the same time-out alert. Its
                // title and text are looked up from the "common" label form, with "Unknown" shown
                // when a label is missing.
                switch (exceptionValue)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 500;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 500;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        return 500;
                    default:
                        break;
                }

            }
            else
            {
                // Returns 101 without touching the server. The local labels loaded at the start
                // remain in the cache.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 101;
            }
            return result;
        }

        /// <summary>
        /// Downloads the district list, replaces the local DistrictMaster table on success, and
        /// always finishes by loading App.ListDistrictMasters from that table. The method returns
        /// nothing. Errors are only shown as alerts, and the previously stored districts are still
        /// loaded.
        /// </summary>
        public static async Task GetDistrictMaster()
        {
            districtMasterDatabase = new DistrictMasterDatabase();
            object EX = null;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int exceptionValue = 0;
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/DistrictMaster");
                    StringContent httpContent = new StringContent("t=t", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, httpContent);
                    if (!(response.IsSuccessStatusCode))
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                    }
                    else
                    {
                        var s = await response.Content.ReadAsStringAsync();
                        JObject jdata = JObject.Parse(s);
                        if (jdata.HasValues)
                        {
                            // On a "200" status the whole table is cleared before inserting.
                            // Without the delete, rows from earlier downloads would be duplicated.
                            if (jdata["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                districtMasterDatabase = new DistrictMasterDatabase();
                                districtMasterDatabase.DeleteDistrictMaster();
                                foreach (KeyValuePair<string, JToken> prop in jdata)
                                {
                                    if (prop.Key == "Districts")
                                    {
                                        JToken children1 = prop.Value;
                                        foreach (JToken child in children1)
                                        {
                                            // A new DistrictMaster object is created for each row,
                                            // with code, English name and Hindi name copied from
                                            // the reply.
                                            var data = new DistrictMaster();
                                            data.dist_code = child["dist_code"].ToString();
                                            data.dist_name = child["dist_name"].ToString();
                                            data.dist_name_hi = child["dist_name_hi"].ToString();
                                            districtMasterDatabase.AddDistrictMaster(data);
                                        }
                                        // The district table is marked done once, after all of its
                                        // rows are inserted.
                                        requiredUpdateDatabase.UpdateDataDone("DistrictMaster");
                                        requiredUpdateDatabase.FillRequiredUpdate();
                                    }
                                }
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException ocEX)
                {
                    EX = ocEX;
                    exceptionValue = 1;
                }
                catch (TimeoutException toEx)
                {
                    EX = toEx;
                    exceptionValue = 2;
                }
                catch (SocketException Ex)
                {
                    EX = Ex;
                    exceptionValue = 3;
                }
                catch (Exception ex)
                {
                    // Any other exception is kept so its message can be shown after the try block.
                    // An empty response body ends up here, because JObject.Parse throws on empty
                    // text.
                    EX = ex;
                    exceptionValue = 4;
                }
                switch (exceptionValue)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 4:
                        Exception ex1 = (Exception)EX;
                        // Unexpected errors show the raw exception message under a title naming
                        // the district download.
                        await Application.Current.MainPage.DisplayAlert("Exception In DistrictMaster", ex1.Message, App.Btn_OK);
                        break;
                    default:
                        break;
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            // This runs after every path, whether offline, on an HTTP error, on a server error or
            // on an exception. The list therefore always reflects whatever is stored locally,
            // sorted by dist_name.
            App.ListDistrictMasters = districtMasterDatabase.GetDistrictMaster("select * from DistrictMaster order by dist_name").ToList();
        }
        /// <summary>
        /// Downloads the blocks of one district and replaces only that district's stored blocks.
        /// Nothing is loaded into an App list here, so the results are reached through
        /// blockMasterDatabase. An empty reply body returns silently.
        /// </summary>
        public static async Task GetBlocks(string DisCode)
        {
            blockMasterDatabase = new BlockMasterDatabase();
            object EX = null;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int exceptionValue = 0;
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/BlockMaster");
                    // The district code is encrypted with AESCryptography and then URL-encoded, so
                    // that characters in the encrypted text survive the form encoding.
                    StringContent httpContent = new StringContent("dist_cd=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(DisCode)), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, httpContent);
                    if (!(response.IsSuccessStatusCode))
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                    }
                    else
                    {
                        var s = await response.Content.ReadAsStringAsync();
                        // An empty body returns immediately, with no alert and no change to the
                        // stored blocks.
                        if (string.IsNullOrEmpty(s))
                            return;
                        JObject jdata = JObject.Parse(s);
                        if (jdata.HasValues)
                        {
                            if (jdata["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                blockMasterDatabase = new BlockMasterDatabase();
                                //Deleting Prevoius Record of Blocks According to DistrictCode
                                if (blockMasterDatabase.GetBlockMaster(jdata["Blocks"][0]["dist_code"].ToString()).ToList().Any())
                                {
                                    // Only rows whose dist_code matches the first returned block
                                    // are deleted, with the code bound to the ? parameter. Other
                                    // districts' cached blocks are kept. If Blocks is an empty
                                    // array, the [0] lookup before this throws, and the "Exception
                                    // In BlockMaster" alert is shown.
                                    blockMasterDatabase.CustomToBlockMaster("delete from blockMaster where dist_code = ?", jdata["Blocks"][0]["dist_code"].ToString());
                                }
                                foreach (KeyValuePair<string, JToken> prop in jdata)
                                {
                                    if (prop.Key == "Blocks")
                                    {
                                        JToken children1 = prop.Value;
                                        // A single BlockMaster instance is created once and
                                        // refilled for each row before being passed to
                                        // AddBlockMaster.
                                        var data = new BlockMaster();
                                        foreach (JToken child in children1)
                                        {
                                            data.block_cd = child["block_cd"].ToString();
                                            data.block_name = child["block_name"].ToString();
                                            data.block_name_hi = child["block_name_hi"].ToString();
                                            data.dist_code = child["dist_code"].ToString();
                                            blockMasterDatabase.AddBlockMaster(data);
                                            // The block table is marked done, and the
                                            // required-update state reloaded, once for every
                                            // inserted row rather than once per download.
                                            requiredUpdateDatabase.UpdateDataDone("BlockMaster");
                                            requiredUpdateDatabase.FillRequiredUpdate();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException ocEX)
                {
                    EX = ocEX;
                    exceptionValue = 1;
                }
                catch (TimeoutException toEx)
                {
                    EX = toEx;
                    exceptionValue = 2;
                }
                catch (SocketException Ex)
                {
                    EX = Ex;
                    exceptionValue = 3;
                }
                catch (Exception ex)
                {
                    EX = ex;
                    exceptionValue = 4;
                }
                switch (exceptionValue)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 4:
                        Exception ex1 = (Exception)EX;
                        // Unexpected errors show the raw exception message under a title naming
                        // the block download.
                        await Application.Current.MainPage.DisplayAlert("Exception In BlockMaster", ex1.Message, App.Btn_OK);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
        }
        /// <summary>
        /// Downloads academic years, replaces the local AcademicYear table on success, then loads
        /// App.ListAcademicYear from that table. Offline, HTTP, server and exception paths all
        /// still reach the final load. An empty reply body returns early and skips it, leaving
        /// App.ListAcademicYear unchanged.
        /// </summary>
        public static async Task GetAcademicYear()
        {
            academicYearDatabase = new AcademicYearDatabase();
            object EX = null;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                int exceptionValue = 0;
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/AcademicYear");
                    StringContent httpContent = new StringContent("t=t", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await client.PostAsync(client.BaseAddress, httpContent);
                    if (!(response.IsSuccessStatusCode))
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", response.StatusCode), App.Btn_OK);
                    }
                    else
                    {
                        var s = await response.Content.ReadAsStringAsync();
                        // Returning here exits before the final list load at the end of the
                        // method.
                        if (string.IsNullOrEmpty(s))
                            return;
                        JObject jdata = JObject.Parse(s);
                        if (jdata.HasValues)
                        {
                            if (jdata["Result"][0]["Status_Code"].ToString() == "200")
                            {
                                RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                academicYearDatabase = new AcademicYearDatabase();
                                // The entire table is cleared on a "200" status, before the loop
                                // confirms that an "Academic Year" property is present.
                                academicYearDatabase.DeleteAcademicYear();
                                foreach (KeyValuePair<string, JToken> prop in jdata)
                                {
                                    // The reply key contains a space, so it must match "Academic
                                    // Year" exactly or no rows are inserted.
                                    if (prop.Key == "Academic Year")
                                    {
                                        JToken children1 = prop.Value;
                                        // One AcademicYear instance is refilled for each row, and
                                        // the table is marked done after every insert.
                                        var data = new AcademicYear();
                                        foreach (JToken child in children1)
                                        {
                                            data.Academicyear = child["Academicyear"].ToString();
                                            data.Academicyearsession = child["Academicyearsession"].ToString();
                                            academicYearDatabase.AddAcademicYear(data);
                                            requiredUpdateDatabase.UpdateDataDone("AcademicYear");
                                            requiredUpdateDatabase.FillRequiredUpdate();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Preferences.Get("LanguageCode", "en") == "en")
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message"].ToString(), App.Btn_OK);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.AppName, jdata["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException ocEX)
                {
                    EX = ocEX;
                    exceptionValue = 1;
                }
                catch (TimeoutException toEx)
                {
                    EX = toEx;
                    exceptionValue = 2;
                }
                catch (SocketException Ex)
                {
                    EX = Ex;
                    exceptionValue = 3;
                }
                catch (Exception ex)
                {
                    EX = ex;
                    exceptionValue = 4;
                }
                switch (exceptionValue)
                {
                    case 1:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 2:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 3:
                        await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                        break;
                    case 4:
                        Exception ex1 = (Exception)EX;
                        // Unexpected errors show the raw exception message under a title naming
                        // the academic-year download.
                        await Application.Current.MainPage.DisplayAlert("Exception In AcademicYear", ex1.Message, App.Btn_OK);
                        break;
                    default:
                        break;
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
            // The years are sorted as text in descending order, so the list follows string order
            // of the Academicyear values.
            App.ListAcademicYear = academicYearDatabase.GetAcademicYear("select * from AcademicYear order by Academicyear DESC").ToList();
        }
    }
}
