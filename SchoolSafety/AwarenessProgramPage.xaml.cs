/*
 * Shows and saves one awareness activity record. The constructor loads the conducted-for menu and
 * any saved row for the given awareness ID from local databases, binds the picker, fills the form,
 * and then FillLable localizes the texts. The photo handlers store the chosen image and extension
 * in fields. Btn_Update_Clicked copies those fields, the picker choice, the participant count and
 * the date into one record and sends it through HitService.InsertAwarenessActivities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AwarenessProgramPage : ContentPage {
		
		AwarenessActivityMenuDatabase awarenessActivityMenuDatabase;
		AwarenessActivitiesDatabase awarenessActivitiesDatabase;
		/// <summary>
		/// ImportImg and Extension pairs start from the saved row and are replaced only by a
		/// successful photo pick. AW_id is set once in the constructor and sent back unchanged on
		/// update.
		/// </summary>
		string ImportImg1 , ImportImg2 , Extension1 , Extension2,AW_id;
		public AwarenessProgramPage(string awarnessID) {
			InitializeComponent ();
			AW_id = awarnessID;
			awarenessActivityMenuDatabase = new AwarenessActivityMenuDatabase ();
			awarenessActivitiesDatabase = new AwarenessActivitiesDatabase ();

			// The menu list is cached app-wide in App.ListAwarenessActivityMenu. The activity rows
			// are filtered by awareness ID through the ? parameter.
			App.ListAwarenessActivityMenu = awarenessActivityMenuDatabase.GetAwarenessActivityMenu("select * from AwarenessActivityMenu order by ID").ToList ();
			var MyData = awarenessActivitiesDatabase.GetAwarenessActivities ("Select * from AwarenessActivities where awareness_id = ?", AW_id).ToList ();
			// The stored photo names are shown and both extensions marked as png, whichever
			// branch below binds the menu.
			Lbl_PDF_Uploeaded1.Text = MyData.FirstOrDefault ()?.UploadFile1;
			Extension1 = "png";
			Lbl_PDF_Uploeaded2.Text = MyData.FirstOrDefault ()?.UploadFile2;
			Extension2 = "png";
			ImportImg1 = Lbl_PDF_Uploeaded1.Text;
			ImportImg2 = Lbl_PDF_Uploeaded2.Text;
			// With an empty menu, binding happens in a main-thread callback after the service
			// call, which the constructor does not await. The selection step below therefore runs
			// against the still-empty list, where FindIndex gives -1, and the callback repeats the
			// selection once it reads the list again.
			if (App.ListAwarenessActivityMenu.Any () == false) {
				Device.InvokeOnMainThreadAsync (async () => {
					await HitService.GetAwarenessActivityconducttedfor ();
					Picker_ConductedFor.ItemsSource = App.ListAwarenessActivityMenu;
					// Any LanguageCode other than en (the default) binds NM_hi instead of NM.
					if (Preferences.Get ("LanguageCode", "en") == "en") {
						Picker_ConductedFor.ItemDisplayBinding = new Binding ("NM");
					} else {
						Picker_ConductedFor.ItemDisplayBinding = new Binding ("NM_hi");
					}
					if (!string.IsNullOrEmpty (AW_id)) {
						Picker_ConductedFor.SelectedIndex = App.ListAwarenessActivityMenu.FindIndex (x => x.ID == MyData.ElementAt (0).conducted_for_id);
					}
				});
			} else {
				Picker_ConductedFor.ItemsSource = App.ListAwarenessActivityMenu;
				if (Preferences.Get ("LanguageCode", "en") == "en") {
					Picker_ConductedFor.ItemDisplayBinding = new Binding ("NM");
				} else {
					Picker_ConductedFor.ItemDisplayBinding = new Binding ("NM_hi");
				}
			}
			if (!string.IsNullOrEmpty (AW_id)) {
				Picker_ConductedFor.SelectedIndex = App.ListAwarenessActivityMenu.FindIndex (x => x.ID == MyData.ElementAt (0).conducted_for_id);
				Entry_TotalParticipants.Text = MyData.ElementAt (0).Strength_of_participants;
				// The saved date must be day-month-year with two-digit day and month and a
				// four-digit year, the form the update handler writes. Any other form makes
				// ParseExact throw.
				DatePicker_ProgramDate.Date = DateTime.ParseExact (MyData.ElementAt (0).Awareness_activity_conduction_date, "dd-MM-yyyy", CultureInfo.InvariantCulture);
			}
			FillLable ();
		}
		/// <summary>
		/// Loads this page's language entries, from the local database when any language data is
		/// already cached, or otherwise from the service with the spinner shown. Page labels are
		/// set only when some entry's form_id, trimmed and lowercased, equals awarenessprogram.
		/// Missing texts become Unknown. Being async void, it finishes after the constructor
		/// returns.
		/// </summary>
		async void FillLable() {
			string pageID = "awarenessprogram";
			if (App.ListLanguageMaster.Any ()) {
				var lvb = new LanguageMasterDatabase ();
				await lvb.FillLanguageMasterAsync (pageID);
			} else {
				Loading_activity.IsVisible = true;
				var lva = new HitService ();
				await lva.GetLanguageMaster (pageID);
				Loading_activity.IsVisible = false;
			}
			Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
			Lbl_app_nav.Text =  await App.LableTextAsync("common","Lbl_app_nav","Unknown");
			if (App.ListLanguageMaster.FindIndex (x => x.form_id.Trim().ToLower() == pageID) != -1) {
				Lbl_Awareness_Activity.Text = await App.LableTextAsync (pageID, "Lbl_Awareness_Activity", "Unknown");
				Lbl_DatePicker_ProgramDate.Text = await App.LableTextAsync (pageID, "Lbl_DatePicker_ProgramDate", "Unknown");
				Lbl_Picker_ConductedFor.Text = await App.LableTextAsync (pageID, "Lbl_Picker_ConductedFor", "Unknown");
				Picker_ConductedFor.Title = await App.LableTextAsync (pageID, "Picker_ConductedFor", "Unknown");
				Entry_TotalParticipants.Placeholder = await App.LableTextAsync (pageID, "Entry_TotalParticipants", "Unknown");
				Lbl_Entry_TotalParticipants.Text = await App.LableTextAsync (pageID, "Lbl_Entry_TotalParticipants", "Unknown");
				Lbl_SupportingFile.Text = await App.LableTextAsync (pageID, "Lbl_SupportingFile", "Unknown");
				Photo1.Text = await App.LableTextAsync (pageID, "Photo1", "Unknown");
				Photo2.Text = await App.LableTextAsync (pageID, "Photo2", "Unknown");
				Btn_Cancel.Text = await App.LableTextAsync (pageID, "Btn_Cancel", "Unknown");
				Btn_Update.Text = await App.LableTextAsync (pageID, "Btn_Update", "Unknown");
			}
		}
		/// <summary>
		/// Clears the count whenever App.ValidateNumaric reports false, so the update handler's
		/// empty check then blocks saving.
		/// </summary>
		async void Entry_TotalParticipants_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e) {
			if (await App.ValidateNumaric (Entry_TotalParticipants.Text, "Strength of participants") == false) {
				Entry_TotalParticipants.Text = null;
			}
		}
		async void Photo1_Clicked(System.Object sender, EventArgs e) {
			// A cancelled pick (null result) keeps the previous photo 1; a new one clears its old
			// name.
			var x = await App.UploadPhoto (Img_photo1);
			if (x == null) {
				return;
			}
			Lbl_PDF_Uploeaded1.Text = null;
			ImportImg1 = x[0];
			Extension1 = x [1];
		}
		async void Photo2_Clicked(System.Object sender, EventArgs e) {
			// Same rule as photo 1: a cancelled pick keeps photo 2.
			var x = await App.UploadPhoto (Img_photo2);
			if (x == null) {
				return;
			}
			Lbl_PDF_Uploeaded2.Text = null;
			ImportImg2 = x[0];
			Extension2 = x [1];
		}
		void Btn_Cancel_Clicked(System.Object sender, EventArgs e) {
			// back necigation
			Navigation.PopAsync ();
		}
		async void Btn_Update_Clicked(System.Object sender, EventArgs e) {
			List<AwarenessActivities> awarenessActivities = new List<AwarenessActivities> ();
			// academic_yr defaults to the year three months back: in February that is the previous
			// calendar year, and from April on it is the current one. The udise code needs at
			// least one login entry.
			AwarenessActivities awarenessActivit = new AwarenessActivities () {
				udise_code = App.ListLoginData.ElementAt(0).Udise,
				academic_yr = Preferences.Get("ay",DateTime.Now.AddMonths(-3).Year.ToString()),
			};
			//Check Id Conducted for  is empty or not then go to further process
			if (Picker_ConductedFor.SelectedIndex == -1) {
				//Checking for Loading data as loading complited INACTIVE progress 
				Loading_activity.IsVisible = false;
				await DisplayAlert (App.AppName, await App.LableTextAsync ("AwarenessProgram", "Lbl_Validation_ProgramConductedFor", "Unknown"), App.Btn_OK);
				Picker_ConductedFor.Focus ();
				return;
			}
			//fetch conducted for id from Picker id
			awarenessActivit.conducted_for_id = App.ListAwarenessActivityMenu.FindAll (x => x.ID == App.ListAwarenessActivityMenu.ElementAt (Picker_ConductedFor.SelectedIndex).ID).ElementAt (0).ID;
			//fetch Strength of participants id from Entry id
			if (string.IsNullOrEmpty(Entry_TotalParticipants.Text)) {
				//Checking for Loading data as loading complited INACTIVE progress 
				Loading_activity.IsVisible = false;
				await DisplayAlert (App.AppName, await App.LableTextAsync ("AwarenessProgram", "Lbl_Validation_TotalParticipants", "Please enter Total Participants first!"), App.Btn_OK);
				return;
			}
			awarenessActivit.Strength_of_participants = Entry_TotalParticipants.Text;
			//fetch Awareness activity conduction date id from Datepicker Datepicker  DatePicker_ProgramDate  id
			awarenessActivit.Awareness_activity_conduction_date = DatePicker_ProgramDate.Date.ToString ("dd-MM-yyyy");
			//fetch UploadFile1 id from stream content id
			awarenessActivit.Photo_1 = ImportImg1;
			//fetch UploadFile2 id from stream content id
			awarenessActivit.photo_2 = ImportImg2;
			// Extensions stay png for a saved row unless a new photo was picked. In that case they
			// come from the second element returned by App.UploadPhoto.
			awarenessActivit.Extension1 = Extension1;
			awarenessActivit.Extension2 = Extension2;
			awarenessActivit.awareness_id = AW_id;
			awarenessActivities.Add (awarenessActivit);

			//Checking for Loading data as loading complited ACTIVE progress 
			Loading_activity.IsVisible = true;

			//Submiting data on server
			if (await HitService.InsertAwarenessActivities (awarenessActivities)== 200) {    //successful fetched result 200 redict to another page
				// A 200 result replaces the main page with a new navigation stack rooted at
				// TabViewPagePage, so back cannot return here. Any other result keeps the form and
				// only hides the spinner.
				Application.Current.MainPage = new NavigationPage (new TabViewPagePage ());
			}
			Loading_activity.IsVisible = false;
		}
		void TapGestureRecognizer_Tapped(System.Object sender, EventArgs e) {
			// Opens View_Image_Page with the saved photo 1 name and the Photo1 button's text.
			// After a new pick, that name is null.
			Navigation.PushAsync (new View_Image_Page (Lbl_PDF_Uploeaded1.Text, Photo1.Text));
		}
		/// <summary>
		/// Same as the photo 1 viewer, using the saved photo 2 name and the Photo2 button's text.
		/// </summary>
		void TapGestureRecognizer_Tapped_1(System.Object sender, EventArgs e) {
			Navigation.PushAsync (new View_Image_Page (Lbl_PDF_Uploeaded2.Text, Photo2.Text));
		}
	}
}
