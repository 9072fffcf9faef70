/*
 * Side-menu tap handlers that send the user to web content in the landing page's web view. Each
 * link handler first checks network reachability. When offline, it broadcasts a request for the
 * offline screen, hides the menu grid and stops. Otherwise it slides this view off the left edge
 * and passes a URL to CallWebViewNativeMethod. The helpers expect the app's main page to be a
 * NavigationPage whose current page is a LandingPage.
 */
using PrivaDor.CommonHelper;
using PrivaDor.Utilities;
using PrivaDor.ViewModels;
using System;
using Xamarin.Forms;

namespace PrivaDor.Views
{
    public partial class MenuPage : ContentView
    {
        //Tapped Events
        void TORMENEXDeliveriesOnUberTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                var navigationPage = Application.Current.MainPage as NavigationPage;
                var landingPage = navigationPage.CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }

            if (!string.IsNullOrEmpty(Constants.AboutTORMENEXUrl))
            {
                // Shifting by the negative screen width slides the menu fully off-screen over 250
                // ms. The call is not awaited, so the web view call starts while the animation is
                // still running.
                this.TranslateTo(-App.ScreenWidth, TranslationY, 250);
                CallWebViewNativeMethod(Constants.AboutTORMENEXUrl);
            }
        }

        void EatsAndMrDFoodTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                var navigationPage = Application.Current.MainPage as NavigationPage;
                var landingPage = navigationPage.CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                landingPage.menuGrid.IsVisible = false;
                return;
            }

            if (!string.IsNullOrEmpty(Constants.AboutTORMENEXUrl))
            {
                this.TranslateTo(-App.ScreenWidth, TranslationY, 250);
                CallWebViewNativeMethod(Constants.AboutTORMENEXUrl);
            }
        }

        void OnBlackImageTapped(object sender, EventArgs e)
        {
            // Clears the background source and reassigns the binding context before sliding the
            // menu away.
            viewModel.MenuBackgroundColorSrc = "";
            BindingContext = viewModel;
            this.TranslateTo(-App.ScreenWidth, TranslationY, 250);
        }

        public void CallWebViewNativeMethod(string url)
        {
            var navigationPage = Application.Current.MainPage as NavigationPage;
            var landingPage = navigationPage.CurrentPage as LandingPage;

            // Any URL containing "http", in any letter case, is passed through unchanged. Other
            // values are treated as paths and appended to LandingPageUrl.
            if (url.ToLower().Contains("http"))
            {
                landingPage.webVw.CallNativeMethod(url);
            }
            else
            {
                if (url.Contains(Constants.SignOutUrl))
                {
                    byte[] data = Utility.getDeviceInfo();
                    // Device info bytes are Base64-encoded and then escaped, so '+', '/' and '='
                    // survive inside the query string.
                    url = $"{url}/{"?appurl="}{Uri.EscapeDataString(Convert.ToBase64String(data))}";
                }
                landingPage.webVw.CallNativeMethod($"{Constants.LandingPageUrl}{url}");

                // The rewritten URL still contains SignOutUrl, so the cache-clear command runs
                // right after the sign-out navigation.
                if (url.Contains(Constants.SignOutUrl))
                {
                    landingPage.webVw.CallNativeMethod(Constants.ClearCache);
                }
                
            }
            
            landingPage.menuGrid.IsVisible = false;
        }

        public void ClearCache()
        {
            var navigationPage = Application.Current.MainPage as NavigationPage;
            var landingPage = navigationPage.CurrentPage as LandingPage;
            landingPage.webVw.CallNativeMethod(Constants.ClearCache);
            landingPage.menuGrid.IsVisible = false;
        }
    }
}
