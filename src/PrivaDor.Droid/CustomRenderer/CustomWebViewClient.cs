/*
 * Turns web view load events into MessagingCenter messages and back-navigation bookkeeping. Each
 * page start sends CustomLoaderShow; each finish sends CustomLoaderHide and then ShowWebView.
 */
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Xamarin.Forms;

namespace PrivaDor.Droid.CustomRenderer
{
    public class CustomWebViewClient : WebViewClient
    {
        public CustomWebViewClient(Context context)
        {
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            MessagingCenter.Send<string>("Y", "CustomLoaderShow");
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // The back flag covers a single finished load. The page reached by going back is not
            // pushed again, and the flag is cleared for the next load.
            if (App.isBackPressed)
            {
                App.isBackPressed = false;
            }
            else
            {
                App.stack_NavStack.Push(url);
            }
            MessagingCenter.Send<string>("Y", "CustomLoaderHide");
            MessagingCenter.Send<string>("true", "ShowWebView");
        }
    }
}
