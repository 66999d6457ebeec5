/*
 * Shows an emergency checklist read from the local CheckList table, with names and labels in the
 * chosen language. If the table is empty, the constructor first fetches the checklist through
 * HitService and then loads it. Tapping a row flips its checked flag and marks it unsynced. Update
 * uploads the unsynced rows, offers one retry for rows still unsynced, and resets the app to the
 * tab page once none are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyChecklistPage : ContentPage
    {
        /// <summary>
        /// Shared by the constructor, the tap handler and Update, which all query the same
        /// CheckList table.
        /// </summary>
        CheckListDatabase checkListDatabase;
        public EmergencyChecklistPage()
        {
            InitializeComponent();
            checkListDatabase = new CheckListDatabase();

            // The parameter is the language code: 'en' puts NM into Extra2 and any other code puts
            // NM_hi there. Extra1 becomes the text 'False' when it is null or 'N' and 'True'
            // otherwise, so a stored 'Y' shows as 'True'.
            IEnumerable<CheckList> mylist = checkListDatabase.GetCheckList("select *,(case ? when 'en' then NM else NM_hi end)Extra2, (case ifnull(Extra1,'N') when 'N' then 'False' else 'True' END)Extra1 from CheckList  order by ID", new string[] { Preferences.Get("LanguageCode", "en") });
            if (mylist.Any())
            {
                DetailedList.ItemsSource = mylist;
            }
            else
            {
                // The lambda is async, so the constructor does not wait for it. DetailedList stays
                // empty until both service calls finish and the query is run again.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await HitService.EmergencyMgtChecklist_Populate();
                    await HitService.GetEmergencyMgt_Checklist();

                    mylist = checkListDatabase.GetCheckList("select *,(case ? when 'en' then NM else NM_hi end)Extra2, (case ifnull(Extra1,'N') when 'N' then 'False' else 'True' END)Extra1 from CheckList  order by ID", new string[] { Preferences.Get("LanguageCode", "en") });
                    DetailedList.ItemsSource = mylist;
                });
            }
            // FillLable is async void and is not awaited, so labels may be filled after the page
            // appears.
            FillLable();
        }

        private async void FillLable()
        {
            // Lowercased to match the trimmed, lowercased form_id comparison further down.
            string pageID = "EmergencyChecklist".ToLower();            
            // When language entries are already cached, it refills from the local database.
            // Otherwise it fetches them from the service while the loading indicator shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase lbl_db = new LanguageMasterDatabase();
                await lbl_db.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService h = new HitService();
                await h.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page-specific labels are set only if some cached entry has this form id; otherwise
            // they keep their XAML text.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_PageTitle.Text = await App.LableTextAsync(pageID, "Lbl_PageTitle", "Unknown");
                Lbl_PageTitleDesc.Text = await App.LableTextAsync(pageID, "Lbl_PageTitleDesc", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }

        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            CheckList cd = e.Item as CheckList;
            // Flips the flag: null or 'N' becomes 'Y', and any other value becomes 'N'. Setting
            // isSync to 'N' queues the row for the next Update.
            checkListDatabase.CustomCheckList("update CheckList set Extra1 = (case ifnull(Extra1,'N') when 'N' then  'Y' else 'N' END), isSync = 'N' where ID = ?", new string[] { cd.ID.ToString() });
            // Reloads the whole list so the tapped row shows its new state.
            DetailedList.ItemsSource = checkListDatabase.GetCheckList("select *,(case ? when  'en' then NM else NM_hi end)Extra2, (case ifnull(Extra1,'N') when 'N' then 'False' else 'True' END)Extra1 from CheckList  order by ID", new string[] { Preferences.Get("LanguageCode", "en") });
        }

        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            List<CheckList> checkLists = new List<CheckList>();
            // Only rows still marked isSync 'N' are sent, with Extra1 normalised to 'N' or 'Y'.
            checkLists = checkListDatabase.GetCheckList("select *, (case ifnull(Extra1,'N') when 'N' then 'N' else 'Y' END)Extra1 from CheckList where isSync = 'N' order by ID").ToList();
            if (checkLists.Any())
            {
                // Any status other than 200 skips everything else, and the method only hides the
                // indicator.
                if(await HitService.InsertEmergencyMgtChecklist(checkLists) == 200)
                {
                    // Re-reads to find rows whose isSync is still 'N' after the upload.
                    checkLists = checkListDatabase.GetCheckList("select *, (case ifnull(Extra1,'N') when 'N' then 'N' else 'Y' END)Extra1 from CheckList where isSync = 'N' order by ID").ToList();
                    if (checkLists.Any())
                    {
                        string NoInspected = "";
                        for (int i = 0; i < checkLists.Count(); i++)
                        {
                            // There is no separator between number and name, so two rows give
                            // "\n1First\n2Second".
                            NoInspected = NoInspected + "\n" + (i + 1).ToString() + checkLists.ElementAt(i).NM;
                        }
                        // "Yes" retries once with the same rows; "No" leaves them queued.
                        if (await DisplayAlert(App.AppName, "Following are not saved yet! Would you like to try again ?\n" + NoInspected, "Yes, Try Again!", "No, Skip!"))
                        {
                            if(await HitService.InsertEmergencyMgtChecklist(checkLists) == 200)
                            {
                                checkLists = checkListDatabase.GetCheckList("select *, (case ifnull(Extra1,'N') when 'N' then 'N' else 'Y' END)Extra1 from CheckList where isSync = 'N' order by ID").ToList();
                                if (checkLists.Any())
                                {
                                    NoInspected = "";
                                    for (int i = 0; i < checkLists.Count(); i++)
                                    {
                                        NoInspected = NoInspected + "\n" + (i + 1).ToString() + checkLists.ElementAt(i).NM;
                                    }
                                    // After a failed retry it only reports; the rows stay queued
                                    // for a later Update.
                                    await DisplayAlert(App.AppName, "Following are not saved ! Please try again later!\n" + NoInspected, App.Btn_OK);
                                }
                                else
                                {
                                    // Replaces the root page, which discards this page's
                                    // navigation stack.
                                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                                }
                            }
                        }
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                    }
                }               
            }
            else
            {
                // Reached when no row has isSync 'N', meaning nothing was toggled since the last
                // successful upload.
                await DisplayAlert(App.AppName, "Please select/unselect atleast one from the checklist !", App.Btn_OK);
            }
            Loading_activity.IsVisible = false;
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            // PopAsync is not awaited; the handler returns at once.
            Navigation.PopAsync();
        }
    }
}
