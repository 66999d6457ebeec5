/*
 * Records structural-mitigation answers for one school building and posts them to a service. The
 * constructor loads the buildings for the stored academic year into the shared App.ListBuilding,
 * calling the service first when the local table is empty, and then starts FillLable to set
 * localized texts. Choosing a building fills the eight checkboxes, two remark entries and the
 * photo name from that building's first saved row. Update builds a StructuredMitigation from those
 * controls and posts it, closing the page on status 200. The picker's selected index is used as an
 * index into App.ListBuilding, so the picker must keep that list as its ItemsSource.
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
  public partial class StructuralMitigationPage : ContentPage
  {
    private string Extension1;
    /// <summary>
    /// Photo value sent as Photo1 on Update; it comes from a new photo pick or from the saved row's
    /// uploadfile1 when a building is chosen.
    /// </summary>
    private string ImportImg1;

    /// <summary>
    /// Local store searched for a building's saved answers when the picker selection changes.
    /// </summary>
    StructuredMitigationDatabase structuredMitigationDatabase;

    public StructuralMitigationPage()
    {
      InitializeComponent();

      structuredMitigationDatabase = new StructuredMitigationDatabase();
      BuildingDatabase buildingDatabase = new BuildingDatabase();
      // The default academic year is the calendar year of the date three months back: from January
      // to March it is the previous year, and from April onward it is the current year.
      App.ListBuilding = buildingDatabase
        .GetBuilding("select * from Building where academic_yr = ?",
          Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();

      if (App.ListBuilding.Any())
      {
        Picker_Building.ItemsSource = App.ListBuilding;
        Picker_Building.ItemDisplayBinding = new Binding("buidling_desc");
      }
      else
      {
        // The query is repeated after Getinstbuilding has saved the buildings locally. The picker
        // is filled on the main thread because it is a UI control.
        Device.BeginInvokeOnMainThread(async () =>
        {
          Loading_activity.IsVisible = true;
          await HitService.Getinstbuilding();

          App.ListBuilding = buildingDatabase
            .GetBuilding("select * from Building where academic_yr = ?",
              Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())).ToList();
          Picker_Building.ItemsSource = App.ListBuilding;
          Picker_Building.ItemDisplayBinding = new Binding("buidling_desc");
          Loading_activity.IsVisible = false;
        });
      }

      // FillLable is async void and is not awaited, so the constructor returns before the labels
      // are set.
      FillLable();
    }

    private async void FillLable()
    {
      string PageID = "StructuralMitigation".ToLower();
      // If any language rows are already loaded, this page's texts are filled from the local
      // database; otherwise they are fetched from the service while the spinner shows.
      if (App.ListLanguageMaster.Any())
      {
        LanguageMasterDatabase languageMasterDatabase = new LanguageMasterDatabase();
        await languageMasterDatabase.FillLanguageMasterAsync(PageID);
      }
      else
      {
        Loading_activity.IsVisible = true;
        HitService hitService = new HitService();
        await hitService.GetLanguageMaster(PageID);
        Loading_activity.IsVisible = false;
      }
      // The common labels are set in both cases, falling back to "Unknown" when no text is found.
      Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
      Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

      // Page labels are changed only when some loaded entry's trimmed, lower-cased form_id equals
      // "structuralmitigation"; otherwise they keep their XAML text.
      if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == PageID) != -1)
      {
        Lbl_StructuralMitigation.Text = await App.LableTextAsync(PageID, "Lbl_StructuralMitigation", "Unknown");
        Lbl_Picker_Building.Text = await App.LableTextAsync(PageID, "Lbl_Picker_Building", "Unknown");
        Picker_Building.Title= await App.LableTextAsync(PageID, "Picker_Building", "Unknown");
        Lbl_Chk_1.Text = await App.LableTextAsync(PageID, "Lbl_Chk_1", "Unknown");
        Lbl_Chk_2.Text = await App.LableTextAsync(PageID, "Lbl_Chk_2", "Unknown");
        Lbl_Chk_3.Text = await App.LableTextAsync(PageID, "Lbl_Chk_3", "Unknown");
        Lbl_Chk_4.Text = await App.LableTextAsync(PageID, "Lbl_Chk_4", "Unknown");
        Lbl_Chk_5.Text = await App.LableTextAsync(PageID, "Lbl_Chk_5", "Unknown");
        Lbl_Chk_6.Text = await App.LableTextAsync(PageID, "Lbl_Chk_6", "Unknown");
        Entry_6Description.Placeholder = await App.LableTextAsync(PageID, "Entry_6Description", "Unknown");
        Lbl_Chk_7.Text = await App.LableTextAsync(PageID, "Lbl_Chk_7", "Unknown");
        Lbl_Chk_8.Text = await App.LableTextAsync(PageID, "Lbl_Chk_8", "Unknown");
        Btn_Cancel.Text = await App.LableTextAsync(PageID, "Btn_Cancel", "Unknown");
        Btn_Update.Text= await App.LableTextAsync(PageID, "Btn_Update", "Unknown");
      }
    }

    /// <summary>
    /// Ticking Chk_1 shows the remarks entry; unticking it also clears the entry, so Update then
    /// sends null remarks.
    /// </summary>
    private void Chk_1_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
      if (Chk_1.IsChecked)
      {
        Entry_Description.IsVisible = true;
      }
      else
      {
        Entry_Description.IsVisible = false;
        Entry_Description.Text = null;
      }
    }

    /// <summary>
    /// Chk_6 shows the repair description in the same way, and clearing it makes Update send a null
    /// repair_desc.
    /// </summary>
    private void Chk_6_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
      if (Chk_6.IsChecked)
      {
        Entry_6Description.IsVisible = true;
      }
      else
      {
        Entry_6Description.IsVisible = false;
        Entry_6Description.Text = null;
      }
    }

    /// <summary>
    /// Closes the page without saving.
    /// </summary>
    private void Btn_Cancel_Clicked(object sender, EventArgs e)
    {
      Navigation.PopAsync();
    }

    /// <summary>
    /// The '&lt;' check runs before the building check, so text containing '&lt;' is refused even
    /// when no building is chosen.
    /// </summary>
    private async void Btn_Update_Clicked(object sender, EventArgs e)
    {
      // .Contains("<") -- to avoid symbol issue
      if ((Entry_6Description.Text ?? "")
        .Contains("<")
        || (Entry_Description.Text ?? "")
        .Contains("<"))
      {
        await Application.Current.MainPage.DisplayAlert(App.AppName,
          "'<' is not allowded!", App.Btn_OK);
        Loading_activity.IsVisible = false;
        return;
      }
      Loading_activity.IsVisible = true;

      // An index of -1 means no building is selected, and there is no row to index in
      // App.ListBuilding.
      if (Picker_Building.SelectedIndex == -1)
      {
        Loading_activity.IsVisible = false;
        await DisplayAlert(App.AppName, "Please Select building First!", App.Btn_OK);
        return;
      }

      //insert data
      StructuredMitigation structuredMitigationTable = new StructuredMitigation
      {
        academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString()),
        udise_code = Preferences.Get("udise", ""),
        building_id = App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).buildings_id,
        whether_declared_unsafe = Chk_1.IsChecked ? "Y" : "No",
        declaring_unsafe_remarks = Entry_Description.Text,
        whether_resolution_sent_to_sdm = Chk_2.IsChecked ? "Y" : "No",
        whether_joint_inspection_held_for_declaring_building_unsafe = Chk_3.IsChecked ? "Y" : "No",
        whether_book_value_assessment_done = Chk_4.IsChecked ? "Y" : "No",
        whether_dismantling_orders_implemented = Chk_5.IsChecked ? "Y" : "No",
        whether_identified_for_repair = Chk_6.IsChecked ? "Y" : "No",
        repair_desc = Entry_6Description.Text,
        Whether_RVS_is_done = Chk_7.IsChecked ? "Y" : "No",
        Whether_Retrofitting_is_done = Chk_8.IsChecked ? "Y" : "No",
        Photo1 = ImportImg1,
      };

      // Each checkbox is sent as "Y" when ticked and "No" otherwise; for example, ticking only
      // Chk_3 sends "Y" for the joint inspection and "No" for the other seven. Any status other
      // than 200 hides the spinner and leaves the page open without a message.
      if (await HitService.Insertstructuredmitigation(
        new List<StructuredMitigation>
        {
          structuredMitigationTable
        })
        == 200)
      {
        Loading_activity.IsVisible = false;
        await Navigation.PopAsync();
      }
      else
      {
        Loading_activity.IsVisible = false;
        return;
      }
      Loading_activity.IsVisible = false;
    }

    private async void Picker_Building_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (Picker_Building.SelectedIndex != -1)
      {
        try
        {
          // The picker's ItemsSource is App.ListBuilding, so the same index selects the matching
          // building here.
          string BuildingID = App.ListBuilding.ElementAt(Picker_Building.SelectedIndex).buildings_id;
          List<StructuredMitigation> _structuredMitigationFilter = structuredMitigationDatabase
            .CustomStructuredMitigationList("Select * from structuredMitigation where building_id = ?",
              BuildingID).ToList();

          // Only the first saved row for the building is used. A box is ticked for the "Y" that
          // Update saves, or for "Yes".
          bool Ticked(string answer) => answer == "Y" || answer == "Yes";
          // When the building has no saved row, every control is reset so that answers from the
          // previously chosen building are not carried into the next Update.
          if (_structuredMitigationFilter.Any())
          {
            Chk_1.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_declared_unsafe);
            Chk_2.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_resolution_sent_to_sdm);
            Chk_3.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_joint_inspection_held_for_declaring_building_unsafe);
            Chk_4.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_book_value_assessment_done);
            Chk_5.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_dismantling_orders_implemented);
            Chk_6.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).whether_identified_for_repair);
            Chk_7.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).Whether_RVS_is_done);
            Chk_8.IsChecked = Ticked(_structuredMitigationFilter.ElementAt(0).Whether_Retrofitting_is_done);
            Entry_Description.Text = _structuredMitigationFilter.ElementAt(0).declaring_unsafe_remarks;
            Entry_6Description.Text = _structuredMitigationFilter.ElementAt(0).repair_desc;
            // The saved file name is shown in the label and kept in ImportImg1, so an Update
            // without a new pick sends it again.
            ImportImg1 = _structuredMitigationFilter.First().uploadfile1;
            Lbl_PDF_Uploeaded1.Text = ImportImg1;
          }
          else
          {
            Chk_1.IsChecked = false;
            Chk_2.IsChecked = false;
            Chk_3.IsChecked = false;
            Chk_4.IsChecked = false;
            Chk_5.IsChecked = false;
            Chk_6.IsChecked = false;
            Chk_7.IsChecked = false;
            Chk_8.IsChecked = false;
            Entry_Description.Text = null;
            Entry_6Description.Text = null;
            ImportImg1 = null;
            Lbl_PDF_Uploeaded1.Text = null;
          }
        }
        catch (Exception ex)
        {
          // A failed lookup is reported with its exception message, and the controls keep their
          // earlier values.
          await DisplayAlert("Exception", ex.Message, App.Btn_OK);
        }
      }
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
      // Opens the viewer with the label's file name and the text of Photo1.
      Navigation.PushAsync(new View_Image_Page(Lbl_PDF_Uploeaded1.Text, Photo1.Text));
    }

    private async void Photo1_Clicked(object sender, EventArgs e)
    {
      // If the pick returns null, the previous photo stays; a new one clears its old name.
      string[] _result = await App.UploadPhoto(Img_photo1);

      if (_result == null)
      {
        return;
      }
      // A successful pick replaces the shown saved name with an empty label.
      Lbl_PDF_Uploeaded1.Text = "";

      // The first element of the pick result becomes the value that the next Update sends.
      ImportImg1 = _result[0];
      Extension1 = _result[1];
    }
  }
}
