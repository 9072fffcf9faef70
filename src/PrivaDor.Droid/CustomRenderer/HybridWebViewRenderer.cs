/*
 * Hosts a native Android WebView for the shared HybridWebView control and connects the two in both
 * directions. On the first element change it creates and configures the WebView and attaches the
 * web and chrome clients. Then, for each new element, it registers a JSBridge under "jsBridge",
 * loads the element's Uri with an AuthorizationToken header, injects invokeCSharpAction and
 * subscribes CallNativeMethod to the element's WebViewRendererEvent. Page script calls
 * invokeCSharpAction, which reaches the element's InvokeAction through JSBridge. Commands sent
 * back through WebViewRendererEvent are strings that CallNativeMethod turns into reloads, cookie
 * clearing, redirects, back navigation or page loads, with the count field carrying back-press
 * state from one command to the next.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Firebase.Crashlytics;

using PrivaDor;
using PrivaDor.CommonHelper;
using PrivaDor.CustomControls;
using PrivaDor.Droid.CustomRenderer;
using PrivaDor.Utilities;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]
namespace PrivaDor.Droid.CustomRenderer
{
    using Utility = PrivaDor.Utilities.Utility;

    ////Code reference - http://blog.xamarin.com/webview-as-a-ui-control/
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>
    {
        #region Fields
               
        ////Code reference - http://blog.xamarin.com/webview-as-a-ui-control/
        const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";

        private WebView webView;
        /// <summary>
        /// Request code for the file chooser started on MainActivity; that activity's result for
        /// this chooser comes back with this same value.
        /// </summary>
        private static int FILECHOOSER_RESULTCODE = 1;
        /// <summary>
        /// Back presses counted on exit pages: 1 shows the warning toast and 2 ends the process. It
        /// is reset to 0 only when the WebView steps back in history or a command is opened as a
        /// URL.
        /// </summary>
        private int count;
        bool hide, show, isNavBarNeedToShow=true;
        /// <summary>
        /// Static hook shared by every renderer; when set, GetWebChromeClient returns its result
        /// instead of building the default file-chooser client.
        /// </summary>
        public static Func<HybridWebViewRenderer, ChromeClient> GetWebChromeClientDelegate;
        /// <summary>
        /// Kept from the constructor and used for the WebView, the clients, toasts and the chooser
        /// launch; the default chrome client casts it to MainActivity, so file upload needs it to
        /// be that activity.
        /// </summary>
        Context contextAndroid;
        DateTime recordedTimeStamp;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the renderer with the Android context
        /// </summary>
        /// <param name="context">Context</param>
        public HybridWebViewRenderer(Context context) : base(context)
        {
            contextAndroid = context;
        }

        #endregion

        #region OverridenMethods

        /// <summary>
        /// Handles the event when the target element changes, in order to load the proper control.
        /// </summary>
        /// <param name="e">The <see cref="Xamarin.Forms.Platform.Android.ElementChangedEventArgs{HybridWebView}"/> instance containing the event data.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            
            // Any exception during setup is only written to the console, so a failure partway
            // through leaves whatever steps already ran, such as a control without the bridge or
            // without the event subscription.
            try
            {
                base.OnElementChanged(e);

                // Control is null only on the first element change for this renderer; later
                // changes keep the WebView configured here and only rebind the bridge, the page
                // and the event.
                if (Control == null)
                {

                    // Instantiate the native control and assign it to the Control property with
                    // the SetNativeControl method

                    ////Code reference - http://blog.xamarin.com/webview-as-a-ui-control/
                    webView = new WebView(contextAndroid);
                    this.webView.Settings.JavaScriptEnabled = true;

                    // KitKat and later use no special layer, while older releases are forced to
                    // software rendering.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    {
                        this.webView.SetLayerType(LayerType.None, null);
                    }
                    else
                    {
                        this.webView.SetLayerType(LayerType.Software, null);
                    }
                    this.webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                    webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
                    webView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.NarrowColumns);
                    webView.Settings.UseWideViewPort = true;
                    webView.Settings.SaveFormData = true;
                    webView.Settings.SetNeedInitialFocus(true);

                    // Clearing the cache, disabling the app cache and using CacheModes.NoCache
                    // together make every load come from the network; the app cache size and path
                    // set below only matter if that cache is enabled again.
                    webView.ClearCache(true);
                    webView.Settings.SetAppCacheEnabled(false);
                    webView.Settings.CacheMode = CacheModes.NoCache;
                    webView.Settings.DomStorageEnabled = true;
                    webView.Settings.EnableSmoothTransition();
                    webView.Settings.SetAppCacheMaxSize(5 * 1024 * 1024);
                    webView.Settings.AllowFileAccess = true;
                    webView.Settings.SetGeolocationEnabled(true);
                    webView.Settings.SetSupportZoom(false);
                    webView.Settings.SetAppCachePath(Context.CacheDir.Path);

                    webView.OverScrollMode = OverScrollMode.Never;
                    // Strips every "wv" from the user agent, so "Mozilla/5.0 (Linux; Android 10;
                    // wv) AppleWebKit" becomes "Mozilla/5.0 (Linux; Android 10; ) AppleWebKit".
                    // Replace also removes "wv" found inside any other token.
                    string agent = webView.Settings.UserAgentString;

                    if (agent.Contains("wv"))
                    {
                        agent = agent.Replace("wv", string.Empty);
                    }

                    webView.Settings.UserAgentString = agent;

                    webView.SetWebViewClient(new CustomWebViewClient(contextAndroid));

                    ////Code reference - http://stackoverflow.com/questions/19269652/hide-zoom-icons-except-zoom-in-out-of-android-webview

                    webView.SetWebChromeClient(GetWebChromeClient());

                    webView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    webView.Focusable = true;
                    SetNativeControl(webView);
                }
                // The old element's bridge is removed from the reused control before the new
                // element adds its own under the same name.
                if (e.OldElement != null)
                {
                    // Unsubscribe from event handlers and cleanup any resources
                    Control.RemoveJavascriptInterface("jsBridge");
                    e.OldElement.Cleanup();
                }

                if (e.NewElement != null)
                {
                    // The bridge is added before LoadUrl because a JavaScript interface becomes
                    // visible to page script only from the next page load onward.
                    Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");

                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    // The token is sent only as a header of this one request; navigations the page
                    // starts by itself do not carry these headers.
                    headers.Add("AuthorizationToken", App.AuthToken);

                    Control.LoadUrl(Element.Uri, headers);

                    Utility.SaveTextAsync("--HybridWebViewRenderer e.NewElement--" + Element.Uri + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                    // Defines the invokeCSharpAction wrapper that page script calls to reach
                    // jsBridge.invokeAction.
                    InjectJS(JavaScriptFunction);

                    // From here on, strings raised on the element's WebViewRendererEvent reach
                    // CallNativeMethod on this renderer.
                    Element.WebViewRendererEvent += CallNativeMethod;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Renderer Crash: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Gets the web chrome client.
        /// </summary>
        /// <returns>The web chrome client.</returns>
        protected virtual ChromeClient GetWebChromeClient()
        {
            Utility.SaveTextAsync("--HybridWebViewRenderer in ChromeClient()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

            // Reading the static into a local keeps the null check and the call on the same
            // delegate, even if the field changes in between.
            var getWebChromeClient = GetWebChromeClientDelegate;

            // Default client: when the page asks for a file, it shows a chooser for images from
            // content apps, with a camera capture offered alongside, and starts it on
            // MainActivity.
            return getWebChromeClient != null ? getWebChromeClient(this) : new ChromeClient((uploadMsg, acceptType, capture) =>
            {
                // The upload callback is parked in a MainActivity static because the chosen file
                // is returned to that activity's result handling, not to this lambda.
                MainActivity.UploadMessage = uploadMsg;
                // Photos go under AppPhotos in the public Pictures directory, which is created on
                // first use.
                Java.IO.File imageStorageDir = new Java.IO.File(
                                   Android.OS.Environment.GetExternalStoragePublicDirectory(
            Android.OS.Environment.DirectoryPictures), "AppPhotos");

                if (!imageStorageDir.Exists())
                {
                    imageStorageDir.Mkdirs();
                }

                // Every capture is aimed at the same IMG_CapturedImage.jpg path.
                string mCameraPhotoPath = imageStorageDir + Java.IO.File.Separator + "IMG_CapturedImage.jpg";
                // The assignment inside the call stores both the target file and its Uri on
                // MainActivity in one statement.
                MainActivity.mCapturedImageURI = Android.Net.Uri.FromFile(MainActivity.mCapturedImageFile = new Java.IO.File(mCameraPhotoPath));
                Intent captureIntent = new Intent(MediaStore.ActionImageCapture);
                captureIntent.PutExtra(MediaStore.ExtraOutput, MainActivity.mCapturedImageURI);
                Intent i = new Intent(Intent.ActionGetContent);
                i.AddCategory(Intent.CategoryOpenable);
                i.SetType("image/*");
                Intent chooserIntent = Intent.CreateChooser(i, "Choose image");
                // ExtraInitialIntents lists the camera intent next to the apps that answer the
                // GET_CONTENT image request.
                chooserIntent.PutExtra(Intent.ExtraInitialIntents, new Intent[] { captureIntent });

                ((MainActivity)contextAndroid).StartActivityForResult(chooserIntent, FILECHOOSER_RESULTCODE);
            });
        }

        /// <summary>
        /// Using CustomEvent as an event handler to call the native methods
        /// </summary>
        ////Code reference - STEP 7
        
        private void CallNativeMethod(Object eventType)
        {

            // Commands that arrive before the native control exists are dropped.
            if (Control != null)
            {
                Utility.SaveTextAsync("--HybridWebViewRenderer--" + eventType.ToString() + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                // Commands are matched in order. Reload, cache clearing, session timeout and back
                // need an exact match, then push notifications and app navigation match on a
                // substring, and any other string is treated as a URL to open.
                if (eventType.ToString().Equals(Constants.Reload))
                {
                    Utility.SaveTextAsync("--HybridWebViewRenderer--In Control.Reload()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                    Control.Reload();
                }
                else if (eventType.ToString().Equals(Constants.ClearCache))
                {
                    // Clearing the cache also marks the app as no longer authenticated.
                    Utility.DeleteAllAndroidCookies(Control.Url,contextAndroid);

                    App.IsAuth = false;
                }
                else if (eventType.ToString().Equals(Constants.SessionTimeOut))
                {
                    Control.ClearHistory();
                    Control.EvaluateJavascript("location.href='" + Constants.LandingPageUrl + "';", null);
                }
                else if (eventType.ToString().Equals(Constants.GoBack))
                {
                    Utility.SaveTextAsync("--HybridWebViewRenderer--In GoBack()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                    // The home page, a top-level menu page (MenuUrl present but no "/menu/"
                    // segment) and a page with no back history all act as exit points. A null Url
                    // fails both Contains tests because ?. yields null, not true.
                    if (Control.Url?.Contains(Constants.HomeUrl) == true)
                    {
                        // Example: the first back press on the home page makes count 1 and shows
                        // WarningMessage, and a second makes count 2 and kills the process. Since
                        // count is reset only by a history step or a URL command, an earlier
                        // warning still counts toward the second press.
                        count = count + 1;
                        if (count == 1)
                        {
                            Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                        }
                        else if (count == 2)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                        }
                    }
                    else if (Control.Url?.Contains(Constants.MenuUrl) == true && !Control.Url.Contains("/menu/"))
                    {
                        count = count + 1;
                        if (count == 1)
                        {
                            Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                        }
                        else if (count == 2)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                        }
                    }
                    else if (Control.CanGoBack())
                    {
                        // A real history step clears the counter, so the next exit page starts
                        // with a warning again.
                        count = 0;
                        Control.GoBack();
                    }
                    else
                    {
                        count = count + 1;
                        if (count == 1)
                        {
                            Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                        }
                        else if (count == 2)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                        }
                    }
                }
                  else if (eventType.ToString().Contains(Constants.PushNotification))
                  {
                  string[] notificationType = eventType.ToString().Split(new[] { ',' }, 2);

                  Dictionary<string, string> headers = new Dictionary<string, string>();
                  // Same AuthorizationToken header as the initial load, sent with this request
                  // only.
                  headers.Add("AuthorizationToken", App.AuthToken);

                  Control.LoadUrl(notificationType[1], headers);

                  Utility.SaveTextAsync("--HybridWebViewRenderer notificationUrl--" + notificationType[1] + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));
                  }
                  else if (eventType.ToString().Contains(Constants.NavigateToMobileApp))
                  {
                  }

                else
                {
                    count = 0;
                    // Commands may arrive off the UI thread, as JavaScript interface calls do,
                    // while WebView methods must run on the UI thread, so the navigation is posted
                    // to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Utility.SaveTextAsync("--HybridWebViewRenderer--In BeginInvokeOnMainThread()--" + eventType.ToString() + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));

                        Control.EvaluateJavascript("location.href='" + eventType.ToString() + "';", null);
                    });
                }
            }
        }
        /// <summary>
        /// Using InjectJs to call JavascriptFunction 
        /// </summary>
        /// <param name="script">Script.</param>
        /// 
        ////Code reference -------https://forums.xamarin.com/discussion/17609/using-a-custom-javascript-object-on-android-instead-of-the-default-console-log-when-a-webview-loads
        private void InjectJS(string script)
        {
            if (Control != null)
            {
                // A javascript: URL runs the script in the page currently loaded instead of
                // navigating; here it defines invokeCSharpAction, which forwards its argument to
                // jsBridge.invokeAction and so to JSBridge.InvokeAction.
                Control.LoadUrl(string.Format("javascript: {0}", script));
                Utility.SaveTextAsync("--HybridWebViewRenderer InjectJS--" + string.Format("javascript: {0}", script) + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now));
            }
        }

        #endregion
    }
}
