/*
 * Fetches app-level details and several reference lists from the server and stores them in local
 * database tables. Each method checks Connectivity, posts a form-encoded body to App.Method_Name
 * plus a fixed path with a new HttpClient, and parses the reply as a Newtonsoft JObject. It acts
 * only when Result[0].Status_Code reads as the string "200". GetApplicationRelatedDetails compares
 * the server's app version with the installed one, may replace MainPage with a password page, and
 * keeps the RequiredUpdate table in step with the server's App_Data entries. The four list methods
 * each clear one table, refill it from a named JSON array, and pass their own name to
 * RequiredUpdateDatabase.UpdateDataDone. Besides the tables, they write the class-level database
 * members and the App lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class HitService
    {
        /// <summary>
        /// Posts the encrypted platform code and the stored "udise" preference, then syncs the
        /// RequiredUpdate table that records, per master list, whether the server has newer data.
        /// All exceptions are swallowed silently, unlike the list downloads below.
        /// </summary>
        public static async Task GetApplicationRelatedDetails()
        {
            // Created before the connectivity check because the refill at the end of the method
            // uses it on every path that gets there, including offline starts.
            RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();

            // Offline, the request is skipped with no alert and only the local refill at the end
            // runs. The list methods further down show a no-internet alert instead.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Failures that end in the empty handler below include missing JSON keys (the
                // indexer chains then throw on null), a version string Version.Parse rejects, and
                // network errors. Control then falls through to the local refill.
                try
                {
                    // "A" is the default; only UWP sends "U", and iOS shares "A" with every other
                    // platform.
                    string PlatForm = "A";
                    // RuntimePlatform is matched by exact string. Only "UWP" changes the value, so
                    // Android and any other runtime fall to the else branch.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        PlatForm = "A";
                    }
                    else if (Device.RuntimePlatform == "UWP")
                    {
                        PlatForm = "U";
                    }
                    else
                    {
                        PlatForm = "A";
                    }
                    // A new HttpClient is built for each call and disposed by the using block.
                    // BaseAddress already holds the full endpoint, so the same Uri is passed to
                    // PostAsync as the request address.
                    using (HttpClient httpClient = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/ApplicationRelatedDetails")
                    })
                    {

                        // Each value is encrypted first and then URL-encoded, since the cipher
                        // text can contain characters such as '+' and '/' that would break form
                        // decoding. An unset "udise" sends an encrypted empty string.
                        var FormContent = new StringContent($"PlatForm=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(PlatForm)) +
                            "&UDiseCode=" + System.Web.HttpUtility.UrlEncode(AESCryptography.EncryptAES(Preferences.Get("udise",""))),
                                Encoding.UTF8, "application/x-www-form-urlencoded");
                        // Transport failures arrive as exceptions rather than as a status code, so
                        // they go to the empty catch and skip every alert here.
                        HttpResponseMessage result = await httpClient.PostAsync(httpClient.BaseAddress, FormContent);
                        if (!result.IsSuccessStatusCode)
                        {
                            // The status shows as its enum name in front of the text; a 500 reply
                            // reads "InternalServerError-Unable to connect server". After the
                            // alert the method reaches the local refill.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", result.StatusCode), App.Btn_OK);
                        }
                        else
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            if (!string.IsNullOrEmpty(response))
                            {
                                // JObject.Parse needs a JSON object at the top level. A top-level
                                // array or malformed text throws and ends in the empty catch.
                                JObject jsonObject = JObject.Parse(response);
                                // An empty object "{}" has no values, so nothing is shown or
                                // stored and control drops to the local refill.
                                if (jsonObject.HasValues == true)
                                {
                                    // ToString makes a numeric 200 and a string "200" compare
                                    // alike. A reply without a Result array, or with an empty one,
                                    // throws here instead.
                                    if (jsonObject["Result"][0]["Status_Code"].ToString() == "200")
                                    {
                                        // This snapshot is what the Any() test and the per-name
                                        // lookup below read. Rows written during the loops are not
                                        // seen until the reload at the end of each branch.
                                        App.requiredUpdatesList = requiredUpdateDatabase.GetRequiredUpdate("Select * from RequiredUpdate").ToList();

                                        // Both versions are compared component by component as
                                        // System.Version values, so "1.10" ranks above "1.9" and a
                                        // multi-dot version such as "1.2.3" is accepted.
                                        if (ParseAppVersion(jsonObject["ApplicationRelatedDetails"]["App_Version"][0]["Version"].ToString()) > ParseAppVersion(VersionTracking.CurrentVersion.ToString()))
                                        {
                                            // When IsForceUpdate is "Y" no alert is shown here and
                                            // the flow goes on to the update list; only a
                                            // non-forced newer version gets the advisory message.
                                            if (jsonObject["ApplicationRelatedDetails"]["App_Version"][0]["IsForceUpdate"].ToString() != "Y")
                                            {
                                                // DisplayAlert is awaited, so the RequiredUpdate
                                                // sync below waits until the user dismisses the
                                                // message.
                                                await Application.Current.MainPage.DisplayAlert(App.AppName, "A new version is available. Please download for best experience!", App.Btn_OK);
                                            }
                                        }
                                        else
                                        {
                                            // The password check only runs when the installed
                                            // version is not older than the server's, so a user on
                                            // an outdated build is never routed to the
                                            // change-password page by this method. A change-password
                                            // page already on screen is kept, as its own check would
                                            // otherwise open it again and again.
                                            if (jsonObject["ApplicationRelatedDetails"]["App_Version"][0]["PasswordChange"].ToString() == "N" && !(Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is ChangePasswordPage))
                                            {

                                                // Replacing MainPage and returning early skips both
                                                // the RequiredUpdate bookkeeping and the refill at
                                                // the end, so App.requiredUpdatesList keeps the
                                                // value read just above.
                                                Application.Current.MainPage = new NavigationPage(new ChangePasswordPage());
                                                return;
                                            }
                                        }

                                        // An empty local table means a first run or a wiped
                                        // database: every App_Data entry is inserted fresh.
                                        // Otherwise each entry is compared against the stored row
                                        // for the same MasterName.
                                        if (!App.requiredUpdatesList.Any())
                                        {
                                            // Clears any leftovers before the bulk insert so the
                                            // table holds exactly one row per App_Data entry.
                                            requiredUpdateDatabase.DeleteRequiredUpdate();
                                            // If App_Data is missing, enumerating the null token
                                            // throws after the delete above has already run. The
                                            // table is then left empty and the final refill loads
                                            // nothing.
                                            foreach (var item in jsonObject["ApplicationRelatedDetails"]["App_Data"])
                                            {
                                                // A fresh object is built for each entry, so every
                                                // AddRequiredUpdate call gets its own instance.
                                                RequiredUpdate requiredUpdate = new RequiredUpdate();

                                                // MasterName is the key the else branch uses to pair
                                                // server entries with stored rows.
                                                requiredUpdate.MasterName = item["Method_Name"].ToString();
                                                // The timestamp is kept as the raw text the server
                                                // sent. Nothing parses it as a date, so every later
                                                // comparison is exact string equality.
                                                requiredUpdate.LastUpdDtTm = item["Last_Updated"].ToString();
                                                // A Last_Updated value containing "1900" is treated
                                                // as "never updated" and flagged "N", so that list
                                                // is not downloaded; any other timestamp flags it
                                                // "Y".
                                                if (requiredUpdate.LastUpdDtTm.Contains("1900"))
                                                {
                                                    requiredUpdate.UpdateY_N = "N";
                                                }
                                                else
                                                {
                                                    requiredUpdate.UpdateY_N = "Y";
                                                }

                                                // Entries are inserted one at a time with no
                                                // duplicate check. Two App_Data entries with the
                                                // same Method_Name produce two rows.
                                                requiredUpdateDatabase.AddRequiredUpdate(requiredUpdate);
                                            }

                                            // Re-read so the in-memory list holds the rows just
                                            // inserted rather than the empty snapshot taken before
                                            // the loop.
                                            App.requiredUpdatesList = requiredUpdateDatabase.GetRequiredUpdate("Select * from RequiredUpdate").ToList();
                                        }
                                        else
                                        {
                                            // Rows stored locally whose name no longer appears in
                                            // App_Data are neither removed nor changed by this
                                            // loop.
                                            foreach (var item in jsonObject["ApplicationRelatedDetails"]["App_Data"])
                                            {
                                                RequiredUpdate requiredUpdate = new RequiredUpdate();
                                                requiredUpdate.MasterName = item["Method_Name"].ToString();
                                                // Example: the stored row for "X" holds T1. If the
                                                // server sends T1 again nothing is written; if it
                                                // sends T2, the row gets T2 and a flag from the
                                                // "1900" test.
                                                requiredUpdate.LastUpdDtTm = item["Last_Updated"].ToString();

                                                try
                                                {
                                                    // ElementAt(0) throws when no stored row has this
                                                    // MasterName; the catch below relies on that to
                                                    // insert the new entry, so a name the server adds
                                                    // later becomes a new row rather than being skipped.
                                                    if (App.requiredUpdatesList.FindAll(x => x.MasterName == requiredUpdate.MasterName).ElementAt(0).LastUpdDtTm != requiredUpdate.LastUpdDtTm)
                                                    {
                                                        // On change the timestamp is re-read from the
                                                        // "Last_Updated" key and stored on the existing
                                                        // row for this MasterName.
                                                        requiredUpdate.LastUpdDtTm = item["Last_Updated"].ToString();
                                                        // The flag is recomputed on every change, so a row
                                                        // goes back to "Y" whenever its server timestamp
                                                        // moves to a value without "1900", whatever flag it
                                                        // held before.
                                                        if (requiredUpdate.LastUpdDtTm.Contains("1900"))
                                                        {
                                                            requiredUpdate.UpdateY_N = "N";
                                                        }
                                                        else
                                                        {
                                                            requiredUpdate.UpdateY_N = "Y";
                                                        }

                                                        // The array order is timestamp, flag, then name;
                                                        // UpdateRequiredUpdate receives them in that order.
                                                        requiredUpdateDatabase.UpdateRequiredUpdate(new string[] { requiredUpdate.LastUpdDtTm, requiredUpdate.UpdateY_N, requiredUpdate.MasterName });
                                                    }
                                                }
                                                catch
                                                {
                                                    // Builds a separate object from "Last_Updated" so a
                                                    // half-filled requiredUpdate from the try block is
                                                    // not reused.
                                                    RequiredUpdate requiredUpdates = new RequiredUpdate();
                                                    requiredUpdates.MasterName = item["Method_Name"].ToString();
                                                    requiredUpdates.LastUpdDtTm = item["Last_Updated"].ToString();
                                                    // Same "1900" substring test as the first-run
                                                    // branch. The match is anywhere in the text, not
                                                    // only at the start.
                                                    if (requiredUpdates.LastUpdDtTm.Contains("1900"))
                                                    {
                                                        requiredUpdates.UpdateY_N = "N";
                                                    }
                                                    else
                                                    {
                                                        requiredUpdates.UpdateY_N = "Y";
                                                    }

                                                    // Any exception thrown in the try block leads to
                                                    // this insert, not only the missing-name case.
                                                    requiredUpdateDatabase.AddRequiredUpdate(requiredUpdates);
                                                }
                                            }

                                            // Reloads the list after the loop so
                                            // App.requiredUpdatesList reflects every insert and
                                            // update made above.
                                            App.requiredUpdatesList = requiredUpdateDatabase.GetRequiredUpdate("Select * from RequiredUpdate").ToList();
                                        }
                                    }
                                    else if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        // For any status other than "200", the server's Message is
                                        // shown when the stored LanguageCode is "en" or unset, and
                                        // Message_hi for every other code. The method still
                                        // reaches the local refill afterwards.
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                            }
                            else
                            {
                                // An empty body returns before the refill at the end, so
                                // App.requiredUpdatesList keeps whatever the earlier select
                                // assigned, or its prior value.
                                return;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Runs after offline starts, HTTP errors, non-200 replies and swallowed exceptions
            // alike, so the list is always rebuilt from the local table in those cases.
            App.requiredUpdatesList = requiredUpdateDatabase.FillRequiredUpdate().ToList();
        }

        /// <summary>
        /// Converts a version string to System.Version for ordering. Version.Parse needs at least a
        /// major and a minor part, so a bare number gets ".0" appended: " 5 " trims to "5" and
        /// parses as 5.0. Parts left out rank below zero, so "5.0.0" compares greater than "5.0".
        /// Non-numeric parts make Version.Parse throw, and the caller's empty catch absorbs that.
        /// </summary>
        private static Version ParseAppVersion(string value)
        {
            value = value.Trim();
            // The dot test runs on the trimmed text, so surrounding spaces do not affect whether
            // ".0" is appended.
            return Version.Parse(value.Contains(".") ? value : value + ".0");
        }


        /// <summary>
        /// Replaces the local equipment list with the server's DMKitDetails array. The local table
        /// is cleared before parsing, so a malformed reply that throws mid-loop leaves it partly
        /// filled or empty.
        /// </summary>
        public static async Task DMKITMaster_Popup()
        {
            // Unlike GetApplicationRelatedDetails, being offline here shows the no-internet alert
            // from the else branch, and nothing local is reloaded.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (HttpClient httpClient = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/DMKITMaster_Popup")
                    })
                    {
                        // The body "t=t" is a fixed placeholder; this call sends no parameters the
                        // server must read.
                        var FormContent = new StringContent($"t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        // An HttpClient timeout comes back as a cancellation and is handled by the
                        // first catch clause below.
                        HttpResponseMessage result = await httpClient.PostAsync(httpClient.BaseAddress, FormContent);
                        if (!result.IsSuccessStatusCode)
                        {
                            // A non-success status leaves the equipment table as it was, because
                            // the delete only runs on the success path.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", result.StatusCode), App.Btn_OK);
                        }
                        else
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            // An empty body ends the method silently with the table unchanged.
                            // Nothing follows the try, so no explicit return is needed.
                            if (!string.IsNullOrEmpty(response))
                            {
                                JObject jsonObject = JObject.Parse(response);
                                // An empty JSON object also ends silently, with no alert and no
                                // change to the table.
                                if (jsonObject.HasValues == true)
                                {
                                    if (jsonObject["Result"][0]["Status_Code"].ToString() == "200")
                                    {
                                        // Created only on the success path. UpdateDataDone and
                                        // FillRequiredUpdate are called through it once for each
                                        // row.
                                        RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                        // This assigns a class-level member rather than a local,
                                        // so the member keeps this instance after the method
                                        // returns.
                                        dM_Equipments_Database = new DM_Equipments_Database();
                                        // Clearing happens only after a 200 status, so a failed
                                        // request or an error reply keeps the previous equipment
                                        // rows.
                                        dM_Equipments_Database.DeleteDM_Equipments();
                                        // Every top-level property is scanned for the key
                                        // "DMKitDetails". If the key is absent, nothing matches
                                        // and the table, already cleared, stays empty.
                                        foreach (var x in jsonObject as IEnumerable<KeyValuePair<string, JToken>>)
                                        {
                                            if (x.Key == "DMKitDetails")
                                            {
                                                JToken jToken = x.Value;
                                                // One object is reused for every row, and each
                                                // insert takes the current field values. An insert
                                                // that kept the same instance would see it change on
                                                // the next pass.
                                                DM_Equipments dm_equip = new DM_Equipments();
                                                // Example: a DMKitDetails array of three objects
                                                // gives three inserts, each followed by an
                                                // UpdateDataDone and FillRequiredUpdate call.
                                                foreach (var item in jToken)
                                                {

                                                    // A missing ID, NM or NM_hi key gives null and
                                                    // throws on ToString. Rows inserted for earlier
                                                    // items remain, and the generic catch shows the
                                                    // message.
                                                    dm_equip.ID = item["ID"].ToString();
                                                    dm_equip.NM = item["NM"].ToString();
                                                    dm_equip.NM_hi = item["NM_hi"].ToString();

                                                    dM_Equipments_Database.AddDM_Equipments(dm_equip);
                                                    // The done flag and refill run once per item, not
                                                    // once per list; an empty array leaves the table
                                                    // empty and the flag unchanged.
                                                    requiredUpdateDatabase.UpdateDataDone("DMKITMaster_Popup");
                                                    // The list FillRequiredUpdate returns is discarded
                                                    // here. The end of GetApplicationRelatedDetails
                                                    // stores it in App.requiredUpdatesList instead.
                                                    requiredUpdateDatabase.FillRequiredUpdate();
                                                }
                                            }
                                        }
                                    }
                                    else if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        // A non-200 reply shows the server text chosen by
                                        // LanguageCode, and the equipment table is left as it was.
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // HttpClient reports its own timeout as a TaskCanceledException, a subclass of
                    // OperationCanceledException, so timeouts land in this handler. Both alert
                    // texts come from App.LableTextAsync.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.TimeoutException)
                {
                    // A TimeoutException gets the same two time-out texts as a cancellation.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // HttpClient usually wraps socket errors in HttpRequestException. Such a
                    // wrapped error does not match this clause and reaches the generic handler.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception exception)
                {
                    // Every other exception, including missing JSON keys and database errors,
                    // shows its raw message under a title that names this method.
                    await Application.Current.MainPage.DisplayAlert("Exception In DMKITMaster_Popup", exception.Message, App.Btn_OK);
                }
            }
            else
            {
                // Offline, the method only shows this alert. The local equipment rows stay as they
                // were.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
        }


        /// <summary>
        /// Same flow as DMKITMaster_Popup, filling the disaster list from the "Disaster" array and
        /// marking "Disaster_popu" done.
        /// </summary>
        public static async Task Disaster_popu()
        {
            // The same offline behaviour as DMKITMaster_Popup: an alert, and no local reload.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // The endpoint path "/Disaster_popu" is also the name passed to UpdateDataDone
                    // below.
                    using (HttpClient httpClient = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/Disaster_popu")
                    })
                    {
                        var FormContent = new StringContent($"t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        HttpResponseMessage result = await httpClient.PostAsync(httpClient.BaseAddress, FormContent);
                        if (!result.IsSuccessStatusCode)
                        {
                            // A failing status leaves the disaster table untouched, because the
                            // delete below only runs after a "200".
                            await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", result.StatusCode), App.Btn_OK);
                        }
                        else
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            // An empty body ends silently with the disaster table unchanged.
                            if (!string.IsNullOrEmpty(response))
                            {
                                JObject jsonObject = JObject.Parse(response);
                                if (jsonObject.HasValues == true)
                                {
                                    // Only a Status_Code of "200" reaches the delete. Any other
                                    // value goes to the localized alert instead.
                                    if (jsonObject["Result"][0]["Status_Code"].ToString() == "200")
                                    {
                                        RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                        Disaster_Pupup_Database disaster_Pupup_Database = new Disaster_Pupup_Database();
                                        // The delete runs before the "Disaster" array is located,
                                        // so a 200 reply without that key leaves the table empty.
                                        disaster_Pupup_Database.DeleteDisaster_Pupup();
                                        foreach (var x in jsonObject as IEnumerable<KeyValuePair<string, JToken>>)
                                        {
                                            if (x.Key == "Disaster")
                                            {
                                                JToken jToken = x.Value;
                                                // Reused for every row, as in DMKITMaster_Popup;
                                                // each insert must capture the values at that
                                                // moment.
                                                Disaster_Pupup disaster_Pupup = new Disaster_Pupup();
                                                // Each array element becomes one row, inserted in
                                                // array order.
                                                foreach (var item in jToken)
                                                {

                                                    // This server array uses "Id" in mixed case, unlike
                                                    // the "ID" key in the other lists; the wrong casing
                                                    // gives null and throws.
                                                    disaster_Pupup.Id = item["Id"].ToString();
                                                    // NM and NM_hi are read without null checks. A
                                                    // missing key throws and stops the loop partway
                                                    // through.
                                                    disaster_Pupup.NM = item["NM"].ToString();
                                                    disaster_Pupup.NM_hi = item["NM_hi"].ToString();

                                                    disaster_Pupup_Database.AddDisaster_Pupup(disaster_Pupup);
                                                    // The name passed here matches the endpoint path,
                                                    // not the JSON key "Disaster".
                                                    requiredUpdateDatabase.UpdateDataDone("Disaster_popu");
                                                    // Called once per row, so an empty "Disaster" array
                                                    // makes no call at all.
                                                    requiredUpdateDatabase.FillRequiredUpdate();
                                                }
                                            }
                                        }
                                    }
                                    else if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        // The server's message text is shown as sent, with no
                                        // lookup through App.LableTextAsync.
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // Timeouts and cancellations share one pair of time-out texts across all three
                    // timeout-style clauses.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.TimeoutException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception exception)
                {
                    // The title names this method, so the alert shows which list download failed.
                    await Application.Current.MainPage.DisplayAlert("Exception In Disaster_popu", exception.Message, App.Btn_OK);
                }
            }
            else
            {
                // Offline, the method only shows this alert, and the disaster table keeps its
                // previous rows.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
        }

        /// <summary>
        /// Same flow as DMKITMaster_Popup, filling severity levels from "DisasterSeverity" and
        /// marking "Disaster_severity_popu" done.
        /// </summary>
        public static async Task Disaster_severity_popu()
        {
            // Same offline path as the other popup methods: an alert and no local reload.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (HttpClient httpClient = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/Disaster_severity_popu")
                    })
                    {
                        var FormContent = new StringContent($"t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        HttpResponseMessage result = await httpClient.PostAsync(httpClient.BaseAddress, FormContent);
                        if (!result.IsSuccessStatusCode)
                        {
                            // A failing status leaves the severity table as it was.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", result.StatusCode), App.Btn_OK);
                        }
                        else
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            // An empty body ends silently with no change to the table.
                            if (!string.IsNullOrEmpty(response))
                            {
                                JObject jsonObject = JObject.Parse(response);
                                if (jsonObject.HasValues == true)
                                {
                                    if (jsonObject["Result"][0]["Status_Code"].ToString() == "200")
                                    {
                                        RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                        Disaster_Severity_Popup_Database disaster_Severity_Popup_Database = new Disaster_Severity_Popup_Database();
                                        // Cleared after the status check but before the
                                        // "DisasterSeverity" key is found, so a 200 reply without
                                        // that key leaves the table empty.
                                        disaster_Severity_Popup_Database.DeleteDisaster_Severity_Popup();
                                        foreach (var x in jsonObject as IEnumerable<KeyValuePair<string, JToken>>)
                                        {
                                            // The key must match the server's JSON exactly,
                                            // including its capitalization.
                                            if (x.Key == "DisasterSeverity")
                                            {
                                                JToken jToken = x.Value;
                                                Disaster_Severity_Popup disaster_Severity_Popup = new Disaster_Severity_Popup();
                                                foreach (var item in jToken)
                                                {

                                                    // This array uses "ID" in upper case, like the
                                                    // equipment list and unlike "Id" in the disaster
                                                    // list.
                                                    disaster_Severity_Popup.ID = item["ID"].ToString();
                                                    disaster_Severity_Popup.NM = item["NM"].ToString();
                                                    disaster_Severity_Popup.NM_hi = item["NM_hi"].ToString();

                                                    // Inserted once per array element, in the order the
                                                    // server sent them.
                                                    disaster_Severity_Popup_Database.AddDisaster_Severity_Popup(disaster_Severity_Popup);
                                                    // The name here matches the endpoint path rather
                                                    // than the JSON key "DisasterSeverity".
                                                    requiredUpdateDatabase.UpdateDataDone("Disaster_severity_popu");
                                                    requiredUpdateDatabase.FillRequiredUpdate();
                                                }
                                            }
                                        }
                                    }
                                    else if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        // The message key is chosen by the stored LanguageCode,
                                        // which defaults to "en".
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // The same time-out alert as in the other list methods. The table is left in
                    // whatever state the loop reached.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.TimeoutException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception exception)
                {
                    // The title names this method, so the alert shows which list download failed.
                    await Application.Current.MainPage.DisplayAlert("Exception In Disaster_severity_popu", exception.Message, App.Btn_OK);
                }
            }
            else
            {
                // Offline, the method only shows this alert, and the severity table keeps its
                // rows.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }
        }
        /// <summary>
        /// Same download flow for funding bodies, then always reloads App.ListInstitutionFundedBy
        /// from the local table, even when offline or on error.
        /// </summary>
        public static async Task GetInstitutionFundedBy()
        {
            // Created before the connectivity check so the reload at the end has an instance on
            // every path that reaches it, including offline starts.
            institutionFundedByDatabase = new InstitutionFundedByDatabase();
            // Unlike the popup methods, being offline still reaches the reload from the local
            // table after the alert.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using (HttpClient httpClient = new HttpClient
                    {
                        BaseAddress = new Uri(App.Method_Name + "/InstitutionFundedBy")
                    })
                    {
                        var FormContent = new StringContent($"t=t", Encoding.UTF8, "application/x-www-form-urlencoded");
                        // Timeouts and network failures go to the catch clauses below, and control
                        // then continues to the final reload.
                        HttpResponseMessage result = await httpClient.PostAsync(httpClient.BaseAddress, FormContent);
                        if (!result.IsSuccessStatusCode)
                        {
                            // After this alert the method goes on to reload
                            // App.ListInstitutionFundedBy from the unchanged local table.
                            await Application.Current.MainPage.DisplayAlert(App.AppName, string.Format("{0}-Unable to connect server\nPlease try again!", result.StatusCode), App.Btn_OK);
                        }
                        else
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            // An empty body takes the early return in the else branch below.
                            if (!string.IsNullOrEmpty(response))
                            {
                                JObject jsonObject = JObject.Parse(response);
                                if (jsonObject.HasValues == true)
                                {
                                    // A non-200 status goes to the localized alert and then to the
                                    // reload, so the list mirrors the untouched table.
                                    if (jsonObject["Result"][0]["Status_Code"].ToString() == "200")
                                    {
                                        RequiredUpdateDatabase requiredUpdateDatabase = new RequiredUpdateDatabase();
                                        // This assigns a shared field rather than a local, so the
                                        // final reload depends on it being set here or earlier.
                                        institutionFundedByDatabase = new InstitutionFundedByDatabase();
                                        // Cleared before the array is found, so a 200 reply
                                        // without the "Institution Funded By" key leaves both the
                                        // table and the reloaded list empty.
                                        institutionFundedByDatabase.DeleteInstitutionFundedBy();
                                        foreach (var x in jsonObject as IEnumerable<KeyValuePair<string, JToken>>)
                                        {
                                            // The key contains spaces and must match the server's
                                            // JSON exactly.
                                            if (x.Key == "Institution Funded By")
                                            {
                                                JToken jToken = x.Value;
                                                InstitutionFundedBy institutionFundedBy = new InstitutionFundedBy();
                                                // Example: an array of two objects gives two
                                                // inserts, each followed by an
                                                // UpdateDataDone("InstitutionFundedBy") call and a
                                                // FillRequiredUpdate call.
                                                foreach (var item in jToken)
                                                {
                                                    // The three values come from keys named after the
                                                    // model's own fields. A missing key throws and ends
                                                    // the loop early.
                                                    institutionFundedBy.institution_funded_by = item["institution_funded_by"].ToString();
                                                    institutionFundedBy.institution_funded_by_desc = item["institution_funded_by_desc"].ToString();
                                                    institutionFundedBy.institution_funded_by_desc_hi = item["institution_funded_by_desc_hi"].ToString();

                                                    // One object is reused for every element, as in the
                                                    // popup methods, so each insert sees the field
                                                    // values current at that call.
                                                    institutionFundedByDatabase.AddInstitutionFundedBy(institutionFundedBy);
                                                    // The name passed here matches the endpoint path,
                                                    // not the JSON key, which contains spaces.
                                                    requiredUpdateDatabase.UpdateDataDone("InstitutionFundedBy");
                                                    requiredUpdateDatabase.FillRequiredUpdate();
                                                }
                                            }
                                        }
                                    }
                                    else if (Preferences.Get("LanguageCode", "en") == "en")
                                    {
                                        // After the message, control continues to the reload, so
                                        // the list reflects the unchanged table.
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message"].ToString(), App.Btn_OK);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.AppName, jsonObject["Result"][0]["Message_hi"].ToString(), App.Btn_OK);
                                    }
                                }
                            }
                            else
                            {
                                // An empty body returns before the final reload, so
                                // App.ListInstitutionFundedBy keeps its previous contents.
                                return;
                            }
                        }
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // After any of these alerts, control still reaches the reload. The list then
                    // holds whatever rows were inserted before the failure, or none if the delete
                    // had just run.
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.TimeoutException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    await Application.Current.MainPage.DisplayAlert(await App.LableTextAsync("common", "time_out", "Unknown"), await App.LableTextAsync("common", "time_out_msg", "Unknown"), App.Btn_OK);
                }
                catch (Exception exception)
                {
                    // The title reads "Exception in InstitutionFundedBy", naming the endpoint
                    // rather than the method.
                    await Application.Current.MainPage.DisplayAlert("Exception in InstitutionFundedBy", exception.Message, App.Btn_OK);
                }
            }
            else
            {
                // Offline, the alert is followed by the reload, so App.ListInstitutionFundedBy is
                // filled from rows saved on an earlier run.
                await Application.Current.MainPage.DisplayAlert(App.AppName, await App.LableTextAsync("common", "no_internet_msg", "Unknown"), App.Btn_OK);
            }

            // Runs after offline starts and every caught exception, so the in-memory list mirrors
            // whatever the table holds.
            App.ListInstitutionFundedBy = institutionFundedByDatabase.GetInstitutionFundedBy("Select * from InstitutionFundedBy").ToList();
        }
    }
}
