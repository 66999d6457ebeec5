/*
 * Builds in code the list row that shows one staff record: a framed horizontal row holding a
 * vertical stack of bound labels beside a thumbnail image. LoadDataTemplate creates the cell,
 * AddSection adds a header and caption/value label pairs for each field list, and CreateLabel
 * binds each label's text to a path on the row's binding context. FindStyle looks up named styles,
 * first in the resources of the elements in parentValues and then in the application resources, so
 * parentValues should be set before LoadDataTemplate for page-level styles to apply.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    public partial class ViewStaffPage : ContentPage
    {
        private sealed partial class StaffItemTemplate
        {
            internal object[] parentValues;
            internal object root;

            /// <summary>
            /// Each entry is the binding path of a value and, with "Lbl_List_" in front, the path
            /// of its caption; the array order is the display order.
            /// </summary>
            private static readonly string[] TeachingStaffFields =
            {
                "male_teaching_st_no",
                "female_teaching_st_no",
                "third_gender_teaching_st_no",
                "total_teaching_staff_no",
                "specially_abled_teaching_st_no",
                "specially_abled_teaching_st_details",
                "medication_required_teaching_st_no",
                "medication_required_teaching_st_details"
            };

            private static readonly string[] NonTeachingStaffFields =
            {
                "male_non_teaching_st_no",
                "female_non_teaching_st_no",
                "third_gender_non_teaching_st_no",
                "total_non_teaching_staff_no",
                "specially_abled_non_teaching_st_no",
                "specially_abled_non_teaching_st_details",
                "medication_required_non_teaching_st_no",
                "medication_required_non_teaching_st_details"
            };

            /// <summary>
            /// Builds a new ViewCell on every call, so each row gets its own frame, layouts and
            /// labels.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var frame = new Frame
                {
                    Style = FindStyle("FrameStyle"),
                    Padding = new Thickness(3),
                    HasShadow = true,
                    BorderColor = Color.DeepSkyBlue,
                    Margin = new Thickness(2)
                };

                var outerLayout = new StackLayout
                {
                    Spacing = 7,
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Horizontal
                };

                var detailsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(detailsLayout, 0);
                Grid.SetRow(detailsLayout, 0);

                // The teaching section is added first, so it appears above the non-teaching
                // section.
                AddSection(detailsLayout, "Lbl_List_TeachingStaff", TeachingStaffFields);
                AddSection(detailsLayout, "Lbl_List_NonTeachingStaff", NonTeachingStaffFields);

                outerLayout.Children.Add(detailsLayout);

                var thumbImage = new Image
                {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("Thumbtap_ico"),
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                outerLayout.Children.Add(thumbImage);

                frame.Content = outerLayout;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// For "total_teaching_staff_no", this adds a caption bound to
            /// "Lbl_List_total_teaching_staff_no" and then a bold value bound to
            /// "total_teaching_staff_no"; eight fields give 1 header plus 16 labels per section.
            /// </summary>
            private void AddSection(StackLayout layout, string headerPath, string[] fields)
            {
                var header = CreateLabel(headerPath, true);
                header.BackgroundColor = Color.AliceBlue;
                header.TextColor = Color.Black;
                header.Padding = new Thickness(10);
                header.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(header);

                foreach (var field in fields)
                {
                    layout.Children.Add(CreateLabel("Lbl_List_" + field, false));
                    layout.Children.Add(CreateLabel(field, true));
                }
            }

            private Label CreateLabel(string path, bool bold)
            {
                var label = new Label();
                // The binding has no explicit source, so it reads from the BindingContext that the
                // label inherits from its row.
                label.SetBinding(Label.TextProperty, path);
                // A null result from FindStyle leaves the label without an explicit style.
                label.Style = FindStyle("LabelStyle");
                if (bold)
                {
                    label.FontAttributes = FontAttributes.Bold;
                }
                return label;
            }

            private Style FindStyle(string key)
            {
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        // The first element that holds the key wins, so the order of parentValues
                        // sets priority; a resource under the key that is not a Style returns null
                        // instead of falling back to application resources.
                        if (value is VisualElement element && element.Resources.TryGetValue(key, out var resource))
                        {
                            return resource as Style;
                        }
                    }
                }

                // Application.Current is checked because it can be null, for example when no
                // Application has been created.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                {
                    return appResource as Style;
                }

                return null;
            }
        }
    }
}
