/*
 * Builds the home page at runtime by loading its XAML markup and binding the named labels, the
 * carousel, the indicator and the loading overlay to the page's fields. It also builds the item
 * template for the carousel. The markup must be loaded before any named element is looked up,
 * because the names exist only once the element tree has been built. The carousel template picks a
 * shared label style from page or application resources, then sets fixed text and layout values on
 * top of it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

using Newtonsoft.Json;
using System.Net.Http;

namespace SchoolSafety
{
    public partial class HomePage : ContentPage
    {

        /// <summary>
        /// Loads the markup for HomePage into this instance, then looks up each named element and
        /// stores it in the field of the same name. Code that reads these fields needs this method
        /// to have run first.
        /// </summary>
        void __InitComponentRuntime()
        {
            // Must come first. It builds the element tree and registers each x:Name, and every
            // FindByName call below searches those registered names.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml<global::SchoolSafety.HomePage>(this, typeof(global::SchoolSafety.HomePage));
            // Each lookup uses the exact x:Name string from the markup. Renaming an element in the
            // markup without changing the string here leaves its field without the element it was
            // meant to point to.
            Lbl_Progress_Completed = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Progress_Completed");
            Lbl_percentage = this.FindByName<global::Xamarin.Forms.Label>("Lbl_percentage");
            Lbl_Disaster_Plan = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Disaster_Plan");
            Lbl_School_Title = this.FindByName<global::Xamarin.Forms.Label>("Lbl_School_Title");
            Lbl_Academicyear = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Academicyear");
            Lbl_SchoolProfile = this.FindByName<global::Xamarin.Forms.Label>("Lbl_SchoolProfile");
            Lbl_View_Profile_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Profile_Btn");
            Lbl_View_Profile = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Profile");
            Lbl_View_Principle_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Principle_Btn");
            Lbl_Principal_Details = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Principal_Details");
            Lbl_View_StaffDetails_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_StaffDetails_Btn");
            Lbl_Staff_Details = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Staff_Details");
            Lbl_View_StudentDetails_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_StudentDetails_Btn");
            Lbl_Student_Details = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Student_Details");
            Lbl_View_SocialServices_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_SocialServices_Btn");
            Lbl_Nearest_Information = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Nearest_Information");
            // Stack_Carousel, MainCarouselView and indicatorView are a StackLayout, a CarouselView
            // and an IndicatorView. They are looked up with their own types rather than as Label,
            // so each generic argument must match the element's type in the markup.
            Stack_Carousel = this.FindByName<global::Xamarin.Forms.StackLayout>("Stack_Carousel");
            MainCarouselView = this.FindByName<global::Xamarin.Forms.CarouselView>("MainCarouselView");
            indicatorView = this.FindByName<global::Xamarin.Forms.IndicatorView>("indicatorView");
            Lbl_Hazard_Risk = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Hazard_Risk");
            Lbl_View_Infrastructure_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Infrastructure_Btn");
            Lbl_Infrastructure = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Infrastructure");
            Lbl_View_Buildings_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Buildings_Btn");
            Lbl_Building = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Building");
            Lbl_View_Floors_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Floors_Btn");
            Lbl_Floors = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Floors");
            Lbl_View_Equipments_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Equipments_Btn");
            Lbl_Equipments = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Equipments");
            Lbl_View_Severity_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Severity_Btn");
            Lbl_Disaster_Severity = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Disaster_Severity");
            Lbl_View_Structural_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Structural_Btn");
            Lbl_S_Mitigation = this.FindByName<global::Xamarin.Forms.Label>("Lbl_S_Mitigation");
            Lbl_View_Non_Structural_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Non_Structural_Btn");
            Lbl_NS_Mitigation = this.FindByName<global::Xamarin.Forms.Label>("Lbl_NS_Mitigation");
            Lbl_Disaster_Preparedness = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Disaster_Preparedness");
            Lbl_View_Training_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Training_Btn");
            Lbl_Trainings = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Trainings");
            Lbl_View_AwarenessPrograms_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_AwarenessPrograms_Btn");
            Lbl_Awareness_Activity = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Awareness_Activity");
            Lbl_View_MockDrills_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_MockDrills_Btn");
            Lbl_Drills = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Drills");
            Lbl_View_DMCMembers_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_DMCMembers_Btn");
            Lbl_DMC_Members = this.FindByName<global::Xamarin.Forms.Label>("Lbl_DMC_Members");
            Lbl_Mitigation_Measures_And_Responses = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Mitigation_Measures_And_Responses");
            Lbl_View_MitigationTeam_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_MitigationTeam_Btn");
            Lbl_Mitigation_Team = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Mitigation_Team");
            Lbl_View_Responce_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Responce_Btn");
            Lbl_Relief_Shelters = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Relief_Shelters");
            Lbl_Evaculation_Plan = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Evaculation_Plan");
            Lbl_IEC_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_IEC_Btn");
            Lbl_IECMaster = this.FindByName<global::Xamarin.Forms.Label>("Lbl_IECMaster");
            Lbl_View_Emergency_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Emergency_Btn");
            Lbl_Emergency_Checklist = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Emergency_Checklist");
            Lbl_View_Plan_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_View_Plan_Btn");
            Lbl_ViewPlan = this.FindByName<global::Xamarin.Forms.Label>("Lbl_ViewPlan");
            Lbl_Update_Plan_Btn = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Update_Plan_Btn");
            Lbl_Update_Plan = this.FindByName<global::Xamarin.Forms.Label>("Lbl_Update_Plan");
            // Loading_activity is typed as a ContentView and Lbl_PleaseWait as a Label; both are
            // found by name in the same way as the controls above.
            Loading_activity = this.FindByName<global::Xamarin.Forms.ContentView>("Loading_activity");
            Lbl_PleaseWait = this.FindByName<global::Xamarin.Forms.Label>("Lbl_PleaseWait");
        }

        // Item layout of the carousel: a coloured panel with a centred white caption.
        DataTemplate CreateCarouselItemTemplate()
        {
            // DataTemplate calls this factory each time the carousel needs a new item view. Every
            // item therefore gets its own StackLayout and Label, not one shared instance.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout();
                // The binding path is resolved against each item's BindingContext, which is the
                // carousel item object. The item type needs a BackgroundColor property for the
                // panel to be coloured.
                itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                var itemLabel = new Label();
                object labelStyle;
                // Searches for "LabelStyle" in the page's own resources first, then in the
                // application-wide resources. If neither dictionary has the key, the label keeps
                // its default style.
                if (Resources != null && Resources.TryGetValue("LabelStyle", out labelStyle))
                {
                    // The cast assumes the resource stored under "LabelStyle" is a Style.
                    itemLabel.Style = (Style)labelStyle;
                }
                else if (Application.Current != null && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue("LabelStyle", out labelStyle))
                {
                    itemLabel.Style = (Style)labelStyle;
                }
                // Values set directly on the label take precedence over any setters in the style
                // assigned above. White text and font size 19 therefore apply whatever LabelStyle
                // defines.
                itemLabel.TextColor = Color.White;
                itemLabel.HorizontalTextAlignment = TextAlignment.Center;
                // Reads the caption from the item's TextToShow property, so each carousel item
                // shows its own text.
                itemLabel.SetBinding(Label.TextProperty, "TextToShow");
                itemLabel.FontSize = 19;
                itemLabel.VerticalTextAlignment = TextAlignment.Center;
                // CenterAndExpand lets the label take the spare vertical space in the StackLayout.
                // Together with the centred text alignment, this places the caption in the middle
                // of the coloured panel.
                itemLabel.VerticalOptions = LayoutOptions.CenterAndExpand;

                // The label is the only child, so the panel's size and background come from the
                // StackLayout that the factory returns.
                itemLayout.Children.Add(itemLabel);
                return itemLayout;
            });
        }
    }
}
