/*
 * Edits the remarks and PDF attachment of a single IECMaster record for the current academic year.
 * With isUpdate "Y", the constructor loads that year's local records and pre-fills the form from
 * the first one. FillLable then sets localized captions without being awaited. Btn_Upload_Clicked
 * keeps a picked PDF as base64, and Btn_Update_Clicked sends either that or the stored link to
 * HitService. Lbl_PDF_Uploeaded doubles as state: whether its text contains "http" decides both
 * Update's fallback and whether tapping opens the PDF.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;

namespace SchoolSafety
{
    public partial class IECMasterPage : ContentPage
    {
        /// <summary>
        /// Base64 of the PDF picked on this page. It is null until a pick and empty after a failed
        /// pick, and it wins over any stored link.
        /// </summary>
        string Uploaded_PDF;
        /// <summary>
        /// Only the first element is read. When isUpdate is not "Y" it stays empty, so Update sends
        /// IECId "0".
        /// </summary>
        List<IECMaster> List_MyIECMaster;

        public IECMasterPage(string isUpdate ="N")
        {
            InitializeComponent();
            IECMasterDatabase localDatabase = new IECMasterDatabase();
            List_MyIECMaster = new List<IECMaster>();
            if (isUpdate == "Y") {
                // The year comes from preference "ay", else the year of the date three months
                // back, so in February the default is the previous year.
                List_MyIECMaster = localDatabase.GetIECMaster("select * from IECMaster where academic_yr = ?", 
                                                              Preferences.Get("ay", DateTime.Now.AddMonths(-3).Year.ToString())
                                                             ).ToList();

                if (List_MyIECMaster.Any()) {

                    Entry_Remarks.Text = List_MyIECMaster.FirstOrDefault().Remarks;
                    Lbl_PDF_Uploeaded.Text = List_MyIECMaster.FirstOrDefault().UploadPDF;
                    // The label is made visible only when the stored value looks like a link.
                    if ((Lbl_PDF_Uploeaded.Text ?? "").Contains("http"))
                        Lbl_PDF_Uploeaded.IsVisible = true;
                }
            }
            FillLable();
        }

        async void FillLable()
        {
            var pageID = "IECMaster".ToLower();

            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase localDatabase = new LanguageMasterDatabase();
                await localDatabase.FillLanguageMasterAsync(pageID);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitWebservice = new HitService();
                await hitWebservice.GetLanguageMaster(pageID);
                Loading_activity.IsVisible = false;
            }

            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav");

            // Page-specific captions are replaced only when the language list has entries for this
            // page; otherwise the existing texts stay.
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {
                Lbl_Remarks.Text = await App.LableTextAsync(pageID, "Lbl_Remarks");
                Lbl_PageTitle.Text = await App.LableTextAsync(pageID, "Lbl_PageTitle");
                Btn_Cancel.Text = await App.LableTextAsync(pageID, "Btn_Cancel");
                Btn_Update.Text = await App.LableTextAsync(pageID, "Btn_Update");
                Btn_Upload.Text = await App.LableTextAsync(pageID, "Btn_Upload");
            }
        }

        async void Entry_Remarks_Unfocused(object sender, FocusEventArgs e)
        {
            // Clearing invalid remarks means Update's empty check then blocks saving.
            if (!await App.ValidateAlphaNumeric(Entry_Remarks.Text, " Remarks"))
                Entry_Remarks.Text = null;
        }

        async void Btn_Upload_Clicked(object sender, EventArgs e)
        {
            try
            {
                var PdfAttachment = await App.UploadPDF(1024);
                if (PdfAttachment != null)
                {
                    Uploaded_PDF = App.ConvertStreamToBase64(PdfAttachment);
                    // The status text replaces any stored link, so tapping no longer opens it and
                    // Update relies on Uploaded_PDF.
                    Lbl_PDF_Uploeaded.Text = "PDF Uploaded!";
                }
                else
                {
                    // After a failed pick the label no longer contains "http", so Update asks for
                    // an upload instead of reusing the old link.
                    Uploaded_PDF = "";
                    Lbl_PDF_Uploeaded.Text = "Failed to Upload PDF !";
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(ex.Message, ex.Message, "OK");
            }
        }

        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        async void Btn_Update_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Remarks.Text))
            {
                await DisplayAlert(App.AppName, "Please Enter Remarks First!", "OK");
                return;
            }

            var iECMaster = new IECMaster();
            // A stored link is reused only when nothing was picked on this page.
            if (string.IsNullOrEmpty(Uploaded_PDF) && (Lbl_PDF_Uploeaded.Text ?? "N").Contains("http"))
                iECMaster.UploadPDF = Lbl_PDF_Uploeaded.Text;
            else if (!string.IsNullOrEmpty(Uploaded_PDF))
                iECMaster.UploadPDF = Uploaded_PDF;
            else
            {
                await DisplayAlert(App.AppName, "Please Upload PDF First!", "OK");
                return;
            }

            Loading_activity.IsVisible = true;

            var unSavedIECMaster = new List<IECMaster>();
            iECMaster.Remarks = Entry_Remarks.Text;
            iECMaster.Extension = "PDF";
            if (List_MyIECMaster.Any())
                iECMaster.IECId = List_MyIECMaster.FirstOrDefault().IECId;
            else
                iECMaster.IECId = "0";

            unSavedIECMaster.Add(iECMaster);

            Loading_activity.IsVisible = true;
            // Only status 200 leaves the page, and the new NavigationPage drops the back stack.
            // Any other result just hides the spinner with no message.
            if (await HitService.InsertIECMaster(unSavedIECMaster) == 200)
                Application.Current.MainPage = new NavigationPage(new TabViewPagePage());

            Loading_activity.IsVisible = false;
        }

        async void ViewPDFLink_Tapped(object sender, EventArgs e)
        {
            // Opens the PDF only when the label holds a link, not a status message.
            if (!string.IsNullOrEmpty(Lbl_PDF_Uploeaded.Text) && Lbl_PDF_Uploeaded.Text.Contains("http"))
            {
                await App.DownloadPDF(Lbl_PDF_Uploeaded.Text, "View PDF", "A");
            }

        }
    }
}
