/*
 * Drives the items of a "more" menu that open web pages inside the landing page's web view. Every
 * tap handler looks up the LandingPage at the top of the app's NavigationPage and asks the
 * IDeviceState dependency service whether the network is reachable. When offline, the handler
 * sends ShowOffLineScreen with "Y", hides the landing page's menuGrid and stops. When online, it
 * slides this view off to the left and passes its Constants URL to CallWebViewNativeMethod. That
 * method loads the link and hides moreGrid. ClearCache sends a cache command through the same web
 * view channel.
 */
using System;
using PrivaDor.CommonHelper;
using PrivaDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaDor.Utilities;

namespace PrivaDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreView : ContentView
    {
        MainPageViewModel viewModel;
        /// <summary>
        /// Holds only the result of the latest reachability check; each handler overwrites it
        /// before reading it, so the initial true is never used for a decision.
        /// </summary>
        bool isOnline = true;
        public MoreView()
        {
            InitializeComponent();
            // Shows the build version from App.AppVersion as text in the BuildVersionNumber label.
            BuildVersionNumber.Text = App.AppVersion.ToString();
        }
        
        void WhoweareTapped(object sender, EventArgs e)
        {
            // Requires MainPage to be a NavigationPage whose current page is a LandingPage: a
            // different MainPage type throws on the cast, and another current page leaves
            // landingPage null, so the offline branch throws on menuGrid.
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                // The string is the sender argument of the message, not a payload;
                // CallWebViewNativeMethod sends the same message name with "N".
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            // Moves the view left by one full screen width over 250 ms and keeps its Y offset;
            // with a screen width of 400 the target X is -400. The animation is not awaited, so
            // the URL is dispatched while the slide is still running.
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.WhoweareUrl);
        }
        /// <summary>
        /// This handler and each one below repeat WhoweareTapped step for step and differ only in
        /// the Constants URL they pass on.
        /// </summary>
        void FindaTORMENEXTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.FindaTORMENEXUrl);
        }
        void CareersTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.CareersMenuUrl);
        }
        void FranchisingTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.FranchisingUrl);
        }
        void PartyPackageTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.PartyPackageUrl);
        }
        void SendFeedbackTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.SendFeedbackUrl);
        }
        void FaqTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.FaqUrl);
        }
        void DisclaimerTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.DisclaimerUrl);
        }
        void TermsTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.TermsAndConditionsUrl);
        }
        void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }
            TranslateTo(-App.ScreenWidth, TranslationY, 250);
            CallWebViewNativeMethod(Constants.PrivacyPolicyMenuUrl);
        }

        /// <summary>
        /// Routes a menu URL into the landing page's web view; it is called from every tap handler
        /// after the network check, and it depends on the same NavigationPage and LandingPage setup
        /// they do.
        /// </summary>
        public void CallWebViewNativeMethod(string url)
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            if (url.ToLower().Contains("http"))
            {
                // While App.IsLinkFromPushNotification is set, the URL is assigned to the web
                // view's Uri and ShowOffLineScreen is sent with "N". Otherwise it goes through the
                // web view's CallNativeMethod.
                if (App.IsLinkFromPushNotification)
                {
                    landingPage.webVw.Uri = url;
                    MessagingCenter.Send("N", "ShowOffLineScreen");
                }
                else
                {
                    landingPage.webVw.CallNativeMethod(url);
                }

            }
            // Runs on every path, whether or not a URL was dispatched.
            landingPage.moreGrid.IsVisible = false;
        }

        /// <summary>
        /// Sends Constants.ClearCache through the same CallNativeMethod channel used for normal
        /// links. Unlike the tap handlers, it skips the network check and the slide animation but
        /// still hides moreGrid.
        /// </summary>
        public void ClearCache()
        {
            LandingPage landingPage = ((NavigationPage)Application.Current.MainPage).CurrentPage as LandingPage;
            landingPage.webVw.CallNativeMethod(Constants.ClearCache);
            landingPage.moreGrid.IsVisible = false;
        }

    }
}
