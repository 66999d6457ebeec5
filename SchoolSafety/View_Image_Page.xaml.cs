/*
 * Shows a web view of the given URL under a caption and fills the page's labels in the current
 * language. On submit, it sends the plan's approval codes and then goes back to the tab page. The
 * constructor starts filling the labels but does not wait for them.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_Image_Page : ContentPage
    {
        string _URL = "";
        public View_Image_Page(string URL_,string TitleLable)
        {
            InitializeComponent();
            _URL = URL_;
            Lbl_PageTitile.Text = TitleLable;
            custom_webbrowser.Source = _URL;
            FillLable();
            

        }
        private async void FillLable()
        {
            string pageID = "view_pdf";

            // If language entries are already loaded, they are filled from the local database.
            // Otherwise they are fetched from the service, with the spinner shown meanwhile.
            if (App.ListLanguageMaster.Any() == true)
            {
                var languageMasterDatabase = new LanguageMasterDatabase();
                await languageMasterDatabase.FillLanguageMasterAsync(pageID);
            }

            else
            {
                Loading_activity.IsVisible = true;

                var LM = new HitService();
                await LM.GetLanguageMaster(pageID);

                Loading_activity.IsVisible = false;
            }
            Lbl_PleaseWait.Text = await App.LableTextAsync("common", "Lbl_PleaseWait", "Unknown");
            Lbl_app_nav.Text = await App.LableTextAsync("common", "Lbl_app_nav", "Unknown");

            // The submit button keeps its XAML text unless an entry's trimmed, lowercased form_id
            // matches "view_pdf".
            if (App.ListLanguageMaster.FindIndex(x => x.form_id.Trim().ToLower() == pageID) != -1)
            {

                Btn_Submit.Text = await App.LableTextAsync(pageID, "Btn_Submit", "Unknown");

            }

        }
        private async void Btn_Submit_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            if(App.Plan_parsed.HasValues)
            {
                // The state, district and block codes come from the first "wheathertoApprove"
                // element.
                await HitService.insertDMplanStatus(App.Plan_parsed["wheathertoApprove"][0]["state_cd"].ToString(), App.Plan_parsed["wheathertoApprove"][0]["distt_cd"].ToString(), App.Plan_parsed["wheathertoApprove"][0]["blk_cd"].ToString());
            }
            // Setting a new root page drops this page from the navigation stack.
            Application.Current.MainPage = new NavigationPage(new TabViewPagePage());
            Loading_activity.IsVisible = false;
        }
    }
}
