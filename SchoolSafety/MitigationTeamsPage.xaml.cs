/*
 * Shows a form for adding or editing one mitigation team member and posts it to the server. The
 * constructor sets the gender choices by the saved language, registers the mandatory entries and
 * pickers with their messages, and checks the local team master table. If that table is empty, it
 * awaits HitService.Getmitigationteams_populate on the main thread before FillData; otherwise
 * FillData runs at once. FillLable is then started without being awaited to load translated texts.
 * With a teamID, FillData copies the matching member into the controls and locks the team picker;
 * without one it offers only unused teams, and Btn_Update_Clicked validates, builds a
 * MitigationTeam, sends it and replaces the main page on status 200.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace SchoolSafety
{
	public partial class MitigationTeamsPage : ContentPage
	{
		/// <summary>
		/// Entries that must not be empty, each paired with the alert text passed along with it to
		/// App.Validate_Mandatory.
		/// </summary>
		List<KeyValuePair<Entry, string>> MandatoryFields;
		/// <summary>
		/// Pickers checked in list order by Validate_Mandatory_Pickers; only the first one without
		/// a selection has its message shown.
		/// </summary>
		List<KeyValuePair<Picker, string>> MandatoryPickers;
		MitigationTeam_MasterDatabase mitigationTeam_MasterDatabase;
		/// <summary>
		/// The team picker's ItemsSource points at this list, so a picker index maps to a row here;
		/// FillData replaces it, and Btn_Update_Clicked reads the ID at the selected index.
		/// </summary>
		List<MitigationTeam_Master> ListmitigationTeam_Masters;
		/// <summary>
		/// Null or empty means a new member; otherwise it is matched against App.ListMitigationTeam
		/// team_id and the master ID, and it is sent as mem_id.
		/// </summary>
		string team_ID;
        public MitigationTeamsPage(string teamID)
		{
			InitializeComponent();
            // The gender list order matters: FillData and Btn_Update_Clicked map index 0 to M, 1
            // to F and any other index to the third code.
            if (Preferences.Get("LanguageCode", "en") == "en") { Picker_sex.ItemsSource = App.Gender_En; } else { Picker_sex.ItemsSource = App.Gender_Hi; }
            mitigationTeam_MasterDatabase = new MitigationTeam_MasterDatabase();
			team_ID = teamID;
			MandatoryFields = new List<KeyValuePair<Entry, string>>();
			MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_Name, "Please enter Name!"));
			MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_contact_no, "Please enter contact number!"));
			MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_email_id, "Please enter email-ID!"));
			MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_classs, "Please enter class!"));
			MandatoryFields.Add(new KeyValuePair<Entry, string>(Entry_section, "Please enter section!"));
			MandatoryPickers = new List<KeyValuePair<Picker, string>>();
			MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_sex, "Please choose gender!"));
			MandatoryPickers.Add(new KeyValuePair<Picker, string>(Picker_MitigationTeam, "Please choose mitigation team!"));
			// Read here only to tell whether the local master table has rows yet; FillData reloads
			// it with its own query.
			ListmitigationTeam_Masters = mitigationTeam_MasterDatabase.GetMitigationTeam_Master("Select * from MitigationTeam_Master").ToList();
			if (!ListmitigationTeam_Masters.Any())
			{
				// Not awaited, so the constructor goes on and FillLable starts before the download
				// finishes.
				Device.InvokeOnMainThreadAsync(async () =>
				{
					Loading_activity.IsVisible = true;
					await HitService.Getmitigationteams_populate();
					FillData();
					try
					{
						// Re-applied after FillData; FindIndex gives -1 when no row matches, which
						// leaves the picker unselected, and the empty catch swallows any error
						// from the assignment.
						Picker_MitigationTeam.SelectedIndex = ListmitigationTeam_Masters.FindIndex(x => x.ID == team_ID);
					}
					catch
					{
					}
					Loading_activity.IsVisible = false;
				});
			}
			else
			{
				FillData();
			}
            FillLable();
        }
        async void FillLable()
        {
            // Language rows are matched by form_id trimmed and lower-cased, so the page id here is
            // "mitigationteams".
            var pageID = ("MitigationTeams").ToLower();
            // When the cached language list already has rows, the local database fills them for
            // this page; otherwise they are fetched from the service while the spinner shows.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");
            // Page-specific texts are set only when a row for this page exists; otherwise the XAML
            // texts stay, while the two common labels above are looked up in either case with
            // "Unknown" as fallback.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_MitigationTeamTitle.Text = await App.LableTextAsync(pageID, "Lbl_MitigationTeamTitle", "Unknown");
                Lbl_MitigationTeamTitleDesc.Text = await App.LableTextAsync(pageID, "Lbl_MitigationTeamTitleDesc", "Unknown");
                Lbl_Picker_MitigationTeam.Text = await App.LableTextAsync(pageID, "Lbl_Picker_MitigationTeam", "Unknown");
                Picker_MitigationTeam.Title = await App.LableTextAsync(pageID, "Picker_MitigationTeam", "Unknown");
                Lbl_Entry_Name.Text = await App.LableTextAsync(pageID, "Lbl_Entry_Name", "Unknown");
                Entry_Name.Placeholder = await App.LableTextAsync(pageID, "Entry_Name", "Unknown");
                Lbl_Picker_sex.Text = await App.LableTextAsync(pageID, "Lbl_Picker_sex", "Unknown");
                Picker_sex.Title = await App.LableTextAsync(pageID, "Picker_sex", "Unknown");
                Lbl_Entry_contact_no.Text = await App.LableTextAsync(pageID, "Lbl_Entry_contact_no", "Unknown");
                Entry_contact_no.Placeholder = await App.LableTextAsync(pageID, "Entry_contact_no", "Unknown");
                Lbl_Entry_email_id.Text = await App.LableTextAsync(pageID, "Lbl_Entry_email_id", "Unknown");
                Entry_email_id.Placeholder = await App.LableTextAsync(pageID, "Entry_email_id", "Unknown");
                Lbl_Entry_classs.Text = await App.LableTextAsync(pageID, "Lbl_Entry_classs", "Unknown");
                Entry_classs.Placeholder = await App.LableTextAsync(pageID, "Entry_classs", "Unknown");
                Lbl_Entry_section.Text = await App.LableTextAsync(pageID, "Lbl_Entry_section", "Unknown");
                Entry_section.Placeholder = await App.LableTextAsync(pageID, "Entry_section", "Unknown");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel", "Unknown");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update", "Unknown");
            }
        }
        public async void FillData()
		{
			if (!string.IsNullOrEmpty(team_ID))
			{
				// Position of the member being edited in the cached member list; every field below
				// is read from it.
				var ID = App.ListMitigationTeam.FindIndex(x => x.team_id == team_ID);
                Entry_Name.Text = App.ListMitigationTeam.ElementAt(ID).name;
                ListmitigationTeam_Masters = mitigationTeam_MasterDatabase.GetMitigationTeam_Master("Select * from MitigationTeam_Master").ToList();
				Picker_MitigationTeam.ItemsSource = ListmitigationTeam_Masters;
                if (Preferences.Get("LanguageCode", "en") == "en") { Picker_MitigationTeam.ItemDisplayBinding = new Binding("NM"); } else { Picker_MitigationTeam.ItemDisplayBinding = new Binding("NM_hi"); }
				// Selecting the member's own team and then disabling the picker stops the team
				// from being changed on edit; if no master row matches, the picker stays enabled
				// with nothing selected.
				Picker_MitigationTeam.SelectedIndex = ListmitigationTeam_Masters.FindIndex(x => x.ID == team_ID);
				if (Picker_MitigationTeam.SelectedIndex != -1) { Picker_MitigationTeam.IsEnabled = false; }
                // Maps the stored sex code case-insensitively: "m" gives index 0, "f" gives 1, and
                // any other value gives 2.
                if (App.ListMitigationTeam.ElementAt(ID).sex.ToUpper() == "M")
                {
                    Picker_sex.SelectedIndex = 0;
                }
                else if (App.ListMitigationTeam.ElementAt(ID).sex.ToUpper() == "F")
                {
                    Picker_sex.SelectedIndex = 1;
                }
                else
                {
                    Picker_sex.SelectedIndex = 2;
                }
                Entry_contact_no.Text = App.ListMitigationTeam.ElementAt(ID).contact_no;
				Entry_email_id.Text = App.ListMitigationTeam.ElementAt(ID).email_id;
				Entry_classs.Text = App.ListMitigationTeam.ElementAt(ID).classs;
				Entry_section.Text = App.ListMitigationTeam.ElementAt(ID).section;
				
			}
			else
			{
				// For a new member, only teams whose ID is not yet in the local MitigationTeam
				// table are offered, so a team already filled cannot be picked again.
				ListmitigationTeam_Masters = mitigationTeam_MasterDatabase.GetMitigationTeam_Master("Select * from MitigationTeam_Master where ID not in (select team_ID from MitigationTeam)").ToList();
				if (ListmitigationTeam_Masters.Any())
				{
					Picker_MitigationTeam.ItemsSource = ListmitigationTeam_Masters;
                    if (Preferences.Get("LanguageCode", "en") == "en") { Picker_MitigationTeam.ItemDisplayBinding = new Binding("NM"); } else { Picker_MitigationTeam.ItemDisplayBinding = new Binding("NM_hi"); }
                }
                else
				{
					// When every team is taken, the user is told so and the page closes.
					await DisplayAlert(App.AppName, "You already have made all the teams!", App.Btn_OK);
					await Navigation.PopAsync();
				}
			}
		}
		/// <summary>
		/// Returns true only when every registered picker has a selection; it stops at the first
		/// empty one after alerting and focusing it.
		/// </summary>
		public async Task<bool> Validate_Mandatory_Pickers()
		{
			for (int i = 0; i < MandatoryPickers.Count(); i++)
			{
				if (MandatoryPickers.ElementAt(i).Key.SelectedIndex == -1)
				{
					await DisplayAlert(App.AppName, MandatoryPickers.ElementAt(i).Value, App.Btn_OK);
					MandatoryPickers.ElementAt(i).Key.Focus();
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Each Unfocused handler runs the matching App validator on the field's text and clears
		/// the field when it fails, so a bad value ends up empty and is then caught by the
		/// mandatory check on update.
		/// </summary>
		async void Entry_Name_Unfocused(object sender, FocusEventArgs e)
		{
			if (!await App.ValidateName(Entry_Name.Text, "Name"))
			{
				Entry_Name.Text = null;
			}
		}
		async void Entry_contact_no_Unfocused(object sender, FocusEventArgs e)
		{
			if (!await App.ValidatePhoneNumber(Entry_contact_no.Text, "Contact Number"))
			{
				Entry_contact_no.Text = null;
			}
		}
		async void Entry_email_id_Unfocused(object sender, FocusEventArgs e)
		{
			if (!await App.ValidateEmail(Entry_email_id.Text, "Email ID"))
			{
				Entry_email_id.Text = null;
			}
		}
		async void Entry_classs_Unfocused(object sender, FocusEventArgs e)
		{
			if (!await App.ValidateNumaric(Entry_classs.Text, "Class"))
			{
				Entry_classs.Text = null;
			}
		}
		async void Entry_section_Unfocused(object sender, FocusEventArgs e)
		{
			if (!await App.ValidateAlphaNumeric(Entry_section.Text, "Section"))
			{
				Entry_section.Text = null;
			}
		}
		void Btn_Cancel_Clicked(object sender, EventArgs e)
		{
			// The pop task is not awaited.
			Navigation.PopAsync();
		}
		async void Btn_Update_Clicked(object sender, EventArgs e)
		{
			if (await App.Validate_Mandatory(MandatoryFields))
			{
				if (await Validate_Mandatory_Pickers())
				{
					// Rejects '<' in section, name and email before anything is built or sent;
					// contact number and class rely on their own validators.
					if ((Entry_section.Text ?? "").Contains("<") || (Entry_Name.Text ?? "").Contains("<") || (Entry_email_id.Text ?? "").Contains("<"))
					{
						await App.Current.MainPage.DisplayAlert(App.AppName, "'<' is not allowded!", App.Btn_OK);
						Loading_activity.IsVisible = false;
						return;
					}
					Loading_activity.IsVisible = true;
                    var mitigationTeam = new MitigationTeam();
                    // The school code comes from the first login record.
                    mitigationTeam.udise_cd = App.ListLoginData.ElementAt(0).Udise;
                    // The picker index maps into ListmitigationTeam_Masters because that list is
                    // the picker's ItemsSource.
                    mitigationTeam.team_id = ListmitigationTeam_Masters.ElementAt(Picker_MitigationTeam.SelectedIndex).ID;
                    // Reverse of the mapping in FillData: index 0 gives "M", 1 gives "F", and any
                    // other index gives "T".
                    if (Picker_sex.SelectedIndex == 0) { mitigationTeam.sex = "M"; } else if (Picker_sex.SelectedIndex == 1) { mitigationTeam.sex = "F"; } else { mitigationTeam.sex = "T"; }
                    mitigationTeam.name = Entry_Name.Text;
                    mitigationTeam.contact_no = Entry_contact_no.Text;
                    mitigationTeam.email_id = Entry_email_id.Text;
                    mitigationTeam.classs = Entry_classs.Text;
                    mitigationTeam.section = Entry_section.Text;
                    mitigationTeam.mac_address = null;
                    // mem_id carries the teamID the page was opened with, which is null or empty
                    // for a new member.
                    mitigationTeam.mem_id = team_ID;
					// Only a 200 result rebuilds the navigation root with TabViewPagePage; any
					// other result keeps the user on this page with the inputs intact, and the
					// spinner is hidden either way.
					if( await HitService.InsertMitigationteams(new List<MitigationTeam> { mitigationTeam }) == 200)
					{
                        App.Current.MainPage = new NavigationPage(new TabViewPagePage()); 
					}
					Loading_activity.IsVisible = false;
				}
			}
		}
	}
}
