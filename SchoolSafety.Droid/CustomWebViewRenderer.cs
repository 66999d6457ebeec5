/*
 * Renders every CustomWebView on Android as a native WebView that opens the bundled PDF.js viewer
 * on SchoolSafety.pdf in the app's files directory. It first enables the file access and
 * JavaScript settings the viewer needs.
 */
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SchoolSafety;
using SchoolSafety.Droid;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace SchoolSafety.Droid
{
    public class CustomWebViewRenderer : WebViewRenderer
    {

        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Settings and the load apply only when an element is attached, not when it is
            // detached (NewElement null).
            if (e.NewElement != null)
            {
                var customWebView = Element as CustomWebView;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                Control.Settings.AllowFileAccess = true;
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                Control.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=/data/user/0/"+ Xamarin.Essentials.AppInfo.PackageName + "/files/SchoolSafety.pdf");

            }
        }
    }
}
