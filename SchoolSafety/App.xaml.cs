using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static string AppName = "School Safety";
        public static string Btn_OK = "OK";
        public static string Btn_Cancel_Text = "Cancel";
        /// <summary>
        /// Base URL of the web service, without a trailing slash; the start points it at the
        /// service.
        /// </summary>
        public static string Method_Name = "http://localhost:5080";

        public static string Latitude;
        public static string Longitude;
        public static string Accuracy;
        public static DateTime LocationWiseTime;
        public static int counting;
        public static JObject Plan_parsed = new JObject();
        // Index 0, 1 and 2 stand for the codes M, F and T.
        public static List<string> Gender_En = new List<string> { "Male", "Female", "Transgender" };
        public static List<string> Gender_Hi = new List<string> { "पुरुष", "महिला", "ट्रांसजेंडर" };
        public static List<RequiredUpdate> requiredUpdatesList = new List<RequiredUpdate>();

        public static List<LanguageMaster> ListLanguageMaster = new List<LanguageMaster>();
        public static List<AcademicYear> ListAcademicYear = new List<AcademicYear>();
        public static List<DistrictMaster> ListDistrictMasters = new List<DistrictMaster>();
        public static List<InstituteDetails> ListInstituteDetails = new List<InstituteDetails>();
        public static List<InstitutePrinciple> ListInstitutePrinciple = new List<InstitutePrinciple>();
        public static List<LoginData> ListLoginData = new List<LoginData>();
        public static List<InstitutionType> ListInstitutionType = new List<InstitutionType>();
        public static List<InstitutionFundedBy> ListInstitutionFundedBy = new List<InstitutionFundedBy>();
        public static List<Building> ListBuilding = new List<Building>();
        public static List<BuildingDescMaster> ListBuildingDescMaster = new List<BuildingDescMaster>();
        public static List<Infrastructure> ListInfrastructure = new List<Infrastructure>();
        public static List<StaffDetails> ListStaffDetails = new List<StaffDetails>();
        public static List<StudentDetails> ListStudentDetails = new List<StudentDetails>();
        public static List<Training> ListTraining = new List<Training>();
        public static List<MitigationTeam> ListMitigationTeam = new List<MitigationTeam>();
        public static List<ReliefShelters> ListReliefShelters = new List<ReliefShelters>();
        public static List<AwarenessActivityMenu> ListAwarenessActivityMenu = new List<AwarenessActivityMenu>();
        public static List<AwarenessActivities> ListAwarenessActivities = new List<AwarenessActivities>();
        public static List<MockDrill> ListMockDrill = new List<MockDrill>();
        public static List<DMCMemberDesignation> ListDMCMemberDesignation = new List<DMCMemberDesignation>();
        public static List<Disaster_Pupup> ListDisaster_Pupup = new List<Disaster_Pupup>();
        public static List<Disaster_Severity_Popup> ListDisaster_Severity_Popup = new List<Disaster_Severity_Popup>();
        public static List<FloorHazardousitemMaster> ListFloorHazardousitemMaster = new List<FloorHazardousitemMaster>();
        public static List<FloorDisasterProneareaMaster> ListFloorDisasterProneareaMaster = new List<FloorDisasterProneareaMaster>();
        public static List<SocialServices> ListSocialServices = new List<SocialServices>();

        /// <summary>
        /// A school whose login is stored starts on its tabs; everyone else starts on the
        /// officials' dashboard.
        /// </summary>
        public App()
        {
            InitializeComponent();
            ListLoginData = new LoginDataDatabase().GetLoginData("select * from LoginData").ToList();
            if (Preferences.Get("udise", "") != "" && ListLoginData.Any())
            {
                ListInstituteDetails = new InstituteDetailsDatabase().GetInstituteDetails("select * from InstituteDetails").ToList();
                ListDistrictMasters = new DistrictMasterDatabase().GetDistrictMaster("select * from DistrictMaster order by dist_name").ToList();
                MainPage = new NavigationPage(new TabViewPagePage());
            }
            else
            {
                MainPage = new NavigationPage(new DashboardPage());
            }
        }

        /// <summary>
        /// Text of one label in the language of Preferences "LanguageCode", looked up in
        /// App.ListLanguageMaster; the form id is matched trimmed and ignoring case.
        /// </summary>
        public static Task<string> LableTextAsync(string formId, string lableId, string defaultText = "Unknown")
        {
            var row = ListLanguageMaster.FirstOrDefault(x => string.Equals((x.form_id ?? "").Trim(), formId.Trim(), StringComparison.OrdinalIgnoreCase) && x.lable_id == lableId);
            if (row == null)
                return Task.FromResult(defaultText);
            return Task.FromResult(Preferences.Get("LanguageCode", "en") == "en" ? row.lable_en : row.lable_hi);
        }

        /// <summary>
        /// Stops at the first empty entry on show: shows its message, focuses it and returns false.
        /// A hidden entry cannot be typed into, so it is passed over.
        /// </summary>
        public static async Task<bool> Validate_Mandatory(List<KeyValuePair<Entry, string>> fields)
        {
            foreach (var field in fields)
            {
                if (field.Key.IsVisible && string.IsNullOrEmpty(field.Key.Text))
                {
                    await Current.MainPage.DisplayAlert(AppName, field.Value, Btn_OK);
                    field.Key.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The field validators below show their own alert naming the field when the text does not
        /// match. Empty text is left to the mandatory check, so it gives false with no alert.
        /// </summary>
        static async Task<bool> Validate(string text, string pattern, string fieldName)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            if (Regex.IsMatch(text, pattern))
                return true;
            await Current.MainPage.DisplayAlert(AppName, "Please enter valid " + fieldName, Btn_OK);
            return false;
        }

        public static Task<bool> ValidateNumaric(string text, string fieldName) => Validate(text, @"^[0-9]+$", fieldName);
        public static Task<bool> ValidateAlphaNumeric(string text, string fieldName) => Validate(text, @"^[\p{L}\p{M}\p{N}\s.,\-/()]+$", fieldName);
        public static Task<bool> ValidateName(string text, string fieldName) => Validate(text, @"^[\p{L}\p{M}\s.]+$", fieldName);
        public static Task<bool> ValidateEmail(string text, string fieldName) => Validate(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", fieldName);
        public static Task<bool> ValidatePhoneNumber(string text, string fieldName) => Validate(text, @"^[0-9]{10}$", fieldName);
        public static Task<bool> ValidatePIN(string text, string fieldName) => Validate(text, @"^[0-9]{6}$", fieldName);
        public static Task<bool> ValidateDecimal(string text, string fieldName) => Validate(text, @"^[0-9]+(\.[0-9]+)?$", fieldName);
        public static Task<bool> ValidateAddress(string text, string fieldName) => Validate(text, @"^[\p{L}\p{M}\p{N}\s.,\-/#()]+$", fieldName);

        /// <summary>
        /// At least six characters with a letter and a digit, and no blank space.
        /// </summary>
        public static async Task<bool> IsPasswordComplex(string pwd)
        {
            if (pwd.Length >= 6 && !pwd.Contains(" ") && pwd.Any(char.IsLetter) && pwd.Any(char.IsDigit))
                return true;
            await Current.MainPage.DisplayAlert(AppName, "Password must have at least 6 characters with letters and digits, and no blank space!", Btn_OK);
            return false;
        }

        /// <summary>
        /// Random salt for the login hash.
        /// </summary>
        public static string GenerateRandomSeed()
        {
            byte[] seed = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(seed);
            return BitConverter.ToString(seed).Replace("-", "");
        }

        /// <summary>
        /// Saves the PDF as SchoolSafety.pdf in the app data folder, records its path in
        /// Preferences "PDFPath" and opens it in View_PDF_Page. When it cannot be fetched the path
        /// is cleared, so the page opens the URL instead.
        /// </summary>
        public static async Task DownloadPDF(string url, string title, string status = "", string remarks = "")
        {
            string path = Path.Combine(FileSystem.AppDataDirectory, "SchoolSafety.pdf");
            try
            {
                using (var client = new HttpClient())
                    File.WriteAllBytes(path, await client.GetByteArrayAsync(url));
                Preferences.Set("PDFPath", path);
            }
            catch (Exception)
            {
                Preferences.Set("PDFPath", "");
            }
            await Current.MainPage.Navigation.PushAsync(new View_PDF_Page(url, title, status, remarks));
        }

        /// <summary>
        /// Lets the user pick a photo and shows it in target. Gives the photo as Base64 and its
        /// extension, or null when nothing was picked.
        /// </summary>
        public static async Task<string[]> UploadPhoto(Image target)
        {
            var photo = await MediaPicker.PickPhotoAsync();
            if (photo == null)
                return null;
            target.Source = ImageSource.FromFile(photo.FullPath);
            return new[] { ConvertStreamToBase64(await photo.OpenReadAsync()), Path.GetExtension(photo.FullPath).TrimStart('.') };
        }

        /// <summary>
        /// Lets the user pick a PDF of at most maxSizeKb; null when nothing was picked or it is too
        /// large.
        /// </summary>
        public static async Task<Stream> UploadPDF(int maxSizeKb)
        {
            var file = await FilePicker.PickAsync();
            if (file == null)
                return null;
            var stream = new MemoryStream();
            using (var picked = await file.OpenReadAsync())
                await picked.CopyToAsync(stream);
            if (stream.Length > maxSizeKb * 1024L)
            {
                await Current.MainPage.DisplayAlert(AppName, "PDF size should be less than " + maxSizeKb / 1024 + " MB!", Btn_OK);
                return null;
            }
            stream.Position = 0;
            return stream;
        }

        public static string ConvertStreamToBase64(Stream s)
        {
            using (var memory = new MemoryStream())
            {
                s.CopyTo(memory);
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        /// <summary>
        /// Checks the app version and the masters to refresh with the web service.
        /// </summary>
        public static async void update()
        {
            await HitService.GetApplicationRelatedDetails();
        }
    }
}
