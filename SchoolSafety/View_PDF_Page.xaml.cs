/*
 * Displays a PDF in a web view, using the plan status and remarks to decide whether the submit
 * button and remarks frame appear, and loads localized label text. The PDF location comes from the
 * "PDFPath" preference, while the URL argument is used only by the download button when that
 * preference is empty. Submitting sends codes from the first "wheathertoApprove" entry of
 * App.Plan_parsed, then replaces the main page with a new navigation root.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;


namespace SchoolSafety
{
    public partial class View_PDF_Page : ContentPage
	{
        string _URL = "";
        public View_PDF_Page(string URL_, string TitleLable, string _status_Plan = "", string _remarks="")
        {
            InitializeComponent ();
            _URL = URL_;
            Lbl_PageTitile.Text = TitleLable;

            // Status "S" or "A" hides submit; any other value, including the empty default, shows
            // it.
            if (_status_Plan=="S" || _status_Plan == "A")
            {
                Btn_Submit.IsVisible = false;
            }
            else
            {
                Btn_Submit.IsVisible = true;
            }

            if(_remarks== "")
            {
                Frame_Remakrs.IsVisible = false;
            }
            else
            {
                Frame_Remakrs.IsVisible = true;
                Lbl_Remakrs.Text = _remarks;
            }

            // The loading indicator is cleared right after Source is assigned, not when the PDF
            // finishes rendering.
            Device.BeginInvokeOnMainThread(() =>
            {
                Loading_activity.IsVisible = true;
                // On Android the path is passed as the file parameter to the bundled pdf.js
                // viewer; other platforms load the path directly.
                if (Device.RuntimePlatform == "Android")
                {
                    custom_webbrowser.Source = "file:///android_asset/pdfjs/web/viewer.html?file=" + Preferences.Get("PDFPath", "");
                }
                else
                {
                    custom_webbrowser.Source = Preferences.Get("PDFPath", "");
                }
                Loading_activity.IsVisible = false;

            });


            // FillLable is async void, so the constructor returns before the labels are filled.
            FillLable();
        }

        private async void FillLable()
        {
            string _page_id = "view_pdf";

            // A non-empty language list means the labels come from the local database; otherwise
            // they are fetched from the service.
            if (App.ListLanguageMaster.Any())
            {
                LanguageMasterDatabase Db = new LanguageMasterDatabase();
                await Db.FillLanguageMasterAsync(_page_id);
            }
            else
            {
                Loading_activity.IsVisible = true;
                HitService hitService = new HitService();
                await hitService.GetLanguageMaster(_page_id);
                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");


            // Submit text is localized only when some entry's trimmed, lowercased form_id equals
            // "view_pdf".
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == _page_id) != -1)
            {
                Btn_Submit.Text = await App.LableTextAsync(_page_id, "Btn_Submit", "Unknown");
            }

        }


        private async void Btn_Dwnld_Clicked(object sender, EventArgs e)
        {
            // A stored path shares the local file; without one, the URL opens externally.
            if (Preferences.Get("PDFPath", "") != "")
            {
                var request = new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(Preferences.Get("PDFPath", ""))
                };
                 await Share.RequestAsync(request);
            }
            else
            {
                 await Launcher.OpenAsync(_URL);

            }


        }

        private async void Btn_Submit_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // The guard covers only the status call, so navigation happens even when the plan has
            // no values.
            if(App.Plan_parsed.HasValues==true)
            await HitService.insertDMplanStatus(App.Plan_parsed["wheathertoApprove"][0]["state_cd"].ToString(), App.Plan_parsed["wheathertoApprove"][0]["distt_cd"].ToString(), App.Plan_parsed["wheathertoApprove"][0]["blk_cd"].ToString());
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
            Loading_activity.IsVisible = false;
        }
    }



}
