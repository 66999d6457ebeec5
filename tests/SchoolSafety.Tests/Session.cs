using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SchoolSafety.Droid;
using SchoolSafety.Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchoolSafety.Tests
{
    /// <summary>
    /// One run of the app from its start, on a new device folder, against a new web service:
    /// the test types, picks and taps on the page on screen, as a user would.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public const string Udise = "02090500101";
        public const string Password = "School123";
        public WebService Server { get; } = WebService.Start(0);
        public Phone Phone { get; private set; }
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "schoolsafety-" + Guid.NewGuid().ToString("N"));

        public Session()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            foreach (var setting in new[] { "ESSENTIALS_LOCATION", "ESSENTIALS_PICK_PHOTO", "ESSENTIALS_PICK_FILE" })
                Environment.SetEnvironmentVariable(setting, null);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
        }

        public Session Start()
        {
            Phone?.Stop();
            Phone = Phone.Start(Server.Address);
            return this;
        }

        /// <summary>
        /// The school of the directory registered on the service, as the registration form does.
        /// </summary>
        public Session Registered()
        {
            Server.Table("Institute").Add(new Row
            {
                ["udise_code"] = Udise, ["state_cd"] = "02", ["dist_cd"] = "9", ["blk_cd"] = "0905",
                ["institution_id"] = "1", ["institution_name"] = "Government Senior Secondary School Mashobra",
                ["institution_address"] = "Mashobra, Shimla", ["institution_pin_code"] = "171007", ["institution_type"] = "4",
                ["institution_funded_by"] = "1", ["email_id"] = "gsss.mashobra@example.org", ["logitude"] = "77.2", ["latitude"] = "31.1",
                ["officeid_genpmis"] = "", ["passwrdupdated"] = "", ["PasswordChange"] = "Y", ["password"] = Crypto.Sha256(Password)
            });
            Server.Table(Tables.Principal).Add(new Row
            {
                ["udise"] = Udise, ["ay"] = "2026",
                ["udise_code"] = Udise, ["academic_year"] = "2026", ["principal_name"] = "Asha Verma", ["principal_email"] = "asha@example.org",
                ["mobile_no"] = "9816000001", ["std_code"] = "0177", ["telephone_no"] = "2740001", ["sex"] = "F"
            });
            return this;
        }

        /// <summary>
        /// Starts the app and logs the registered school in through LoginPage.
        /// </summary>
        public Session LoggedIn()
        {
            Registered().Start();
            Tap("Btn_Login");
            Type("Entry_UDise", Udise);
            Tap("Btn_Login");
            Type("Entry_Password", Password);
            Tap("Btn_Login");
            Assert.IsType<TabViewPagePage>(Root);
            return this;
        }

        public Page Screen => Phone.Screen;
        public Page Root => ((NavigationPage)Phone.App.MainPage).RootPage;
        public IReadOnlyList<Page> Stack => ((NavigationPage)Phone.App.MainPage).Navigation.NavigationStack;
        public List<string> Alerts => Phone.Alerts;
        public string Text => Phone.TextOf(Screen);

        public void Answer(params string[] answers)
        {
            foreach (var answer in answers)
                Phone.Answers.Enqueue(answer);
        }

        public void Do(Action action) => Phone.Run(action);

        /// <summary>
        /// The control of the page on screen with this x:Name.
        /// </summary>
        public T Find<T>(string name) where T : Element => (T)Find(Screen, name) ?? throw new Exception(name + " is not on " + Screen.GetType().Name);

        static Element Find(Element element, string name)
        {
            if (element.StyleId == name)
                return element;
            foreach (var child in element.LogicalChildren)
                if (Find(child, name) is Element found)
                    return found;
            return null;
        }

        /// <summary>
        /// Types the text one character at a time, as far as the field's MaxLength lets a
        /// keyboard go, then leaves the field.
        /// </summary>
        public void Type(string name, string text)
        {
            var entry = Find<InputView>(name);
            Do(() => entry.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true));
            Do(() => entry.Text = "");
            for (int i = 1; i <= Math.Min(text.Length, entry.MaxLength); i++)
                Do(() => entry.Text = text.Substring(0, i));
            Do(() => entry.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false));
        }

        /// <summary>
        /// Taps a button, or the tile whose tap gesture holds the named control.
        /// </summary>
        public void Tap(string name)
        {
            var element = Find<Element>(name);
            if (element is Button button)
            {
                Do(() => button.SendClicked());
                return;
            }
            for (var view = element as View; view != null; view = view.Parent as View)
                if (view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    Do(() => tap.SendTapped(view));
                    return;
                }
            throw new Exception(name + " has nothing to tap");
        }

        /// <summary>
        /// Selects a tab of the school's tabs: 0 is Home, 1 is More.
        /// </summary>
        public void OpenTab(int index) => Do(() => ((TabbedPage)Root).CurrentPage = ((TabbedPage)Root).Children[index]);

        /// <summary>
        /// The service's text of a label in English or Hindi.
        /// </summary>
        public string Label(string form, string key, bool hindi = false) =>
            Server.Labels.First(x => x["form_id"] == form && x["lable_id"] == key)[hindi ? "lable_hi" : "lable_en"];

        public void Pick(string name, string item)
        {
            var picker = Find<Picker>(name);
            int index = picker.Items.IndexOf(item);
            Assert.True(index >= 0, item + " is not in " + name + ": " + string.Join(", ", picker.Items));
            Do(() => picker.SelectedIndex = index);
        }

        /// <summary>
        /// Taps row index of a list.
        /// </summary>
        public void TapRow(string list, int index)
        {
            var view = Find<ListView>(list);
            Do(() => view.NotifyRowTapped(index, null));
        }

        /// <summary>
        /// The items a list shows.
        /// </summary>
        public List<T> Rows<T>(string list) => Find<ListView>(list).ItemsSource?.Cast<T>().ToList() ?? new List<T>();

        /// <summary>
        /// Ticks or clears a check box, or selects a radio button.
        /// </summary>
        public void Check(string name, bool on = true)
        {
            var element = Find<Element>(name);
            Do(() =>
            {
                if (element is CheckBox box)
                    box.IsChecked = on;
                else
                    ((RadioButton)element).IsChecked = on;
            });
        }

        public void SetDate(string name, DateTime date)
        {
            var picker = Find<DatePicker>(name);
            Do(() => picker.Date = date);
        }

        /// <summary>
        /// Puts the focus on a field, as a touch on it does.
        /// </summary>
        public void Focus(string name)
        {
            var view = Find<VisualElement>(name);
            Do(() => view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true));
        }

        /// <summary>
        /// A photo (a small PNG) that the device's picker gives from now on.
        /// </summary>
        public string Photo()
        {
            string path = Path.Combine(Folder, "photo.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            Environment.SetEnvironmentVariable("ESSENTIALS_PICK_PHOTO", path);
            return path;
        }

        /// <summary>
        /// A small PDF that the device's file picker gives from now on.
        /// </summary>
        public string Pdf()
        {
            string path = Path.Combine(Folder, "document.pdf");
            File.WriteAllText(path, "%PDF-1.4\n1 0 obj <</Type /Catalog>> endobj\ntrailer <</Root 1 0 R>>\n%%EOF\n");
            Environment.SetEnvironmentVariable("ESSENTIALS_PICK_FILE", path);
            return path;
        }

        public void Toolbar(string name) => Do(() => ((IMenuItemController)Screen.ToolbarItems.Concat(Root.ToolbarItems).First(x => x.StyleId == name)).Activate());

        public void Dispose()
        {
            Phone?.Stop();
            Server.Stop();
        }
    }
}
