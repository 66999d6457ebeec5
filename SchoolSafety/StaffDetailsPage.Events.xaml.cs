/*
 * Handles the staff details form. When the user leaves a count field, an empty value becomes "0",
 * the text is checked with the App validators, and the teaching and non-teaching totals are
 * rebuilt from their male, female and third gender counts. The specially abled and medication
 * counts show or hide their details controls depending on whether the count reads "0". Picked PDFs
 * are kept as Base64 in TS_PDF and NS_PDF, and the two status labels may also hold an existing
 * "http" link. On update, the form is copied into one StaffDetails record, stored locally with
 * IsSync "N" and posted through HitService; a 200 reply marks it synced and moves to the tab page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SchoolSafety
{
    public partial class StaffDetailsPage : ContentPage
    {
        #region Events

        /// <summary>
        /// Setting an empty count to "0" recomputes the total with SumAllTeaching and returns
        /// before validation.
        /// </summary>
        private async void Entry_Female_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Female_Teachers.Text))
            {
                Entry_Female_Teachers.Text = "0";
                SumAllTeaching();
                return;
            }
            // The validator's true or false result decides whether the total is rebuilt. When it
            // returns false, the old total stays, although the field keeps the text that was
            // rejected.
            var result = await App.ValidateNumaric(Entry_Female_Teachers.Text, "Female teachers count");
            if (result)
                SumAllTeaching();
        }
        /// <summary>
        /// Follows the female handler. A blank becomes "0" and the teaching total is rebuilt at
        /// once; otherwise the total is rebuilt only after the validator accepts the text.
        /// </summary>
        private async void Entry_ThirdGender_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_ThirdGender_Teachers.Text))
            {
                Entry_ThirdGender_Teachers.Text = "0";
                SumAllTeaching();
                return;
            }
            var result = await App.ValidateNumaric(Entry_ThirdGender_Teachers.Text, "Third Gender teachers count");
            if (result)
                SumAllTeaching();
        }

        /// <summary>
        /// This count is not part of the teaching total. Instead it shows or hides three controls
        /// together: the details label, the details entry and Btn_UploadFile.
        /// </summary>
        private async void Entry_SpeciallAbled_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_SpeciallAbled_Teachers.Text))
            {
                Entry_SpeciallAbled_Teachers.Text = "0";
#pragma warning disable CS0618 // Type or member is obsolete
                // A blank count behaves like zero, so the details controls are hidden before the
                // early return.
                Lbl_SpeciallyAbledTeachersDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Entry_SpeciallyAbledTeachersDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Btn_UploadFile.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                return;
            }
            var result = await App.ValidateNumaric(Entry_SpeciallAbled_Teachers.Text, "Specially Abled teachers count");
            if (result)
            {
                // The comparison is on the raw text. "0" hides the details controls, but text such
                // as "00" that passes validation still counts as nonzero and shows them.
                if (Entry_SpeciallAbled_Teachers.Text != "0")
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_SpeciallyAbledTeachersDetails_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_SpeciallyAbledTeachersDetails_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFile.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_SpeciallyAbledTeachersDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_SpeciallyAbledTeachersDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFile.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }
        /// <summary>
        /// The awaited validation result is discarded, so this handler changes nothing else on the
        /// form.
        /// </summary>
        private async void Entry_SpeciallyAbledTeachersDetails_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            await App.ValidateAlphaNumeric(Entry_SpeciallyAbledTeachersDetails_Teachers.Text, "Specially Abled teachers Details");
        }

        /// <summary>
        /// Follows the specially abled handler for the medication count. It toggles the medication
        /// details label and entry together with Btn_UploadFileNT.
        /// </summary>
        private async void Entry_MedicationRequired_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_MedicationRequired_Teachers.Text))
            {
                Entry_MedicationRequired_Teachers.Text = "0";
#pragma warning disable CS0618 // Type or member is obsolete
                Lbl_MedicationRequiredDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Entry_MedicationRequiredDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Btn_UploadFileNT.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                return;
            }
            var result = await App.ValidateNumaric(Entry_MedicationRequired_Teachers.Text, "Medication required teachers count");
            if (result)
            {
                if (Entry_MedicationRequired_Teachers.Text != "0")
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_MedicationRequiredDetails_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_MedicationRequiredDetails_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFileNT.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_MedicationRequiredDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_MedicationRequiredDetails_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFileNT.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }
        private async void Entry_MedicationRequiredDetails_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            await App.ValidateAlphaNumeric(Entry_MedicationRequiredDetails_Teachers.Text, "Medication required teachers Details");
        }

        /// <summary>
        /// These are the non-teaching versions of the teaching count handlers. A blank becomes "0",
        /// and Entry_Total_NT_Teachers is rebuilt through SumAllNonTeaching when the text is blank
        /// or accepted.
        /// </summary>
        private async void Entry_Male_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Male_NT_Teachers.Text))
            {
                Entry_Male_NT_Teachers.Text = "0";
                SumAllNonTeaching();
                return;
            }
            var result = await App.ValidateNumaric(Entry_Male_NT_Teachers.Text, "Male Non-Teaching teachers count");
            if (result)
                SumAllNonTeaching();
        }
        private async void Entry_Female_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Female_NT_Teachers.Text))
            {
                Entry_Female_NT_Teachers.Text = "0";
                SumAllNonTeaching();
                return;
            }
            var result = await App.ValidateNumaric(Entry_Female_NT_Teachers.Text, "Female Non-Teaching teachers count");
            if (result)
                SumAllNonTeaching();
        }
        private async void Entry_ThirdGender_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_ThirdGender_NT_Teachers.Text))
            {
                Entry_ThirdGender_NT_Teachers.Text = "0";
                SumAllNonTeaching();
                return;
            }
            var result = await App.ValidateNumaric(Entry_ThirdGender_NT_Teachers.Text, "Third Gender Non-Teaching teachers count");
            if (result)
                SumAllNonTeaching();
        }
        /// <summary>
        /// In the empty case the controls are hidden before the text is set to "0". The result is
        /// the same as in the teaching handler, because nothing in between reads the text.
        /// </summary>
        private async void Entry_SpeciallAbled_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_SpeciallAbled_NT_Teachers.Text))
            {
#pragma warning disable CS0618 // Type or member is obsolete
                Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Entry_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                Btn_UploadFileNT.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                Entry_SpeciallAbled_NT_Teachers.Text = "0";
                return;
            }
            var result = await App.ValidateNumaric(Entry_SpeciallAbled_NT_Teachers.Text, "Specially Abled Non-Teaching teachers count");
            if (result)
            {
                // The controls are shown for any accepted text other than exactly "0", and hidden
                // for "0".
                if (Entry_SpeciallAbled_NT_Teachers.Text != "0")
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFileNT.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_SpeciallyAbledTeachersDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Btn_UploadFileNT.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }
        private async void Entry_SpeciallyAbledTeachersDetails_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            await App.ValidateAlphaNumeric(Entry_SpeciallyAbledTeachersDetails_NT_Teachers.Text, "Specially Abled Non-Teaching teachers Details");
        }

        private async void Entry_MedicationRequired_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            // A blank entry is set to "0" and the handler returns without changing the details
            // controls. They keep whatever visibility the previous value left them with.
            if (string.IsNullOrEmpty(Entry_MedicationRequired_NT_Teachers.Text))
            {
                Entry_MedicationRequired_NT_Teachers.Text = "0";
                return;
            }
            var result = await App.ValidateNumaric(Entry_MedicationRequired_NT_Teachers.Text, "Medication required Non-Teaching teachers count");
            if (result)
            {
                // Unlike the other detail toggles, this one switches only a label and an entry,
                // with no upload button.
                if (Entry_MedicationRequired_NT_Teachers.Text != "0")
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_MedicationRequiredDetails_NT_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_MedicationRequiredDetails_NT_Teachers.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    Lbl_MedicationRequiredDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete
                    Entry_MedicationRequiredDetails_NT_Teachers.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }
        /// <summary>
        /// The details text is checked, and the result is not used.
        /// </summary>
        private async void Entry_MedicationRequiredDetails_NT_Teachers_Unfocused(object sender, FocusEventArgs e)
        {
            await App.ValidateAlphaNumeric(Entry_MedicationRequiredDetails_NT_Teachers.Text, "Medication required Non-Teaching teachers Details");
        }

        /// <summary>
        /// Pops this page off the navigation stack. Nothing entered on the form is stored or sent.
        /// </summary>
        private async void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }
        private async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            // MandatoryFields goes to App.Validate_Mandatory. On a false result, the spinner is
            // kept hidden and nothing is stored or posted.
            var IsValidated = await App.Validate_Mandatory(MandatoryFields);
            if (!IsValidated)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                Loading_activity.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // The spinner stays visible while the record is stored locally and posted to the
                // service.
                Loading_activity.IsVisible = true;
#pragma warning restore CS0618 // Type or member is obsolete
                var data = new StaffDetails();
                // Falls back to an empty string when no "udise" preference has been saved.
                data.udise_code = Preferences.Get("udise", "");
                // The fallback year is the calendar year of the date three months back. A run in
                // January, February or March therefore yields the previous year's number, and
                // April onward yields the current year.
                data.academic_yr = Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString());

                data.total_teaching_staff_no = Entry_Total_Teachers.Text;
                data.male_teaching_st_no = Entry_Male_Teachers.Text;
                data.female_teaching_st_no = Entry_Female_Teachers.Text;
                data.third_gender_teaching_st_no = Entry_ThirdGender_Teachers.Text;
                data.specially_abled_teaching_st_no = Entry_SpeciallAbled_Teachers.Text;
                data.specially_abled_teaching_st_details = Entry_SpeciallyAbledTeachersDetails_Teachers.Text;
                data.medication_required_teaching_st_no = Entry_MedicationRequired_Teachers.Text;
                data.medication_required_teaching_st_details = Entry_MedicationRequiredDetails_Teachers.Text;
                // A freshly picked file wins: TS_PDF is used when it is non-empty. Otherwise, if
                // the status label text contains "http", that link is sent so an earlier upload is
                // kept. After a failed pick, TS_PDF is "" and the label has no "http", so an empty
                // value is sent.
                data.TS_Upload_PDF = TS_PDF;
                if (string.IsNullOrEmpty(TS_PDF) & !string.IsNullOrEmpty(Lbl_PDF_Uploeaded.Text) && Lbl_PDF_Uploeaded.Text.Contains("http"))
                {
                    data.TS_Upload_PDF = Lbl_PDF_Uploeaded.Text;
                }
                // Same choice for the non-teaching file: NS_PDF first, then an "http" link held in
                // Lbl_PDF_NT_Uploeaded.
                data.NS_Upload_PDF = NS_PDF;
                if (string.IsNullOrEmpty(NS_PDF) & !string.IsNullOrEmpty(Lbl_PDF_NT_Uploeaded.Text) && Lbl_PDF_NT_Uploeaded.Text.Contains("http"))
                {
                    data.NS_Upload_PDF = Lbl_PDF_NT_Uploeaded.Text;
                }


                // Totals are read from the entries as shown, so they carry whatever
                // SumAllNonTeaching and SumAllTeaching last wrote.
                data.total_non_teaching_staff_no = Entry_Total_NT_Teachers.Text;
                data.male_non_teaching_st_no = Entry_Male_NT_Teachers.Text;
                data.female_non_teaching_st_no = Entry_Female_NT_Teachers.Text;
                data.third_gender_non_teaching_st_no = Entry_ThirdGender_NT_Teachers.Text;
                data.specially_abled_non_teaching_st_no = Entry_SpeciallAbled_NT_Teachers.Text;
                data.specially_abled_non_teaching_st_details = Entry_SpeciallyAbledTeachersDetails_NT_Teachers.Text;
                data.medication_required_non_teaching_st_no = Entry_MedicationRequired_NT_Teachers.Text;
                data.medication_required_non_teaching_st_details = Entry_MedicationRequiredDetails_NT_Teachers.Text;
                // "N" marks the stored record as not yet accepted by the server. The SQL update
                // below switches it to "Y" after a 200 reply.
                data.IsSync = "N";
                data.mac_address = null;
                // HitService.InsertInstStaff takes a list, so the single record is wrapped in one.
                var dataL = new List<StaffDetails>();
                dataL.Add(data);
                // The local record is replaced before the network call. The entered values are
                // therefore stored even when the post does not return 200.
                staffDetailsDatabase.DeleteStaffDetails();
                staffDetailsDatabase.AddStaffDetails(data);
                // The service reports a status code, and the handler treats 200 as success.
                var res = await HitService.InsertInstStaff(dataL);
                if (res == 200)
                {
                    staffDetailsDatabase.CustomStaffDetails(@"Update staffDetails set IsSync = 'Y'");
                    // Replaces the main page with a new navigation root, so the back button cannot
                    // return to this form.
                    Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
                }
#pragma warning disable CS0618 // Type or member is obsolete
                Loading_activity.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
            }
#pragma warning disable CS0618 // Type or member is obsolete
            // Both branches end here, so the spinner is hidden however the handler finishes,
            // including after a non-200 reply.
            Loading_activity.IsVisible = false;
#pragma warning restore CS0618 // Type or member is obsolete
        }
        #endregion


        #region Functions

        /// <summary>
        /// Text that is not a plain integer counts as 0, so it does not throw. Empty fields count
        /// as 0. For example, 4 male, 6 female and
        /// 1 third gender give a total of 11.
        /// </summary>
        void SumAllTeaching()
        {
            int male = int.TryParse(Entry_Male_Teachers.Text, out var maleValue) ? maleValue : 0;
            int female = int.TryParse(Entry_Female_Teachers.Text, out var femaleValue) ? femaleValue : 0;
            int third = int.TryParse(Entry_ThirdGender_Teachers.Text, out var thirdValue) ? thirdValue : 0;

            Entry_Total_Teachers.Text = (male + female + third).ToString();
        }
        /// <summary>
        /// Uses the same arithmetic as SumAllTeaching over the non-teaching entries. For example,
        /// "3", "" and "x" give 3 + 0 + 0 = 3.
        /// </summary>
        void SumAllNonTeaching()
        {
            int male = int.TryParse(Entry_Male_NT_Teachers.Text, out var maleValue) ? maleValue : 0;
            int female = int.TryParse(Entry_Female_NT_Teachers.Text, out var femaleValue) ? femaleValue : 0;
            int third = int.TryParse(Entry_ThirdGender_NT_Teachers.Text, out var thirdValue) ? thirdValue : 0;

            Entry_Total_NT_Teachers.Text = (male + female + third).ToString();
        }

        #endregion

        /// <summary>
        /// App.UploadPDF is called with 1024 and returns a stream or null. A stream is turned into
        /// Base64 in TS_PDF for the next update; null clears TS_PDF.
        /// </summary>
        private async void Btn_UploadFile_Clicked(object sender, EventArgs e)
        {
            var res = await App.UploadPDF(1024);
            if(res != null)
            {
                TS_PDF = App.ConvertStreamToBase64(res);
                // Overwriting the label drops any "http" link it held. From then on, the update
                // and the view link depend on TS_PDF alone.
                Lbl_PDF_Uploeaded.Text = "PDF Uploaded!";
            }
            else
            {
                // With TS_PDF empty and the label lacking "http", the next update sends an empty
                // teaching staff PDF value.
                TS_PDF = "";
                Lbl_PDF_Uploeaded.Text = "Failed to Upload PDF !";
            }
        }

        /// <summary>
        /// Non-teaching version of the upload handler. It fills NS_PDF and Lbl_PDF_NT_Uploeaded in
        /// the same way.
        /// </summary>
        private async void Btn_UploadFileNT_Clicked(object sender, EventArgs e)
        {
            var res = await App.UploadPDF(1024);
            if (res != null)
            {
                NS_PDF = App.ConvertStreamToBase64(res);
                Lbl_PDF_NT_Uploeaded.Text = "PDF Uploaded!";
            }
            else
            {
                NS_PDF = "";
                Lbl_PDF_NT_Uploeaded.Text = "Failed to Upload PDF !";
            }
        }

        /// <summary>
        /// Opens the label's link through App.DownloadPDF only when the label holds an "http"
        /// address. After a new pick, the label reads "PDF Uploaded!" and a tap does nothing.
        /// </summary>
        private async void ViewPDFLinkTS_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Lbl_PDF_Uploeaded.Text) && Lbl_PDF_Uploeaded.Text.Contains("http"))
            {
                await App.DownloadPDF(Lbl_PDF_Uploeaded.Text, "View PDF", "A", "");
            }
        }

        /// <summary>
        /// Does the same for the non-teaching link held in Lbl_PDF_NT_Uploeaded, using the same
        /// arguments to App.DownloadPDF.
        /// </summary>
        private async void ViewPDFLinkNS_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Lbl_PDF_NT_Uploeaded.Text) && Lbl_PDF_NT_Uploeaded.Text.Contains("http"))
            {
                await App.DownloadPDF(Lbl_PDF_NT_Uploeaded.Text, "View PDF", "A", "");
            }
        }
    }
}
