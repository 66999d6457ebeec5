/*
 * Builds a registration form for a new institution in code, fills its District and Academic Year
 * pickers from lists held on App, and reloads the Block picker from the server whenever the
 * district changes. Unfocused handlers check single fields as the user leaves them and clear a
 * field that fails. The Register button runs a chain of checks, then posts the form as JSON and
 * parses the reply into Institute_Details_V and User_Login_V before leaving the page. The isvalid_
 * flags are shared between the field handlers and the validator methods. The Loading_activity
 * overlay and Btn_Next's enabled state are switched on and off around the network call.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;
using System.Net;
using System.Net.Http;


namespace SchoolSafety
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewInstititePage : ContentPage
    {

        /// <summary>
        /// Replaced with a new source each time Register passes validation, and cancelled when
        /// validation fails or the server answers with a non-success status.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Validation results shared by the Unfocused handlers and the validator methods. Each
        /// starts false and is set by the matching validator or handler, so its value reflects the
        /// most recent check of that field.
        /// </summary>
        bool isvalid_data = false;
        bool isvalid_email = false;
        bool isvalid_confirm_Pass = false;
        bool isvalid_phone_no = false;
        bool isvalid_std_code = false;
        bool isvalid_telephone_no = false;
        bool isvalid_pincode = false;

        /// <summary>
        /// Controls built by InitializeComponent in code rather than from XAML. They stay null
        /// until it runs, so every method below needs the constructor to have called it first.
        /// </summary>
        StackLayout Custom_Navigation;
        Label Lbl_app_nav;
        Label Lbl_OnlineInstitutionRegistrationFormTitle;
        Label Lbl_Entry_Udise;
        Entry Entry_Udise;
        Label Lbl_Picker_District;
        Picker Picker_District;
        Label Lbl_Picker_Block;
        Picker Picker_Block;
        Label Lbl_Entry_officeid_genpmis;
        Entry Entry_officeid_genpmis;
        Label Lbl_Entry_institution_name;
        Entry Entry_institution_name;
        Label Lbl_Entry_institution_address;
        Entry Entry_institution_address;
        Label Lbl_Entry_institution_pin_code;
        Entry Entry_institution_pin_code;
        Label Lbl_Picker_institution_type;
        Picker Picker_institution_type;
        Label Lbl_Picker_institution_funded_by;
        Picker Picker_institution_funded_by;
        Label Lbl_Entry_email_id;
        Entry Entry_email_id;
        Label Lbl_Entry_password;
        Entry Entry_password;
        Label Lbl_Entry_Confrm_password;
        Entry Entry_Confrm_password;
        Label Lbl_PrincipalDetails;
        Label Lbl_Picker_academic_year;
        Picker Picker_academic_year;
        Label Lbl_Entry_principal_name;
        Entry Entry_principal_name;
        Label Lbl_Picker_sex;
        Picker Picker_sex;
        Label Lbl_Entry_principal_email;
        Entry Entry_principal_email;
        Label Lbl_Entry_mobile_no;
        Entry Entry_mobile_no;
        Label Lbl_Landline;
        Entry Entry_std_code;
        Entry Entry_telephone_no;
        Button Btn_Cancel;
        Button Btn_Next;
        ContentView Loading_activity;
        Label Lbl_PleaseWait;

        /// <summary>
        /// Builds the controls first, then fills the UDISE entry and the two pickers that come from
        /// App data. The three fill methods touch controls that only exist after
        /// InitializeComponent, so their order after it matters.
        /// </summary>
        public AddNewInstititePage()
        {
            InitializeComponent();

            NavigationPage.SetTitleView(this, Custom_Navigation);

            update_uidse();
            get_populate_District();
            populate_academic_year();

        }

        //==================Builds the registration form layout
        void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            Style labelStyle = (Style)Application.Current.Resources["LabelStyle"];
            Style frameStyle = (Style)Application.Current.Resources["FrameStyle"];

            //==================Navigation bar title view
            Lbl_app_nav = new Label
            {
                Text = "Schools Safety MIS",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            Custom_Navigation = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Children =
                {
                    new Image
                    {
                        Source = "Cyveza_ico.png",
                        HeightRequest = 40,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    },
                    Lbl_app_nav
                }
            };

            NavigationPage.SetTitleView(this, Custom_Navigation);

            //==================Form title
            Lbl_OnlineInstitutionRegistrationFormTitle = new Label
            {
                Text = "Online Institution Registration Form",
                Style = labelStyle,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.AliceBlue,
                TextColor = Color.Black,
                Padding = new Thickness(10),
                HorizontalTextAlignment = TextAlignment.Center
            };

            //==================Institution details
            Lbl_Entry_Udise = new Label { Text = "U-Dise Code *", Style = labelStyle };
            Entry_Udise = new Entry { Placeholder = "U-Dise Code" };

            Lbl_Picker_District = new Label { Text = "Select District *", Style = labelStyle };
            Picker_District = new Picker { Title = "Choose District" };
            Picker_District.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            Picker_District.SelectedIndexChanged += Picker_District_SelectedIndexChanged;

            Lbl_Picker_Block = new Label { Text = "Select Block *", Style = labelStyle };
            Picker_Block = new Picker { Title = "Choose Block" };

            Lbl_Entry_officeid_genpmis = new Label { Text = "Institution Office ID (Gen PMIS)", Style = labelStyle };
            Entry_officeid_genpmis = new Entry { IsPassword = true, MaxLength = 18, Placeholder = "GEN PMIS ID" };

            Lbl_Entry_institution_name = new Label { Text = "Institution Name *", Style = labelStyle };
            Entry_institution_name = new Entry { IsTextPredictionEnabled = false, Placeholder = "e.g. Govt high school" };
            Entry_institution_name.TextChanged += Entry_institution_name_TextChanged;

            Lbl_Entry_institution_address = new Label { Text = "Institution Address *", Style = labelStyle };
            Entry_institution_address = new Entry { IsTextPredictionEnabled = false, Placeholder = "e.g. A123, xyz" };
            Entry_institution_address.TextChanged += Entry_institution_address_TextChanged;

            Lbl_Entry_institution_pin_code = new Label { Text = "Institution PIN Code *", Style = labelStyle };
            Entry_institution_pin_code = new Entry { Keyboard = Keyboard.Numeric, MaxLength = 6, Placeholder = "e.g. 111111" };
            Entry_institution_pin_code.Unfocused += Entry_institution_pin_code_Unfocused;

            Lbl_Picker_institution_type = new Label { Text = "Institution Type *", Style = labelStyle };
            Picker_institution_type = new Picker { Title = "Institution Type" };

            Lbl_Picker_institution_funded_by = new Label { Text = "Institution Funded By *", Style = labelStyle };
            Picker_institution_funded_by = new Picker { Title = "Funded By" };

            Lbl_Entry_email_id = new Label { Text = "Institution Email *", Style = labelStyle };
            Entry_email_id = new Entry { Keyboard = Keyboard.Email, Placeholder = "e.g. abc@domain.xxx" };
            Entry_email_id.Unfocused += Entry_email_id_Unfocused;

            Lbl_Entry_password = new Label { Text = "Set Password *", Style = labelStyle };
            Entry_password = new Entry { IsPassword = true, MaxLength = 18, Placeholder = "Set New Password" };

            Lbl_Entry_Confrm_password = new Label { Text = "Confirm Password *", Style = labelStyle };
            Entry_Confrm_password = new Entry { IsPassword = true, MaxLength = 18, Placeholder = "Retype your Password" };
            Entry_Confrm_password.Unfocused += Entry_Confrm_password_Unfocused;

            //==================Principal details
            Lbl_PrincipalDetails = new Label
            {
                Text = "Principal Details",
                Style = labelStyle,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.AliceBlue,
                TextColor = Color.Black,
                Padding = new Thickness(10),
                HorizontalTextAlignment = TextAlignment.Center
            };

            Lbl_Picker_academic_year = new Label { Text = "Select Academic Year *", Style = labelStyle };
            Picker_academic_year = new Picker { Title = "Academic Year" };

            Lbl_Entry_principal_name = new Label { Text = "Name *", Style = labelStyle };
            Entry_principal_name = new Entry { Placeholder = "Name here" };
            Entry_principal_name.TextChanged += Entry_principal_name_TextChanged;

            Lbl_Picker_sex = new Label { Text = "Gender *", Style = labelStyle };
            Picker_sex = new Picker { Title = "Sex" };

            Lbl_Entry_principal_email = new Label { Text = "E-mail *", Style = labelStyle };
            Entry_principal_email = new Entry { Keyboard = Keyboard.Email, Placeholder = "E-Mail here" };
            Entry_principal_email.Unfocused += Entry_principal_email_Unfocused;

            Lbl_Entry_mobile_no = new Label { Text = "Mobile No *", Style = labelStyle };
            Entry_mobile_no = new Entry { MaxLength = 10, Keyboard = Keyboard.Telephone, Placeholder = "10 digit Number" };
            Entry_mobile_no.Unfocused += Entry_mobile_no_Unfocused;

            Lbl_Landline = new Label { Text = "Landline", Style = labelStyle };

            Entry_std_code = new Entry { Keyboard = Keyboard.Telephone, MaxLength = 4, Placeholder = "STD Code" };
            Entry_std_code.Unfocused += Entry_std_code_Unfocused;

            Entry_telephone_no = new Entry { Keyboard = Keyboard.Telephone, MaxLength = 10, Placeholder = "Telephone No" };
            Entry_telephone_no.Unfocused += Entry_telephone_no_Unfocused;

            StackLayout form_fields = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(5),
                Children =
                {
                    Lbl_Entry_Udise,
                    Entry_Udise,
                    Lbl_Picker_District,
                    Picker_District,
                    Lbl_Picker_Block,
                    Picker_Block,
                    Lbl_Entry_officeid_genpmis,
                    Entry_officeid_genpmis,
                    Lbl_Entry_institution_name,
                    Entry_institution_name,
                    Lbl_Entry_institution_address,
                    Entry_institution_address,
                    Lbl_Entry_institution_pin_code,
                    Entry_institution_pin_code,
                    Lbl_Picker_institution_type,
                    Picker_institution_type,
                    Lbl_Picker_institution_funded_by,
                    Picker_institution_funded_by,
                    Lbl_Entry_email_id,
                    Entry_email_id,
                    Lbl_Entry_password,
                    Entry_password,
                    Lbl_Entry_Confrm_password,
                    Entry_Confrm_password,
                    Lbl_PrincipalDetails,
                    Lbl_Picker_academic_year,
                    Picker_academic_year,
                    Lbl_Entry_principal_name,
                    Entry_principal_name,
                    Lbl_Picker_sex,
                    Picker_sex,
                    Lbl_Entry_principal_email,
                    Entry_principal_email,
                    Lbl_Entry_mobile_no,
                    Entry_mobile_no,
                    Lbl_Landline,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            Entry_std_code,
                            Entry_telephone_no
                        }
                    }
                }
            };

            //==================Buttons
            Btn_Cancel = new Button
            {
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Red,
                BackgroundColor = Color.Silver
            };
            Btn_Cancel.Clicked += Btn_Cancel_Clicked;

            Btn_Next = new Button
            {
                Text = "Register",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                BackgroundColor = Color.Green
            };
            Btn_Next.Clicked += Btn_Next_Clicked;

            //==================Loading overlay
            Lbl_PleaseWait = new Label
            {
                Text = "Please Wait ...",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 600,
                VerticalTextAlignment = TextAlignment.Center
            };

            Loading_activity = new ContentView
            {
                BackgroundColor = Color.FromRgba(128, 128, 128, 192),
                Padding = new Thickness(20, 20),
                IsVisible = false,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Frame
                        {
                            Style = frameStyle,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Content = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Margin = new Thickness(6),
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new ActivityIndicator
                                    {
                                        IsVisible = true,
                                        IsRunning = true,
                                        Margin = new Thickness(5)
                                    },
                                    Lbl_PleaseWait
                                }
                            }
                        }
                    }
                }
            };
            AbsoluteLayout.SetLayoutBounds(Loading_activity, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Loading_activity, AbsoluteLayoutFlags.All);

            Content = new Grid
            {
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            Lbl_OnlineInstitutionRegistrationFormTitle,
                            new ScrollView
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = form_fields
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    Btn_Cancel,
                                    Btn_Next
                                }
                            }
                        }
                    },
                    Loading_activity
                }
            };
        }

        //==================To intialize the UDISE Code if it null than update it TO N/A
        void update_uidse()
        {
            // App.UDISE_Code is compared with the four-letter text "null", not a null reference.
            // When it matches, the field shows N/A and is locked so the user can't change it.
            // Otherwise the stored code is shown and left editable.
            if (App.UDISE_Code == "null")
            {
                Entry_Udise.Text = "N/A";
                Entry_Udise.IsEnabled = false;

            }
            else
            {
                Entry_Udise.Text = App.UDISE_Code;
                Entry_Udise.IsEnabled = true;
            }

        }

        //=========To populate The District in the district maintained in the App
        void get_populate_District()
        {

            // Clearing first means a repeated call doesn't add duplicate districts. Items keep the
            // order of App.district_list, which the block filter relies on because it maps
            // SelectedIndex to DISTRICT_ID.
            Picker_District.Items.Clear();

            try
            {
                foreach (string item in App.district_list)
                {




                    Picker_District.Items.Add(item);




                }
            }
            catch (Exception Ex)
            {
                // An exception while enumerating, such as a null district_list, becomes an alert
                // instead of escaping the constructor. The alert is not awaited.
                DisplayAlert("Sorry", Ex.Message, "OK");

            }

        }

        //===========To Get Academic Year
        void populate_academic_year()
        {

            // Cleared first so entries are not duplicated; items keep the order of
            // App.academic_year.
            Picker_academic_year.Items.Clear();


            foreach (string item in App.academic_year)
            {
                Picker_academic_year.Items.Add(item);

            }

        }


        //============ Selection Change District 
        //============ Action While change the Selected Index
        private async void Picker_District_SelectedIndexChanged(object sender, EventArgs e)
        {

            // ==========================Get Block
            string WebServiceUrl = App.UrlAddress + "/rest/getblocks";
            // Every call downloads the block list for all districts, and the filtering by district
            // happens on the device below.
            Uri myurl = new Uri(WebServiceUrl);

            try
            {
                var webClient = new WebClient();
                // The download is awaited inside the selection handler, so the page stays
                // responsive while the block list arrives. It repeats on every district change.
                var json = await webClient.DownloadStringTaskAsync(myurl);

                //==================Display Blocks
                JArray jarrayObj = JArray.Parse(json);
                // The old blocks are removed only after the download and parse have succeeded, so
                // when either fails the picker keeps the previous district's blocks.
                Picker_Block.Items.Clear();
                foreach (JObject item in jarrayObj)
                {

                    // Picker positions count from zero and DISTRICT_ID counts from one. For
                    // example, choosing the third district (index 2) keeps only rows whose
                    // DISTRICT_ID is 3. This holds only while district_list is ordered by
                    // DISTRICT_ID starting at 1.
                    if (Picker_District.SelectedIndex == (Int32.Parse(item.GetValue("DISTRICT_ID").ToString()) - 1))
                    {
                        // Block names are added in the order the server returns them.
                        Picker_Block.Items.Add(item.GetValue("CENSUS_2001_BLOCK_NAME").ToString());

                    }

                }
            }
            catch (Exception Ex)
            {
                // Network failures, a reply that isn't a JSON array, and a DISTRICT_ID that isn't
                // an integer all end here as a single alert.
                DisplayAlert("Sorry", Ex.Message, "OK");

            }
        }


        //=====Send the registration data to the server
        async void Login()
        {

            // RequestParams, defined elsewhere in this class, supplies the body. Both the overlay
            // and the disabled Register button were set by Btn_Next_Clicked before this runs.
            Uri requestUri = new Uri(App.UrlAddress + "rest/signUpData");


            //=================================Axis to server

            HttpClient client = new HttpClient();

            // The JSON text from RequestParams is sent as UTF-8 with the application/json content
            // type.
            HttpContent content = new StringContent(RequestParams().ToString(), Encoding.UTF8, "application/json");

            // The request is awaited, so the page stays responsive until the server answers.
            HttpResponseMessage response;
            // Only the send is guarded. A thrown exception, for example when there is no network,
            // hides the overlay, re-enables Register and shows an alert. The return keeps the code
            // below from reading response, which is assigned only when the send succeeds.
            try
            {
                response = await client.PostAsync(requestUri, content);
            }
            catch (Exception)
            {
                Loading_activity.IsVisible = false;
                Btn_Next.IsEnabled = true;
                DisplayAlert("Oops...", "Logging Failure,Please Check Network Connection Or Server Error", "Ok");
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                // The body is read by blocking on Result, and the same text is then parsed
                // separately by each of the three methods below.
                var res = response.Content.ReadAsStringAsync().Result;

                try
                {
                    // app_login_principle_store_data reads the last top-level property of the
                    // reply; the other two read the first. If any of them throws, the rest are
                    // skipped, the page is not popped, and the catch shows the exception message.
                    app_login_principle_store_data(res);
                    app_login_add_new_institute(res);
                    app_login_add_new_register(res);
                    Loading_activity.IsVisible = false;
                    // On a fully parsed reply the page is popped, returning to the previous
                    // screen.
                    await Navigation.PopAsync();
                }
                catch (Exception ex)
                {
                   DisplayAlert("Oops... ", ex.Message, "Ok");

                }

                // Reached whether parsing succeeded or failed, so the overlay and the button are
                // reset either way.
                Loading_activity.IsVisible = false;
                Btn_Next.IsEnabled = true;


            }
            else
            {

                _cts.Cancel();

                // The alert and the control updates are posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {

                    Loading_activity.IsVisible = false;

                    // The error body is matched against three codes: "1" means a credential error,
                    // "2" a server error and "3" a suspended account. Any other body gets the
                    // generic alert. Each comparison reads the body again through Result.
                    if (response.Content.ReadAsStringAsync().Result == "1")
                    {
                        DisplayAlert("Oday", "Login Error,Please Check User Name or Pass Word", "Ok");
                    }
                    else if (response.Content.ReadAsStringAsync().Result == "2")
                    {
                        DisplayAlert("Sory", "Server Error", "Ok");
                    }
                    else if (response.Content.ReadAsStringAsync().Result == "3")
                    {
                        DisplayAlert("Oops...", "Your Account Suspended!!! Contact State Admin...", "Ok");
                    }
                    else
                    {
                        DisplayAlert("Oops...", "Logging Failure,Please Check Network Connection Or Server Error", "Ok");
                    }


                    // Register is re-enabled on this failure path after the alert has been
                    // queued.
                    Btn_Next.IsEnabled = true;


                });

            }

        }

        ///Function to Read JSONstring data Into
        ///Institute_Details_V
        void app_login_principle_store_data(string str)
        {

            // The reply must be a JSON object. Its last property holds the institution record.
            JObject array = JObject.Parse(str);




            var Login_Data_JSON = array.Last;

            // Enumerating a JProperty yields its single value, so this loop runs once. That value
            // must be a JSON object, or the cast throws. An object with no properties makes Last
            // null, which fails the foreach as well.
            foreach (JObject editobj in Login_Data_JSON)
            {
                // SCHOOL_ID, DISTRICT_ID and UUID must be integer text or int.Parse throws, and
                // USER_ID is filled from the "UUID" key. A missing key makes GetValue return null,
                // so ToString throws and the catch in Login reports it.
                Institute_Details_V = new Institute_Details()
                {

                    SCHOOL_ID = int.Parse(editobj.GetValue("SCHOOL_ID").ToString()),
                    SCHOOL_NAME = editobj.GetValue("SCHOOL_NAME").ToString(),
                    GENPMIS_ID = editobj.GetValue("GENPMIS_ID").ToString(),
                    YEAR = editobj.GetValue("YEAR").ToString(),
                    DISTRICT_ID = int.Parse(editobj.GetValue("DISTRICT_ID").ToString()),
                    USER_ID = int.Parse(editobj.GetValue("UUID").ToString()),
                    UDISE_CODE = editobj.GetValue("UDISE_CODE").ToString(),


                };

            }


        }

        /// This function is to assign Object value to the struct
        /// USer_Login
        /// 
        void app_login_add_new_institute(string str)
        {

            JObject array = JObject.Parse(str);




            // The first top-level property of the reply holds the login record, read the same way
            // as the last one above.
            var Login_Data_JSON = array.First;

            foreach (JObject editobj in Login_Data_JSON)
            {
                // user_name comes from the "tname" key and password from the "filename" key;
                // logindone is set to true, and school_id must be integer text.
                User_Login_V = new User_Login()
                {
                    user_name = editobj.GetValue("tname").ToString(),
                    password = editobj.GetValue("filename").ToString(),

                    logindone = true,
                    school_id = int.Parse(editobj.GetValue("school_id").ToString())


                };

            }

        }


        /// <summary>
        /// Reads the same first property as app_login_add_new_institute and builds the same
        /// User_Login from it, so User_Login_V is overwritten with equal values.
        /// </summary>
        void app_login_add_new_register(string str)
        {

            JObject array = JObject.Parse(str);


            var Login_Data_JSON = array.First;

            foreach (JObject editobj in Login_Data_JSON)
            {
                User_Login_V = new User_Login()
                {
                    user_name = editobj.GetValue("tname").ToString(),
                    password = editobj.GetValue("filename").ToString(),

                    logindone = true,
                    school_id = int.Parse(editobj.GetValue("school_id").ToString())


                };

            }

        }

        /// <summary>
        /// This function is to Verify Valid Date
        /// By This Function Condition True or Flase Returns
        /// 
        /// </summary>
        /// <returns>The valid data.</returns>
        bool isValid_data()
        {
            // The flag is reset first so an earlier pass can't carry over. The checks run in a
            // fixed order and stop at the first failure, which shows exactly one alert.
            isvalid_data = false;
            if (Entry_Udise.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Udise Code", "OK");
            }
            else if (Picker_District.SelectedIndex == -1)
            {
                DisplayAlert("SORRY!!", "Select Your District", "OK");
            }
            else if (Picker_Block.SelectedIndex == -1)
            {
                DisplayAlert("SORRY!!", "Select Your Block", "OK");

            }
            else if (Entry_officeid_genpmis.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Your GEN PMIS ID", "OK");
            }
            else if (Entry_institution_name.Text == "" || (Entry_institution_name.Text == null || Entry_institution_name.Text.Length < 3))
            {
                DisplayAlert("SORRY!!", "Enter Valid Institution Name", "OK");

            }

            else if (Entry_institution_address.Text == "" || (Entry_institution_address.Text == null || Entry_institution_address.Text.Length < 3))
            {
                DisplayAlert("SORRY!!", "Enter Valid Institution Address", "OK");

            }

            else if (Entry_institution_pin_code.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Institute Pin Code", "OK");

            }
            else if (Picker_institution_type.SelectedItem == "")
            {
                DisplayAlert("SORRY!!", "Enter Institute Type", "OK");

            }
            else if (Picker_institution_funded_by.SelectedItem == "")
            {
                DisplayAlert("SORRY!!", "Enter Institute Funded By", "OK");

            }
            else if (Entry_password.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Your Password", "OK");

            }
            else if (Entry_mobile_no.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Mobile no", "OK");

            }

            else if (Entry_email_id.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Valid Email ID", "OK");

            }
            else if (Entry_principal_name.Text == "" || (Entry_principal_name.Text == null || Entry_principal_name.Text.Length < 3))
            {
                DisplayAlert("SORRY!!", "Enter Valid Pricipal Name", "OK");


            }

            else if (Entry_Confrm_password.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Confirm Password", "OK");

            }
            else if (Picker_sex.SelectedItem == "")
            {
                DisplayAlert("SORRY!!", "Enter Sex", "OK");

            }
            else if (Picker_academic_year.SelectedItem == "")
            {
                DisplayAlert("SORRY!!", "Enter Academic year", "OK");

            }
            else if (Entry_std_code.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Std Coed", "OK");

            }
            else if (Entry_telephone_no.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Valid Phone No", "OK");

            }
            else if (Entry_principal_email.Text == "")
            {
                DisplayAlert("SORRY!!", "Enter Tpricipal Email", "OK");

            }

            else
            {

                // Reached only when every check above has passed.
                isvalid_data = true;
            }

            return isvalid_data;

        }

        /// <summary>
        /// Function to verify Valid e-Mail..User
        /// In this function Regegsx is used To Find A Proper E-Mail ID Pattern
        /// If it fits Pattrn Condition Returns True
        /// Else The False Condition Anouncd   
        /// </summary>
        /// <returns><c>true</c> if is valid email the specified txtEmail; otherwise, <c>false</c>.</returns>
        /// <param name="txtEmail">Text email.</param>
        bool is_ValidEmail(string txtEmail)
        {
            string pattern = @"^[a-zA-Z0-9.!#$%&’*+/=?^_`{|}~-]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$";


            // A null address is treated as empty, which fails because the local part needs at
            // least one character.
            Match m = Regex.Match(txtEmail ?? "", pattern, RegexOptions.IgnoreCase);

            if (m.Success)
            {
                isvalid_email = true;


            }
            else
            {
                isvalid_email = false;
                // The Unfocused handlers show their own alert after this one, so a bad address
                // produces two alerts.
                DisplayAlert("SORRY!!", "Enter Valid Email ID", "OK");

            }

            return isvalid_email;

        }


        /// <summary>
        /// Function to verify Valid phone no..User
        /// In this function Regegsx is used To Find A Proper Phone Number Pattern
        /// If it fits Pattrn Condition Returns True
        /// Else The False Condition Anouncd   
        /// 
        /// </summary>
        /// <returns>The valid phoneno.</returns>
        /// <param name="txtphoneno">Txtphoneno.</param>
        bool isValid_Phoneno(string txtphoneno)
        {

            // On the failure paths the flag is left unchanged, so the value returned is whatever
            // isvalid_phone_no already held. Entry_mobile_no_Unfocused sets it to false after a
            // failed check.
            if (txtphoneno != null && txtphoneno != "")
            {
                // Fewer than ten characters is rejected before the pattern is tried.
                if (txtphoneno.Length >= 10)
                {


                    // Accepts an optional country code of one to three digits with an optional
                    // plus sign, then groups of three, three and four digits with optional dashes,
                    // dots, spaces or parentheses between them, and an optional extension after x,
                    // / or #. For example, "9876543210" and "+91 987-654-3210" both pass.
                    string pattern = @"^"
                            + @"\s*"
                            + @"(?:\+?(\d{1,3}))?"
                            + @"[-. (]*(\d{3})[-. )]*"
                            + @"(\d{3})[-. ]*"
                            + @"(\d{4})"
                            + @"(?: *[x/#]{1}(\d+))?"
                            + @"\s*$";

                    Match m = Regex.Match(txtphoneno, pattern, RegexOptions.IgnoreCase);

                    if (m.Success)
                    {
                        isvalid_phone_no = true;

                    }
                    else
                    {
                        DisplayAlert("SORRY!!", "Entered Wrong Input on Mobile_no ", "OK");

                    }
                }

                else
                {
                    DisplayAlert("SORRY!!", "Enter Your Phone No", "OK");
                }
                return isvalid_phone_no;

            }
            else
            {
                DisplayAlert("SORRY!!", "Enter Your Phone No", "OK");
            }

            return isvalid_phone_no;
        }

        /// <summary>
        /// Function to verify Valid std..User
        /// In this function Regegsx is used To Find A Proper STD  Pattern
        /// If it fits Pattrn Condition Returns True
        /// Else The False Condition Anouncd   
        /// 
        /// </summary>
        /// <returns><c>true</c> if is valid std the specified txtstd; otherwise, <c>false</c>.</returns>
        /// <param name="txtstd">Text std.</param>
        bool isValid_std(string txtstd)
        {

            // An STD code is up to four digits, matching the length limit of its field.
            string pattern = @"^"
                            + @"\s*"
                            + @"(\d{1,4})"
                            + @"\s*$";

            // Accepts one to four digits with optional surrounding spaces. For example, "080"
            // passes and "08a" fails. txtstd must not be null, since Regex.Match throws on null
            // input.
            Match m = Regex.Match(txtstd, pattern, RegexOptions.IgnoreCase);

            if (m.Success)
            {
                isvalid_std_code = true;

            }
            else
            {
                DisplayAlert("SORRY!!", "Entered Wrong STD CODE", "OK");

            }

            return isvalid_std_code;

        }

        /// <summary>
        /// Function to verify Valid telephone no..User
        /// In this function Regegsx is used To Find A Proper Telephone  Pattern
        /// If it fits Pattrn Condition Returns True
        /// Else The False Condition Anouncd   
        /// </summary>
        /// <returns><c>true</c> if is valid telephone the specified txttelephone; otherwise, <c>false</c>.</returns>
        /// <param name="txttelephone">Text telephone.</param>
        bool isValid_Telephone(string txttelephone)
        {

            // Same pattern as the mobile check, but with no ten-character length check first.
            string pattern = @"^"
                            + @"\s*"
                            + @"(?:\+?(\d{1,3}))?"
                            + @"[-. (]*(\d{3})[-. )]*"
                            + @"(\d{3})[-. ]*"
                            + @"(\d{4})"
                            + @"(?: *[x/#]{1}(\d+))?"
                            + @"\s*$";

            // A null txttelephone makes Regex.Match throw.
            Match m = Regex.Match(txttelephone, pattern, RegexOptions.IgnoreCase);

            if (m.Success)
            {
                isvalid_telephone_no = true;

            }
            else
            {
                DisplayAlert("SORRY!!", "Entered Wrong Telephone No", "OK");

            }

            return isvalid_telephone_no;

        }

        /// <summary>
        /// Accepts exactly six digits and nothing else. For example, "560001" passes while "56001"
        /// and "56000a" fail. A failure leaves isvalid_pincode unchanged and shows an alert.
        /// </summary>
        bool isValid_PINCode(string txtPinvalid)
        {

            string pattern = @"^\d{6}$";

            // A null txtPinvalid makes Regex.Match throw.
            Match m = Regex.Match(txtPinvalid, pattern, RegexOptions.IgnoreCase);

            if (m.Success)
            {
                isvalid_pincode = true;

            }
            else
            {
                DisplayAlert("SORRY!!", "Entered Wrong Pin Code", "OK");
                

            }

            return isvalid_pincode;

        }


        /// <summary>
        /// Handles the Clicked event of the Btn_Cancel control.
        /// Used For Cancel or Back the Existing Operation
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        void Btn_Cancel_Clicked(object sender, EventArgs e)
        {

            // PopAsync is not awaited; the page returns to the previous screen without sending
            // anything.
            Navigation.PopAsync();

        }


        /// <summary>
        /// Handles the Clicked event of the Btn_Next control.
        /// Used For Sending The Registration To The Server
        /// If Validation is Ok Proceed With the Network Call
        /// IF Error Disply Error message
        /// 
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        void Btn_Next_Clicked(object sender, EventArgs e)
        {
            // The && operators run the checks left to right and stop at the first false one. Each
            // failing validator shows its own alert before the general one in the else branch. The
            // passwords are compared after trimming, so "abc " matches "abc".
            if (isValid_data() && is_ValidEmail(Entry_email_id.Text) && isValid_Phoneno(Entry_mobile_no.Text) && isValid_std(Entry_std_code.Text) && isValid_Telephone(Entry_telephone_no.Text) && isValid_PINCode(Entry_institution_pin_code.Text) && Entry_Confrm_password.Text.Trim().Equals(Entry_password.Text.Trim()))
            {

                // The overlay covers the form until Login hides it.
                Loading_activity.IsVisible = true;

                // Each submit that passes validation gets a fresh token source.
                _cts = new CancellationTokenSource();

                // Register is disabled before the request starts, and Login re-enables it when
                // the request ends.
                Btn_Next.IsEnabled = false;

                // Login is async void and not awaited, so this handler returns while the request
                // is still running.
                Login();


            }
            else
            {
                DisplayAlert("SORRY!!", "Error ... Incorrect Input on form", "OK");
                // Cancels the current token source when the form fails validation.
                _cts.Cancel();
            }

        }

        /// <summary>
        /// Setting Text raises TextChanged again. The second pass assigns the same uppercase
        /// string, which the bindable property does not treat as a change, so the cycle stops
        /// there. The address and principal name handlers below work the same way.
        /// </summary>
        private async void Entry_institution_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry_institution_name.Text = Entry_institution_name.Text.ToUpper();
        }

        private async void Entry_institution_address_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry_institution_address.Text = Entry_institution_address.Text.ToUpper();

        }

        private async void Entry_principal_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry_principal_name.Text = Entry_principal_name.Text.ToUpper();
        }

         void Entry_institution_pin_code_Unfocused(object sender, FocusEventArgs e)
        {
            // isValid_PINCode has already shown its own alert on failure, so an invalid PIN
            // produces two alerts before the field is cleared.
            if (isValid_PINCode(Entry_institution_pin_code.Text))
            {
                isvalid_pincode = true;
                
            }else
            {
                DisplayAlert("Wrong Input", "Please Enter Valid Pincode\nIt should be 6 digit", "Ok");

                isvalid_pincode = false;
                Entry_institution_pin_code.Text = "";
            }

        }

        void Entry_Confrm_password_Unfocused(object sender, FocusEventArgs e)
        {
            // A null field is treated as empty on both sides, so two untouched password fields
            // count as matching.
            if ((Entry_Confrm_password.Text ?? "").Trim().Equals((Entry_password.Text ?? "").Trim()))
            {
                isvalid_confirm_Pass = true;


            }
            else
            {
                DisplayAlert("Wrong Input", "Confirm password Not Equal To User Password\nPlease Enter Correct One", "Ok");
                isvalid_confirm_Pass = false;
                // Clearing the field makes the user type the confirmation again.
                Entry_Confrm_password.Text = "";
            }


        }

        /// <summary>
        /// Both email handlers write the same isvalid_email flag, so it reflects whichever email
        /// field lost focus most recently.
        /// </summary>
        void Entry_email_id_Unfocused(object sender, FocusEventArgs e)
        {
            if (is_ValidEmail(Entry_email_id.Text))
            {
                isvalid_email = true;

            }
            else
            {
                DisplayAlert("Wrong Input", "Please Enter Valid Email id", "Ok");
                isvalid_email = false;
                Entry_email_id.Text = "";
            }


        }

        /// <summary>
        /// Clears the principal email on failure, in the same way as the institution email handler.
        /// </summary>
        void Entry_principal_email_Unfocused(object sender, FocusEventArgs e)
        {
            if (is_ValidEmail(Entry_principal_email.Text))
            {
                isvalid_email = true;

            }
            else
            {
                DisplayAlert("Wrong Input", "Please Enter Valid Email id", "Ok");
                isvalid_email = false;
                Entry_principal_email.Text = "";
            }





        }

        void Entry_mobile_no_Unfocused(object sender, FocusEventArgs e)
        {
            // A failed check clears the mobile number and sets the flag false. This is what keeps
            // isValid_Phoneno from returning an earlier true later on.
            if (isValid_Phoneno(Entry_mobile_no.Text))
            {
                isvalid_phone_no = true;

            }
            else
            {
                DisplayAlert("Wrong Input", "Please Enter Phone No\nOnly Digit Without Std code", "Ok");
                Entry_mobile_no.Text = "";
                isvalid_phone_no = false;
            }


        }



        void Entry_std_code_Unfocused(object sender, FocusEventArgs e)
        {
            // Runs every time the STD field loses focus, even when the landline is left blank.
            if (isValid_std(Entry_std_code.Text))
            {
                isvalid_std_code = true;

            }
            else
            {
                DisplayAlert("Wrong Input", "Please Enter Std No\nIf 0 Its Not valid", "Ok");
                isvalid_std_code = false;
                Entry_std_code.Text = "";
            }




        }


        /// <summary>
        /// Clears the telephone number and resets its flag when the pattern check fails.
        /// </summary>
        void Entry_telephone_no_Unfocused(object sender, FocusEventArgs e)
        {
            if (isValid_Telephone(Entry_telephone_no.Text))
            {
                isvalid_telephone_no = true;

            }
            else
            {
                DisplayAlert("Wrong Input", "Please Enter Only Digit Without Std Code", "Ok");
                isvalid_telephone_no = false;
                Entry_telephone_no.Text = "";
            }



        }


    }
}
