// Stand-in for the Android head (MainActivity): sets up Xamarin.Forms with the stand-in platform
// services, starts the real App, delivers its alerts and action sheets, and shows the screen as
// text. An alert is answered with the next of Answers (a button's text), else with its cancel
// button.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SchoolSafety.Droid
{
    public class Phone
    {
        public MainLoop Loop { get; } = new MainLoop();
        public App App { get; private set; }
        public List<string> Alerts { get; } = new List<string>();
        public Queue<string> Answers { get; } = new Queue<string>();
        public static TimeSpan Patience = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Launches the app against the web service at serviceUrl and waits until its first page
        /// has loaded. App's static state starts as a new process would have it.
        /// </summary>
        public static Phone Start(string serviceUrl)
        {
            var phone = new Phone();
            // The device's app data folder always exists.
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            Device.PlatformServices = new PlatformServices(phone.Loop);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, phone.OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, phone.OnActionSheet);
            phone.Run(() =>
            {
                Reinitialize(typeof(App));
                Reinitialize(typeof(HitService));
                App.Method_Name = serviceUrl.TrimEnd('/');
                phone.App = new App();
                phone.App.DescendantAdded += (sender, e) => Enable(e.Element);
                phone.App.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        Enable(phone.App.MainPage);
                };
                Enable(phone.App.MainPage);
            });
            return phone;
        }

        /// <summary>
        /// Gives a type's static fields their first values again. Invoking a type initializer by
        /// reflection does nothing once it has run, so its code is called directly.
        /// </summary>
        static void Reinitialize(Type type)
        {
            if (type.TypeInitializer == null)
                return;
            var reset = new System.Reflection.Emit.DynamicMethod("Reinitialize", null, Type.EmptyTypes, type.Module, true);
            var il = reset.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            ((Action)reset.CreateDelegate(typeof(Action)))();
        }

        /// <summary>
        /// Each page is marked as shown on the device when it enters the app, so its alerts are
        /// delivered.
        /// </summary>
        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in element.LogicalChildren)
                Enable(child);
        }

        /// <summary>
        /// Runs the action on the main thread, then waits until the app is idle again.
        /// </summary>
        public void Run(Action action)
        {
            Loop.Invoke(action);
            Loop.WaitIdle(Patience);
        }

        public void Stop()
        {
            Loop.Stop();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        void OnAlert(Page page, AlertArguments alert)
        {
            string answer = Answers.Count > 0 ? Answers.Dequeue() : alert.Cancel;
            Alerts.Add(alert.Title + ": " + alert.Message);
            Console.WriteLine("[alert] " + alert.Title + ": " + alert.Message + " [" + alert.Accept + "|" + alert.Cancel + "] -> " + answer);
            Loop.Invoke(() => alert.SetResult(answer != null && answer == alert.Accept));
        }

        void OnActionSheet(Page page, ActionSheetArguments sheet)
        {
            string answer = Answers.Count > 0 ? Answers.Dequeue() : sheet.Cancel;
            Alerts.Add(sheet.Title + ": " + string.Join(" | ", sheet.Buttons));
            Console.WriteLine("[sheet] " + sheet.Title + ": " + string.Join(" | ", sheet.Buttons) + " [" + sheet.Cancel + "] -> " + answer);
            Loop.Invoke(() => sheet.SetResult(answer));
        }

        /// <summary>
        /// The page on screen: the top of the navigation stack, or the selected tab.
        /// </summary>
        public Page Screen
        {
            get
            {
                Page page = App.MainPage;
                while (true)
                {
                    if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else if (page is TabbedPage tabs)
                        page = tabs.CurrentPage;
                    else
                        return page;
                }
            }
        }

        /// <summary>
        /// The visible text of a page: labels, buttons, entries and pickers, one to a line.
        /// </summary>
        public static string TextOf(Element element)
        {
            var lines = new List<string>();
            Collect(element, lines);
            return string.Join(Environment.NewLine, lines);
        }

        static void Collect(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Page page when !string.IsNullOrEmpty(page.Title):
                    lines.Add("== " + page.Title);
                    break;
                case Label label when !string.IsNullOrEmpty(label.Text):
                    lines.Add(label.Text);
                    break;
                case Button button:
                    lines.Add("[" + button.Text + "]");
                    break;
                case Entry entry:
                    lines.Add("<" + (entry.Placeholder ?? "") + ": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text) + ">");
                    break;
                case Picker picker:
                    lines.Add("<" + picker.Title + ": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "") + ">");
                    break;
            }
            foreach (var child in element.LogicalChildren)
                Collect(child, lines);
        }
    }
}
