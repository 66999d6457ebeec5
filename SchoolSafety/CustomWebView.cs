/*
 * Extends the Forms WebView with a bindable string Uri property, defaulting to null, so a page can
 * set or bind the address through the property system.
 */
using Xamarin.Forms;
using System;

namespace SchoolSafety
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(CustomWebView),
            defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
