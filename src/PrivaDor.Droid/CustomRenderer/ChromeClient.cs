using System;
using Android.Webkit;

namespace PrivaDor.Droid.CustomRenderer
{
    public class ChromeClient : WebChromeClient
    {
        readonly Action<IValueCallback, string, string> callback;

        public ChromeClient(Action<IValueCallback, string, string> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Returning true means the callback must later receive a value, even null, or the page's
        /// file input stays pending.
        /// </summary>
        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            callback(filePathCallback, "image/*", string.Empty);
            return true;
        }
    }
}
