/*
 * Builds the staff page in code: custom title bar, tappable staff list, and a hidden loading
 * overlay.
 */
using Xamarin.Forms;

namespace SchoolSafety
{
    public partial class ViewStaffPage : ContentPage
    {
        public ViewStaffPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            Custom_Navigation = new StackLayout
            {
                StyleId = "Custom_Navigation",
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            Custom_Navigation.Children.Add(new Image
            {
                Source = "Cyveza_ico.png",
                HeightRequest = 40d,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            Lbl_app_nav = new Label
            {
                StyleId = "Lbl_app_nav",
                Text = "Schools Safety MIS",
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Custom_Navigation.Children.Add(Lbl_app_nav);
            NavigationPage.SetTitleView(this, Custom_Navigation);

            var grid = new Grid();

            Lbl_StaffDetailsTitle = new Label
            {
                StyleId = "Lbl_StaffDetailsTitle",
                Text = "Staff Details",
                Style = (Style)Application.Current.Resources["LabelStyle"],
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.AliceBlue,
                TextColor = Color.Black,
                Padding = new Thickness(10d),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Lbl_StaffDetailsDesc = new Label
            {
                StyleId = "Lbl_StaffDetailsDesc",
                Text = "Tap for more options!",
                Style = (Style)Application.Current.Resources["LabelStyle"],
                FontAttributes = FontAttributes.Italic,
                HorizontalTextAlignment = TextAlignment.Center
            };
            DetailedList = new ListView
            {
                StyleId = "DetailedList",
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = Color.Transparent,
                SelectionMode = ListViewSelectionMode.None
            };
            DetailedList.ItemTapped += DetailedList_ItemTapped;

            var content = new StackLayout();
            content.Children.Add(Lbl_StaffDetailsTitle);
            content.Children.Add(Lbl_StaffDetailsDesc);

            var itemTemplate = new StaffItemTemplate();
            var template = new DataTemplate(itemTemplate.LoadDataTemplate);
            itemTemplate.parentValues = new object[] { template, DetailedList, content, grid, this };
            itemTemplate.root = this;
            DetailedList.ItemTemplate = template;
            content.Children.Add(DetailedList);
            grid.Children.Add(content);

            Loading_activity = new ContentView
            {
                StyleId = "Loading_activity",
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(20d, 20d),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(Loading_activity, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(Loading_activity, AbsoluteLayoutFlags.All);

            var center = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var frame = new Frame
            {
                Style = (Style)Application.Current.Resources["FrameStyle"],
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var waitRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(6d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            waitRow.Children.Add(new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = true,
                Margin = new Thickness(5d)
            });
            Lbl_PleaseWait = new Label
            {
                StyleId = "Lbl_PleaseWait",
                Text = "Please Wait ...",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 600d,
                VerticalTextAlignment = TextAlignment.Center
            };
            waitRow.Children.Add(Lbl_PleaseWait);
            frame.Content = waitRow;
            center.Children.Add(frame);
            Loading_activity.Content = center;
            grid.Children.Add(Loading_activity);

            Content = grid;
        }
    }
}
