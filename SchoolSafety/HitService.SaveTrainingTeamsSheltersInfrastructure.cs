/*
 * Sends four kinds of school safety records to the server, one POST per call: an advocacy
 * training, a mitigation team member, a relief shelter and institution infrastructure. Each method
 * takes a list but reads only its first item. It encrypts and URL-encodes most values, adds the
 * stored UDISE code, the academic year and the device IP address, and posts them as a form body to
 * App.Method_Name plus an endpoint name. Every method returns an int: 200 when the server's JSON
 * reports success, the server's own Status_Code when it refuses, and 500 for no internet, an HTTP
 * error or any exception. Each failure is shown to the user in an alert before the method returns,
 * so callers only need to branch on the returned code.
 */
using Newtonsoft.Json.Linq;
using SchoolSafety.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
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
        /// Posts the first Training in Listhere to the InsertAdvocacyTraining endpoint. Extra list
        /// items are never read, so a caller saving several trainings must call once per item and
        /// check each returned code.
        /// </summary>
        public static async Task<int> InsertAdvocacyTraining(List<Training> Listhere)
        {
            // Only NetworkAccess.Internet counts as online. ConstrainedInternet, Local, None and
            // Unknown all go to the else branch at the end, which alerts and returns 500 without
            // building or sending anything.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new HttpClient is created per call and no timeout is set, so the
                    // HttpClient default applies. BaseAddress is set below to the full endpoint
                    // URL rather than to a host root.
                    HttpClient client = new HttpClient();
                    institutePrincipleDatabase = new InstitutePrincipleDatabase();



                    // Details refers to the same list object as Listhere, not a copy. Every value
                    // below comes from Details.FirstOrDefault(). On an empty list that returns
                    // null, the property access throws NullReferenceException, and the general
                    // catch turns it into an alert and 500.
                    List<Training> Details = Listhere;
                    // The endpoint URL is App.Method_Name followed by the method name. The POST
                    // below targets this address directly, so the path must be complete here.
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertAdvocacyTraining");

                    // Each value is encrypted with AESCryptography.EncryptAES and then
                    // URL-encoded. The body is a form string, in which a raw '&', '=' or '+'
                    // inside a value would split a field or change its text when the server
                    // decodes it.
                    string udisecode = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    // The academic year defaults to the calendar year of the date three months
                    // ago. If the current month is January to March, that date falls in the
                    // previous year, so the default is last year's number; from April onward it is
                    // the current year. A stored "ay" preference overrides this.
                    string AcademicYR = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // The dates and counts are sent as the strings held on the Training item.
                    // Nothing here parses or checks them, so a count such as "12" reaches the
                    // server exactly as typed, only encrypted.
                    string from_training_date = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().from_training_date));
                    string to_training_date = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().to_training_date));
                    string total_no_of_participants = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().total_no_of_participants));
                    string no_of_male_participants = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().no_of_male_participants));
                    string no_of_female_participants = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().no_of_female_participants));
                    string no_of_third_gender_participants = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().no_of_third_gender_participants));
                    string no_teaching_staff = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().no_teaching_staff));
                    string no_of_non_teaching_staff = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().no_of_non_teaching_staff));

                    // The two annexure values are only URL-encoded, not encrypted like the fields
                    // around them. Their text is sent as the model holds it, after escaping.
                    string annexure_i = HttpUtility.UrlEncode(Details.FirstOrDefault().annexure_i);
                    string annexure_ii = HttpUtility.UrlEncode(Details.FirstOrDefault().annexure_ii);

                    // Extension1 and Extension2 are also sent only URL-encoded, in the same way as
                    // the annexures.
                    string Extension1 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension1);
                    string Extension2 = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension2);


                    // The description and the held-in-this-institution value take the same
                    // encrypt-then-encode path as the counts above.
                    string details_advocacy_training = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().details_advocacy_training));
                    string whether_held_in_this_institution = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().whether_held_in_this_institution));

                    // The device IP is fetched with GetIPAddress and awaited before the body is
                    // built. It is encrypted and encoded inline in the ip_address field.
                    string ip_address = await GetIPAddress();


                    // The body is assembled by hand in application/x-www-form-urlencoded form, and
                    // each key must match what the endpoint reads. This method sends
                    // academic_year, and train_id taken from training_id, while the other methods
                    // send academic_yr, so a key copied from a sibling method may not fit. The
                    // last three values are encrypted and encoded inline rather than through
                    // variables.
                    HttpContent addTrainingContent = new StringContent(
                                                                        "udise_cd=" + udisecode +
                                                                        "&academic_year=" + AcademicYR +
                                                                        "&from_training_date=" + from_training_date +
                                                                        "&to_training_date=" + to_training_date +
                                                                        "&total_no_of_participants=" + total_no_of_participants +
                                                                        "&no_of_male_participants=" + no_of_male_participants +
                                                                        "&no_of_female_participants=" + no_of_female_participants +
                                                                        "&no_of_third_gender_participants=" + no_of_third_gender_participants +
                                                                        "&no_teaching_staff=" + no_teaching_staff +
                                                                        "&no_of_non_teaching_staff=" + no_of_non_teaching_staff +
                                                                        "&annexure_i=" + annexure_i +
                                                                        "&annexure_ii=" + annexure_ii +
                                                                        "&Extension1=" + Extension1 +
                                                                        "&Extension2=" + Extension2 +
                                                                        "&details_advocacy_training=" + details_advocacy_training +
                                                                        "&whether_held_in_this_institution=" + whether_held_in_this_institution +
                                                                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) +
                                                                        "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().mac_address)) +
                                                                        "&train_id=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().training_id))

                                                                          ,
                                                 Encoding.UTF8, "application/x-www-form-urlencoded");

                    // The POST is sent to BaseAddress itself, which already holds the full
                    // endpoint path.
                    var Response = await client.PostAsync(client.BaseAddress, addTrainingContent);

                    // Any non-success HTTP status is shown with its status code in an alert, but
                    // the method returns 500 whatever the actual status was. Callers therefore
                    // cannot tell one HTTP failure from another through the returned value.
                    if (!Response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", Response.StatusCode), App.Btn_OK);
                        return 500;
                    }

                    // The response body is read as a string only after a success status.
                    var result = await Response.Content.ReadAsStringAsync();

                    #region Manage_Response
                    // The body must be a JSON object whose "Result" is an array whose first
                    // element carries Status_Code and the messages. A body that is not an object
                    // makes JObject.Parse throw. A missing key makes the indexer chain yield null,
                    // and the next access throws NullReferenceException. Both cases reach the
                    // general catch and return 500.
                    JObject parsed = JObject.Parse(result);

                    // Success is decided by comparing text with "200", so the server may send the
                    // code as a JSON string or as a number; both print as "200" through ToString.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        // An unset LanguageCode defaults to "en" and counts as English. Any other
                        // stored code shows the Message_hi text instead of Message.
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                        // The server's code is returned as given: a Status_Code of "400" shows the
                        // message and returns 400. A code that is not an integer makes int.Parse
                        // throw FormatException, which the general catch turns into 500.
                        return int.Parse(parsed["Result"][0]["Status_Code"].ToString());

                    }

                    #endregion

                }
                catch (OperationCanceledException Ex)
                {
                    // OperationCanceledException also covers TaskCanceledException, which
                    // HttpClient throws when its timeout elapses. A slow server therefore lands
                    // here and shows the localized time-out title and text from
                    // App.LableTextAsync.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (TimeoutException Ex)
                {
                    // A TimeoutException shows the same localized time-out alert and also returns
                    // 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException Ex)
                {
                    // A socket failure is reported with the same time-out wording, not with a
                    // message of its own.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (Exception Ex)
                {
                    // This catch must stay last, because C# rejects a general catch placed before
                    // more specific ones. It handles JSON parse errors, null references from an
                    // empty list or a missing key, and any other failure. It shows the exception
                    // message, with the method name as the alert title.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertAdvocacyTraining", Ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                // The alert is awaited, so the returned task completes only after the user
                // dismisses it.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }


        }



        /// <summary>
        /// Posts the first MitigationTeam in Listhere to InsertMitigationteams. It follows the same
        /// connectivity check, request flow, response handling and return codes as
        /// InsertAdvocacyTraining; only the fields and keys differ.
        /// </summary>
        public static async Task<int> InsertMitigationteams(List<MitigationTeam> Listhere)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A fresh HttpClient per call, with its BaseAddress set to the full endpoint
                    // URL below.
                    HttpClient client = new HttpClient();
                    MitigationTeamDatabase mitigationTeamDatabase = new MitigationTeamDatabase();



                    // Details is the caller's list itself. Only its first element is read, and an
                    // empty list ends in the general catch with 500.
                    List<MitigationTeam> Details = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertMitigationteams");

                    // The UDISE code and academic year come from the same preferences, with the
                    // same three-months-back default year as in the training method.
                    string udisecode = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string AcademicYR = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // Every member value here, including name, sex, contact number and email, is
                    // encrypted and then URL-encoded. None of these member fields is sent in plain
                    // form.
                    string team_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().team_id));
                    string name = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().name));
                    string sex = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().sex));
                    string contact_no = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().contact_no));
                    string email_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().email_id));
                    string classs = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().classs));
                    string section = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().section));

                    // The IP address is awaited before the body is built, as in the training
                    // method.
                    string ip_address = await GetIPAddress();


                    // The keys here use academic_yr rather than academic_year. The member
                    // identifier goes out as memid, read from mem_id, and mac_address is read from
                    // the model. The class value is spelled classs in both the model property and
                    // the key, so any rename must keep both in step with the endpoint.
                    HttpContent addTrainingContent = new StringContent(
                                                                        "udise_cd=" + udisecode +
                                                                        "&academic_yr=" + AcademicYR +
                                                                        "&team_id=" + team_id +
                                                                        "&name=" + name +
                                                                        "&sex=" + sex +
                                                                        "&contact_no=" + contact_no +
                                                                        "&email_id=" + email_id +
                                                                        "&classs=" + classs +
                                                                        "&section=" + section +

                                                                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) +
                                                                        "&mac_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().mac_address)) +
                                                                        "&memid=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().mem_id))

                                                                          ,
                                                 Encoding.UTF8, "application/x-www-form-urlencoded");



                    // The POST goes straight to the full endpoint URL held in BaseAddress.
                    var Response = await client.PostAsync(client.BaseAddress, addTrainingContent);

                    // A non-success HTTP status shows the status code and returns 500, not the
                    // real HTTP code.
                    if (!Response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", Response.StatusCode), App.Btn_OK);
                        return 500;
                    }

                    var result = await Response.Content.ReadAsStringAsync();

                    #region Manage_Response
                    // The same response shape is required: a "Result" array whose first element
                    // holds Status_Code, Message and Message_hi.
                    JObject parsed = JObject.Parse(result);

                    // The code is compared as text with "200", so a string or a numeric JSON value
                    // both match.
                    if (parsed["Result"][0]["Status_Code"].ToString() == "200")
                    {
                        return 200;
                    }
                    else
                    {
                        // Any LanguageCode other than "en" shows the Message_hi text.
                        if (Preferences.Get("LanguageCode", "en") == "en")
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message"].ToString(), App.Btn_OK);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.AppName, parsed["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                        }
                        // A non-200 code from the server is passed back to the caller; a value
                        // that is not an integer ends in the general catch with 500.
                        return int.Parse(parsed["Result"][0]["Status_Code"].ToString());

                    }

                    #endregion

                }
                catch (OperationCanceledException Ex)
                {
                    // A cancellation, including an HttpClient timeout, shows the localized
                    // time-out alert and returns 500.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (TimeoutException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (Exception Ex)
                {
                    // The alert title names this method, so a reported failure can be traced to
                    // the mitigation-team upload.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertMitigationteams", Ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                // Without full internet access, nothing is sent and the caller gets 500 once the
                // alert is dismissed.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }


        }


        /// <summary>
        /// Posts the first ReliefShelters item to InsertReliefShelter, returning 200, the server's
        /// code, or 500, as the methods above do. Unlike them, it reads no mac_address or other
        /// device field from the model.
        /// </summary>
        public static async Task<int> InsertReliefShelter(List<ReliefShelters> Listhere)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient client = new HttpClient();

                    // Only the first shelter in the list is sent; an empty list reaches the
                    // general catch and returns 500.
                    List<ReliefShelters> Details = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertReliefShelter");

                    // The school code and year use the same preferences and the same default year
                    // as the other methods.
                    string udisecode = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string AcademicYR = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // The keys and properties keep the relief_Shalter spelling, so the model, this
                    // code and the endpoint must agree on it.
                    string relief_Shalter_name = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().relief_Shalter_name));
                    string relief_Shalter_address = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().relief_Shalter_address));
                    string distance_from_school = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().distance_from_school));
                    string occupancy = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().occupancy));
                    // The shelter id is encrypted like the descriptive fields and sent in the same
                    // request.
                    string relief_shelters_id = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().relief_shelters_id));

                    string ip_address = await GetIPAddress();


                    // Concatenating null onto a string adds nothing, so "&mac_address=" + null +
                    // "" sends the key with an empty value. This method also sends academic_yr as
                    // the year key.
                    HttpContent addTrainingContent = new StringContent(
                                                                        "udise_cd=" + udisecode +
                                                                        "&academic_yr=" + AcademicYR +
                                                                        "&relief_Shalter_name=" + relief_Shalter_name +
                                                                        "&relief_Shalter_address=" + relief_Shalter_address +
                                                                        "&distance_from_school=" + distance_from_school +
                                                                        "&occupancy=" + occupancy +
                                                                        "&relief_shelters_id=" + relief_shelters_id +
                                                                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) +
                                                                        "&mac_address=" + null + ""



                                                                          ,
                                                 Encoding.UTF8, "application/x-www-form-urlencoded");



                    // The request goes to the full endpoint URL held in BaseAddress.
                    var Response = await client.PostAsync(client.BaseAddress, addTrainingContent);

                    // Any non-success HTTP status becomes an alert and a return of 500.
                    if (!Response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", Response.StatusCode), App.Btn_OK);
                        return 500;
                    }

                    var result = await Response.Content.ReadAsStringAsync();

                    #region Manage_Response
                    // JSON that cannot be parsed, or that lacks the Result[0] fields, throws and
                    // is handled by the general catch.
                    JObject parsed = JObject.Parse(result);

                    // A Status_Code rendering as "200" is the only success result.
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
                        // The server's numeric code is passed back, for example 400 for a refused
                        // shelter record; a value that is not an integer gives 500 through the
                        // general catch.
                        return int.Parse(parsed["Result"][0]["Status_Code"].ToString());

                    }

                    #endregion

                }
                catch (OperationCanceledException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (TimeoutException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (Exception Ex)
                {
                    // The alert title names this method, and the exception message is shown to the
                    // user.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertReliefShelter", Ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }


        }

        /// <summary>
        /// Posts the first Infrastructure item to InsertInstInfrastructure, with the same
        /// connectivity check, response handling and 200, server-code or 500 results as the other
        /// methods.
        /// </summary>
        public static async Task<int> InsertInstInfrastructure(List<Infrastructure> Listhere)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A fresh HttpClient per call; BaseAddress holds the complete endpoint URL.
                    HttpClient client = new HttpClient();

                    List<Infrastructure> Details = Listhere;
                    client.BaseAddress = new Uri(App.Method_Name + "/InsertInstInfrastructure");

                    // The school code and academic year come from preferences, with the year
                    // defaulting to the year of the date three months ago.
                    string udisecode = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise", "")));
                    string AcademicYR = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())));
                    // The establishment year and the building and room counts are sent as stored
                    // strings, encrypted and URL-encoded, with no numeric checks here.
                    string Year_of_Establishment = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().Year_of_Establishment));
                    string No_of_buildings = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().No_of_buildings));
                    string No_of_rooms = HttpUtility.UrlEncode(AESCryptography.EncryptAES(Details.FirstOrDefault().No_of_rooms));
                    // Infrastructure_map and Extension are only URL-encoded, not encrypted, as
                    // with the training annexures.
                    string Infrastructure_map = HttpUtility.UrlEncode(Details.FirstOrDefault().Infrastructure_map);

                    string Extension = HttpUtility.UrlEncode(Details.FirstOrDefault().Extension);

                    string ip_address = await GetIPAddress();


                    // This endpoint takes the school code under udise_code, where the other three
                    // methods use udise_cd. As in the shelter method, mac_address is sent with an
                    // empty value.
                    HttpContent addTrainingContent = new StringContent(
                                                                        "udise_code=" + udisecode +
                                                                        "&academic_yr=" + AcademicYR +
                                                                        "&Year_of_Establishment=" + Year_of_Establishment +
                                                                        "&No_of_buildings=" + No_of_buildings +
                                                                        "&No_of_rooms=" + No_of_rooms +
                                                                        "&Infrastructure_map=" + Infrastructure_map +
                                                                        "&Extension=" + Extension +
                                                                        "&ip_address=" + HttpUtility.UrlEncode(AESCryptography.EncryptAES(ip_address)) +
                                                                        "&mac_address=" + null + ""



                                                                          ,
                                                 Encoding.UTF8, "application/x-www-form-urlencoded");



                    // The POST targets BaseAddress, which already includes the endpoint path.
                    var Response = await client.PostAsync(client.BaseAddress, addTrainingContent);

                    // A non-success HTTP status is reported with its code, but the method returns
                    // 500.
                    if (!Response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("Error : {0}\nCould not connect to server. Please try again later!", Response.StatusCode), App.Btn_OK);
                        return 500;
                    }

                    var result = await Response.Content.ReadAsStringAsync();

                    #region Manage_Response
                    // The body must be a JSON object with a Result array; any other shape throws
                    // and returns 500.
                    JObject parsed = JObject.Parse(result);

                    // The Status_Code text "200" means the infrastructure record was accepted.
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
                        // A refusal returns the server's own code after its message is shown in
                        // the chosen language.
                        return int.Parse(parsed["Result"][0]["Status_Code"].ToString());

                    }

                    #endregion

                }
                catch (OperationCanceledException Ex)
                {
                    // A timeout surfaces as a cancellation and is shown with the localized
                    // time-out wording.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (TimeoutException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                    return 500;
                }
                catch (System.Net.Sockets.SocketException Ex)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);

                    return 500;
                }
                catch (Exception Ex)
                {
                    // This general catch covers everything the specific catches above do not, and
                    // it must remain the last catch.
                    await Application.Current.MainPage.DisplayAlert("Exception InsertInstInfrastructure", Ex.Message + " Something went wrong. Please try again!", App.Btn_OK);

                    return 500;
                }
            }
            else
            {
                // When offline, the user sees the localized no-internet message and the caller
                // receives 500.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
                return 500;
            }


        }


    }
}
