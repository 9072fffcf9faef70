/*
 * Builds the app's root page, a navigation page holding a LandingPage whose hybrid web view shows
 * the content, and keeps static app-wide state that other code reads and writes. The constructor
 * picks what the web view loads: a push-notification return URL, a pending NavigationParam, or the
 * plain landing page. In the first two cases it also reads the user's auth token from the page's
 * view model. It then sends any stored Firebase registration id to a service without waiting for
 * the result. HandleNotificationClick repeats the NavigationParam path on a running app by calling
 * a native method in the existing web view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivaDor.CommonHelper;
using PrivaDor.CustomControls;
using PrivaDor.DAL.SQLlite;
using PrivaDor.Models;
using PrivaDor.Utilities;
using PrivaDor.ViewModels;
using PrivaDor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaDor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        #region Variables

        #region Public&Internal&static
        public static string AppVersion;
        public static string LinkBaseUrl;
        public static string SignInUrl;
        public static string MyAccountUrl;
        public static String AuthToken;
        public static bool IsFirstTimeLoad = false;
        public static DataAccess dbUtils;
        public static UserData LoggedInUser;
        public static string FireBaseIdValue;
        public static NotificationData NotificationData = new NotificationData();
        public static bool IsAuth = false;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static String LowerUserAgentIOS = "Mozilla/5.0 (iPhone; CPU iPhone OS 8_3 like Mac OS X)AppleWebKit/600.1.4(KHTML like Gecko)Version/8.0 Mobile/ Safari/600.1.4";
        public static bool IsUpdateAvailable ;
        public static bool IsFacebookAvailable;
        public static bool IsYoutubeAvailable ;
        public static bool IsAmazonPayAppAvailable;
        public static bool IsPaymentGatewayAppAvailable;
        public static bool IsFromDynamicLink = false;
        public static bool IsLinkFromPushNotification = false;
        public static bool IsLocationPopUpOn = false;
        public static bool IsFirebaseIdPopUpOn = false;
        /// <summary>
        /// True only when this constructor created the LandingPage itself, so the new web view can
        /// be given the URL through Uri instead of through CallNativeMethod.
        /// </summary>
        public bool isNewWebViewControl = false;
        #region FireBase Analytic Variables
        public static Firebase.Analytics.FirebaseAnalytics FirebaseAppAnalytics { get; set; }
        #endregion
        /// <summary>
        /// Creates the shared DataAccess on the first read and returns that same instance
        /// afterwards; dbUtils is public, so code can also assign it directly.
        /// </summary>
        public static DataAccess DAUtil
        {
            get
            {
                if (dbUtils == null)
                {
                    dbUtils = new DataAccess();
                }
                return dbUtils;
            }
        }
      
        public static string DynamicLinkForAndroid = "";
        public static bool IsFromQR;
        public static bool isOfflineMode = false;
        public static bool IsDynamicLinkFromListener;
        public static bool IsDynamicLinkClicked;
        public static Android.Content.Context AndroidContext;
        public static Stack stack_NavStack = new Stack();
        public static bool isBackPressed = false;
        public static int count = 0;
        public static string NavigationParam;
        public static bool IsInstagramAvailable;
        public static string UserAgentIOS;
        #endregion
        #endregion

        #region Contructor
        public App(bool isFromPushNotification)
        {
            Utility.SaveTextAsync("--App.xaml.cs Constructor Loading--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());

            InitializeComponent();
            // Set before any branch, so every start through this constructor counts as a first
            // load.
            IsFirstTimeLoad = true;
            if (isFromPushNotification)
            {
                // A new LandingPage is built only if InitializeComponent left no root page;
                // reusing an existing one takes the CallNativeMethod path below.
                if (MainPage == null)
                {
                    isNewWebViewControl = true;
                    MainPage = new NavigationPage(new LandingPage());
                }

                IsLinkFromPushNotification = true;
                // Requires the root to be a NavigationPage whose current page is a LandingPage
                // bound to a MainPageViewModel; otherwise an as-cast yields null and the member
                // access that follows throws.
                var mainPage = MainPage as NavigationPage;
                LandingPage landingpage = mainPage.CurrentPage as LandingPage;
                HybridWebView webView = landingpage.webVw;
                AuthToken = (landingpage.BindingContext as MainPageViewModel).GetUserAuthToken();
                // Reads the shared NotificationData, which starts as an empty instance, so the URL
                // is whatever was stored there before this constructor ran.
                string url = NotificationData.ReturnUrl;
                if (isNewWebViewControl)
                {
                    // A null or whitespace URL leaves the new web view on its default content.
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        webView.Uri = url;
                    }
                }
                else
                {
                    //in above if condition controller is loading a new HTML page. In this case 
                    //app Controller is called only once and call hybrid web view method
                    webView.CallNativeMethod(string.Format("{0},{1}", CommonHelper.Constants.PushNotification, url));
                }
            }
            else
            {
                // With no pending navigation the app shows a plain landing page with white bar
                // text, and no auth token is read here.
                if (string.IsNullOrEmpty(App.NavigationParam))
                {
                    MainPage = new NavigationPage(new LandingPage())
                    {
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    if (MainPage == null)
                    {
                        isNewWebViewControl = true;
                        MainPage = new NavigationPage(new LandingPage());
                    }
                    var mainPage = MainPage as NavigationPage;
                    LandingPage landingpage = mainPage.CurrentPage as LandingPage;
                    HybridWebView webView = landingpage.webVw;
                    AuthToken = (landingpage.BindingContext as MainPageViewModel).GetUserAuthToken();
                    if (isNewWebViewControl)
                    {
                        // Not checked for whitespace like the notification URL, because the branch
                        // above already ruled out an empty NavigationParam.
                        webView.Uri = App.NavigationParam;
                    }
                    else
                    {
                        //in above if condition controller is loading a new HTML page. In this case 
                        //app Controller is called only once and call hybrid web view method
                        webView.CallNativeMethod(string.Format("{0},{1}", CommonHelper.Constants.PushNotification, App.NavigationParam));
                    }
                }
            }

            // Runs after page setup on every path, so the registration id is sent on each cold
            // start that has stored Firebase details.
            AuthTokenPostRequest pushTokenData = Utility.FetchFireBaseDetails();
            if (pushTokenData != null)
            {
                string token = pushTokenData.firebaseRegistrationId; 
                // The task is not awaited, so the constructor finishes first. The log line prints
                // the Task object itself, not the service's reply.
                System.Threading.Tasks.Task task = Utility.SendTokenDataToServiceAsync(token);
                System.Console.WriteLine("Details" + task?.ToString());
                System.Console.WriteLine("token" + token);
            }
        }
        #endregion

        /// <summary>
        /// Used when the app is already running: it does nothing while NavigationParam is empty,
        /// and it never replaces the page, only forwards the URL to the current web view.
        /// </summary>
        public void HandleNotificationClick()
        {
            System.Console.WriteLine("inside HandleNotificationClick");

            if (!string.IsNullOrEmpty(App.NavigationParam))
            {
                System.Console.WriteLine("navigateion param value:" + App.NavigationParam);
                var navPage = MainPage as NavigationPage;

                LandingPage landingpage = navPage.CurrentPage as LandingPage;
                HybridWebView webView = landingpage.webVw;

                AuthToken = (landingpage.BindingContext as MainPageViewModel).GetUserAuthToken();

                System.Console.WriteLine("inside HandleNotificationClick done");
                // The web view is null-checked here, but the landing page and its view model are
                // still assumed to exist, as in the constructor.
                if (webView != null)
                {
                    System.Console.WriteLine("inside HandleNotificationClick if");
                    String script = string.Format("{0},{1}", CommonHelper.Constants.PushNotification, App.NavigationParam);
                    System.Console.WriteLine("weburlsend:" + script);
                    webView.CallNativeMethod(script);
                }
            }
        }

        /// <summary>
        /// The lifecycle hooks are empty, so no state is saved on sleep or restored on resume here.
        /// </summary>
        protected override void OnStart()
        {
        }
        protected override void OnSleep()
        {
        }
        protected override void OnResume()
        {
        }
    }

}
