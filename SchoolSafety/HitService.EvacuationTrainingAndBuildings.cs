/*
 * Pulls a school's evacuation plan, advocacy training records, building records and infrastructure
 * records from the server for the saved UDISE code and academic year. Each method takes the same
 * route: it checks for internet access, posts both values AES-encrypted and URL-encoded as a form,
 * and parses the JSON reply. It then reads the status in Result[0]. The evacuation plan call
 * returns the uploaded file value to its caller. The other three calls clear and refill their
 * local database tables. Every failure path shows an alert and reports 500 or the server's own
 * status code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Newtonsoft.Json.Linq;

namespace SchoolSafety
{
    public partial class HitService
    {
        
        /// <summary>
        /// Returns a two-element array {"200", UploadFile} on success. On a server-side refusal it
        /// returns a single-element array holding the server's Status_Code string. Every local
        /// failure (no network, HTTP error, empty body, empty JSON, exception) yields {"500"}.
        /// Callers should check element 0 before reading element 1.
        /// </summary>
        public async static Task<string[]> GetEvacuationPlan()
        {
            
            // Assigned and returned in the same expression on each exit path; the initial null is
            // never returned.
            string[] DataRecords = null;
            // Offline devices skip the request entirely and fall through to the no-internet alert
            // at the end, returning {"500"}.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();
                    // App.Method_Name is the service root; the endpoint name is appended to it.
                    // BaseAddress is then reused as the POST target.
                    client.BaseAddress = new Uri(App.Method_Name + "/GetEvacuationPlan");
                    
                    // This endpoint takes the key udise_cd, while the other three methods send
                    // udise_code. The year defaults to the calendar year of a date three months
                    // back, so a February call sends the previous year and an April call the
                    // current one. Each value is encrypted and then URL-encoded so it survives the
                    // form body.
                    var content = new StringContent("udise_cd=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                        "&academic_yr="+ System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    // A non-success HTTP status shows the status name in the alert and stops
                    // before any body is read.
                    if (!response.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return DataRecords = new string[] { "500" };
                    }
                    
                    string result = await response.Content.ReadAsStringAsync();
                    // Only this method guards against an empty body. The other methods pass it
                    // straight to JObject.Parse, which throws, and the general catch then returns
                    // 500.
                    if (string.IsNullOrEmpty(result))
                    {
                       return DataRecords = new string[] { "500" };
                    }

                    // JObject.Parse throws if the body is not a JSON object, for example a JSON
                    // array or HTML. That lands in the general Exception catch.
                    JObject parsed = JObject.Parse(result);

                    // HasValues is false for "{}", which is treated like a malformed reply rather
                    // than a server status.
                    if (parsed.HasValues)
                    {
                        // The reply is expected to carry a Result array whose first entry has
                        // Status_Code. If Result is absent, the indexer yields null, the call
                        // throws, and the general catch returns {"500"}.
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            
                            // Only the first evacuationplanDATA entry is used; later entries, if
                            // any, are ignored.
                            return DataRecords = new string[] { "200", parsed["evacuationplanDATA"][0]["UploadFile"].ToString() };
                        }
                        else
                        {
                            // The stored LanguageCode picks the message field: exactly "en", or no
                            // stored value, shows Message. Any other code shows Message_hi.
                            if (Preferences.Get("LanguageCode", "en") == "en")
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            else
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            // The server's code is passed back as-is, so callers can tell a server
                            // refusal such as "404" apart from the local "500".
                            return DataRecords = new string[] { parsed["Result"][0]["Status_Code"].ToString() };
                        }
                    }
                    else
                    {
                        // A reply that parses but has no properties gets a generic alert and the
                        // same 500 as a transport failure.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return DataRecords = new string[] { "500" };
                    }
                }
               
                catch (OperationCanceledException ex)
                {
                    // HttpClient reports its own timeout as TaskCanceledException, which derives
                    // from OperationCanceledException, so request timeouts end up in this handler.
                    // The title and message come from the common/time_out localisation keys, with
                    // "Unknown" as the fallback.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    
                    return DataRecords = new string[] { "500" };
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                   
                    return DataRecords = new string[] { "500" };
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    
                    return DataRecords = new string[] { "500" };
                }
                catch (Exception ex)
                {
                    // This is the catch-all for parse errors, null indexing on missing JSON keys
                    // and anything else. It shows the exception message with the method name in
                    // the title.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception GetEvacuationPlan", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return DataRecords = new string[] { "500" };
                }
            }
            else
            {
                // The no-internet text is localised through App.LableTextAsync, unlike the
                // hard-coded server-error alerts above.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return DataRecords = new string[] { "500" };
            }
        }

        /// <summary>
        /// Returns 200 after replacing the local training table with the server's
        /// AdvocacyTrainingDATA rows. If the server refuses, it returns the server's numeric
        /// Status_Code. Every local failure returns 500.
        /// </summary>
        public async static Task<int> GetAdvocacyTrainingDetails()

        {
            // Overwritten on every exit path; 0 is never returned.
            int DataRecords = 0;
            
            // Assigns the class-level trainingDatabase before the connectivity check, so it is set
            // even when the device is offline.
            trainingDatabase = new TrainingDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/GetAdvocacyTrainingDetails");

                    // Same request body as the evacuation plan call, but keyed udise_code instead
                    // of udise_cd.
                    var content = new StringContent("udise_code=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                       "&academic_yr=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");
                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                    string result = await response.Content.ReadAsStringAsync();

                    // No empty-body check here: an empty string makes Parse throw, and the general
                    // catch reports 500.
                    JObject parsed = JObject.Parse(result);

                    if (parsed.HasValues)
                    {

                        
                        // The status is compared as a string here. It is parsed to an int only on
                        // the non-200 branch.
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {
                            
                                // Deletion happens only after the server confirms 200. A failed or
                                // refused request therefore leaves the previously stored training
                                // rows in place.
                                trainingDatabase.DeleteTraining();
                            // Walks every top-level property of the reply and acts only on the
                            // AdvocacyTrainingDATA array. Trim lets a key with surrounding spaces
                            // still match.
                            foreach (KeyValuePair<string, JToken> pair in parsed)
                            {
                                if (pair.Key.Trim() == "AdvocacyTrainingDATA")
                                {
                                    // One Training object is created per array; its fields are
                                    // overwritten for each item before AddTraining is called.
                                    Training training = new Training();
                                    foreach (var item in pair.Value)
                                    {
                                        // The server sends this key as udise_cd, but it is stored
                                        // in udise_code. Every listed key must exist on each item,
                                        // otherwise ToString on the missing token throws and the
                                        // method returns 500 after the table was already cleared.
                                        training.udise_code= item["udise_cd"].ToString();
                                        training.academic_year = item["academic_year"].ToString();
                                        training.training_id= item["training_id"].ToString();
                                        training.from_training_date= item["from_training_date"].ToString();
                                        training.to_training_date= item["to_training_date"].ToString();
                                        training.total_no_of_participants= item["total_no_of_participants"].ToString();
                                        training.no_of_male_participants= item["no_of_male_participants"].ToString();
                                        training.no_of_female_participants = item["no_of_female_participants"].ToString();
                                        training.no_of_third_gender_participants = item["no_of_third_gender_participants"].ToString();
                                        training.no_teaching_staff = item["no_teaching_staff"].ToString();
                                        training.no_of_non_teaching_staff = item["no_of_non_teaching_staff"].ToString();
                                        training.whether_held_in_this_institution = item["whether_held_in_this_institution"].ToString();
                                        training.details_advocacy_training = item["details_advocacy_training"].ToString();
                                        training.annexure_i = item["annexure_i"].ToString();
                                        training.annexure_ii = item["annexure_ii"].ToString();
                                        trainingDatabase.AddTraining(training);
                                    }
                                }
                            }


                            // An AdvocacyTrainingDATA key that is missing or empty still returns
                            // 200, leaving the training table empty.
                            return DataRecords = 200;
                        }
                        else
                        {
                            if (Preferences.Get("LanguageCode", "en") == "en")
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            else
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            // int.Parse throws on a non-numeric Status_Code. That exception is
                            // caught below, so the caller gets 500 instead of the server's text.
                            return DataRecords = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }
                    }
                    else
                    {
                        // An empty JSON object is reported like any other local failure, with 500.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                }
                catch (OperationCanceledException ex)
                {
                    // Covers HttpClient timeouts, which surface as TaskCanceledException, a
                    // subtype of OperationCanceledException.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (Exception ex)
                {
                    // Fallback for parse errors, missing JSON keys and int.Parse failures; the
                    // alert title names this method.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception GetAdvocacyTrainingDetails", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return DataRecords = 500;
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                // Returns the literal directly; the local variable plays no part in this branch.
                return 500;
            }
        }

        /// <summary>
        /// Returns 200 after replacing the local building table with the server's InstBuildingDATA
        /// rows. A server refusal returns its Status_Code as an int; every other failure returns
        /// 500.
        /// </summary>
        public async static Task<int> Getinstbuilding()

        {
            int DataRecords = 0;
            // A local BuildingDatabase is created per call, unlike the training method, which
            // assigns a class-level field.
            BuildingDatabase buildingDatabase = new BuildingDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/Getinstbuilding");
                    // Same encrypted udise_code and academic year body as the training request,
                    // differing only in the endpoint path.
                    var content = new StringContent("udise_code=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                        "&academic_yr=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                    string result = await response.Content.ReadAsStringAsync();

                    // An empty or non-object body throws here and is reported as 500 by the
                    // general catch.
                    JObject parsed = JObject.Parse(result);

                    if (parsed.HasValues)
                    {


                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {

                            // Runs only after a 200 status, so a refused request keeps the old
                            // building rows.
                            buildingDatabase.DeleteBuilding();
                            foreach (KeyValuePair<string, JToken> pair in parsed)
                            {
                                // Only the InstBuildingDATA property is imported; the key is
                                // trimmed before comparison, and all other top-level keys,
                                // including Result, are skipped.
                                if (pair.Key.Trim() == "InstBuildingDATA")
                                {
                                    // One Building object is created per array, and its fields are
                                    // refilled for each item before AddBuilding is called.
                                    Building building = new Building();
                                    foreach (var item in pair.Value)
                                    {
                                        building.udise_code = item["udise_code"].ToString();
                                        building.academic_yr = item["academic_yr"].ToString();
                                        // The JSON key building_id is stored in buildings_id. The
                                        // spellings buidling_desc and
                                        // Any_structural_hazard_identified must match the server's
                                        // keys exactly, or ToString on the missing token throws.
                                        building.buildings_id = item["building_id"].ToString();
                                        building.buidling_desc = item["buidling_desc"].ToString();
                                        building.no_of_floors = item["no_of_floors"].ToString();
                                        building.Any_structural_hazard_identified = item["Any_structural_hazard_identified"].ToString();
                                        building.structural_hazard_identified_desc = item["structural_hazard_identified_desc"].ToString();
                                        
                                        buildingDatabase.AddBuilding(building);
                                    }
                                }
                            }


                            // A reply with no InstBuildingDATA still returns 200, after the
                            // building table was cleared.
                            return DataRecords = 200;
                        }
                        else
                        {
                            if (Preferences.Get("LanguageCode", "en") == "en")
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            else
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            // A non-numeric Status_Code makes int.Parse throw, and the general
                            // catch then returns 500.
                            return DataRecords = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                }
                
                catch (OperationCanceledException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (Exception ex)
                {
                    // Catches parse failures, missing keys and anything the narrower handlers
                    // above did not take.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception Getinstbuilding", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return DataRecords = 500;
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                // Offline path: no request is sent and the building table is left untouched.
                return 500;
            }
        }

        /// <summary>
        /// Returns 200 after replacing the local infrastructure table with the server's
        /// InstInfrastructureDATA rows. A server refusal returns its Status_Code as an int; every
        /// other failure returns 500.
        /// </summary>
        public async static Task<int> Getinstinfrastructure()

        {
            int DataRecords = 0;
            
            // Created before the connectivity check, so it is built even when the call goes no
            // further than the offline alert.
            InfrastructureDatabase infrastructureDatabase = new InfrastructureDatabase();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.Method_Name + "/Getinstinfrastructure");
                    var content = new StringContent("udise_code=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", ""))) +
                        "&academic_yr=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()))), Encoding.UTF8, "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, response.StatusCode + " Failed to connect to server\n Please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                    string result = await response.Content.ReadAsStringAsync();

                    JObject parsed = JObject.Parse(result);

                    if (parsed.HasValues)
                    {
                        // Reads Result[0].Status_Code. A reply without Result throws on the null
                        // indexer and falls to the general catch.
                        if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                        {

                            // Clearing waits for a confirmed 200, so refused or failed requests
                            // keep the previously saved infrastructure rows.
                            infrastructureDatabase.DeleteInfrastructure();
                            foreach (KeyValuePair<string, JToken> pair in parsed)
                            {
                                // Only the trimmed key InstInfrastructureDATA is imported; any
                                // other top-level property in the reply is ignored.
                                if (pair.Key.Trim() == "InstInfrastructureDATA")
                                {
                                    // One Infrastructure object is created per array and refilled
                                    // for each item before AddInfrastructure is called.
                                    Infrastructure infrastructure = new Infrastructure();
                                    foreach (var item in pair.Value)
                                    {
                                        infrastructure.udise_code = item["udise_code"].ToString();

                                        infrastructure.academic_yr = item["academic_yr"].ToString();
                                        infrastructure.Year_of_Establishment = item["Year_of_Establishment"].ToString();
                                        infrastructure.No_of_buildings = item["No_of_buildings"].ToString();
                                        infrastructure.No_of_rooms = item["No_of_rooms"].ToString();
                                        infrastructure.infra_id = item["infra_id"].ToString();
                                        // The server's UploadFile value is stored as
                                        // Infrastructure_map. This is the same JSON key the
                                        // evacuation plan reply uses for its file.
                                        infrastructure.Infrastructure_map = item["UploadFile"].ToString();

                                        infrastructureDatabase.AddInfrastructure(infrastructure);
                                    }
                                }
                            }

                            // An absent or empty InstInfrastructureDATA array still gives 200 with
                            // an emptied table.
                            return DataRecords = 200;
                        }
                        else
                        {
                            if (Preferences.Get("LanguageCode", "en") == "en")
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                            else
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                            // Non-numeric codes throw in int.Parse and are reported as 500 by the
                            // general catch.
                            return DataRecords = int.Parse(parsed["Result"][0]["Status_Code"].ToString());
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("OOPs", " Something went wrong with this request please try again!", App.Btn_OK);
                        return DataRecords = 500;
                    }

                }
               
                catch (OperationCanceledException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (TimeoutException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return DataRecords = 500;
                }
                catch (Exception ex)
                {
                    // Last-resort handler; the alert title names this method so the failing call
                    // can be identified on screen.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Exception Getinstinfrastructure", ex.Message + " Something went wrong. Please try again!", App.Btn_OK);
                    return DataRecords = 500;
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                // Offline result: 500, with the infrastructure table left unchanged.
                return 500;
            }
        }
    }
}
