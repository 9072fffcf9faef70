/*
 * Runs a slide-out navigation menu bound to a MainPageViewModel that the constructor creates. Five
 * expander handlers flip a per-section counter on the view model between 0 and 1 to show or hide a
 * details block and rotate its arrow image, then call SetMenuDetails. The link handlers share one
 * shape. They first check network reachability through DependencyService. When offline, they
 * message the landing page to show an offline screen and hide its menu grid. When online, they
 * slide this view off to the left and pass a Constants URL to CallWebViewNativeMethod. The
 * sign-in, my-account and order-tracker handlers also branch on App.LoggedInUser and App.IsAuth.
 */
using PrivaDor.CommonHelper;
using PrivaDor.ViewModels;
using System;
using Xamarin.Forms;

namespace PrivaDor.Views
{
    public partial class MenuPage : ContentView
    {
        /// <summary>
        /// Created once in the constructor and reassigned from BindingContext in each expander
        /// handler, so those handlers act on whatever object is bound when the tap happens.
        /// </summary>
        private MainPageViewModel viewModel;
        /// <summary>
        /// Starts true, but every link handler overwrites it with a fresh reachability check and
        /// reads it right after, so no value carries over from one tap to the next.
        /// </summary>
        private bool isOnline = true;
        public MenuPage()
        {
            // Builds the XAML-declared elements; the view model is created and bound only after
            // this.
            InitializeComponent();
            // The view model is handed this view's Navigation object, so any page pushes it makes
            // go through this view's navigation stack.
            viewModel = new MainPageViewModel(Navigation);
            viewModel.MenuBackgroundColorSrc = "blackbg";

            // Thickness takes left, top, right, bottom, so only the bottom margin varies: 20 under
            // the My Account and Order Tracker labels when that section is visible, 0 when it is
            // not, so no spacing is reserved for hidden labels.
            if (viewModel.IsMyAccountVisible)
            {
                viewModel.MyAccountLblMargin = new Thickness(0, 0, 0, 20); //20
                viewModel.OrderTrackerLblMargin = new Thickness(0, 0, 0, 20);//20
            }
            else
            {
                viewModel.MyAccountLblMargin = new Thickness(0, 0, 0, 0);
                viewModel.OrderTrackerLblMargin = new Thickness(0, 0, 0, 0);
            }

            // Set after the margins and background are assigned, so the first binding pass already
            // sees those values.
            BindingContext = viewModel;

        }

        /// <summary>
        /// Expander for the Our Story section; the other four expander handlers below repeat this
        /// exact scheme with their own counter, visibility and rotation properties.
        /// </summary>
        private void OurStoryToggleImgTapped(object sender, EventArgs e)
        {
            // The as cast yields null if BindingContext holds anything other than a
            // MainPageViewModel, and the counter read on the next line would then throw.
            viewModel = BindingContext as MainPageViewModel;

            // A counter of 0 means collapsed. Trace: at 0 the details become visible, the arrow
            // rotation becomes 0 and the counter goes to 1; the next tap sees 1, takes the else
            // branch, resets to 0, rotates to 180 and hides. Any nonzero value is treated as
            // expanded.
            if (viewModel._ourStoryTempCount == 0)
            {
                viewModel.OurStoryDetailsVisible = true;
                viewModel.OurStoryToggleImgRotationValue = 0;
                viewModel._ourStoryTempCount++;
            }
            else
            {
                viewModel._ourStoryTempCount = 0;
                viewModel.OurStoryToggleImgRotationValue = 180;
                viewModel.OurStoryDetailsVisible = false;
            }

            // Runs in both branches after the section state has changed, so SetMenuDetails sees
            // the new visibility; the same instance is then set back as BindingContext.
            viewModel.SetMenuDetails();
            BindingContext = viewModel;

        }

        /// <summary>
        /// Contact section toggle: _contactTempCount drives ContactDetailsVisible and
        /// ContactToggleImgRotationValue with the same 0/1 cycle.
        /// </summary>
        private void ContactsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;

            if (viewModel._contactTempCount == 0)
            {
                viewModel.ContactDetailsVisible = true;
                viewModel.ContactToggleImgRotationValue = 0;
                viewModel._contactTempCount++;
            }
            else
            {
                viewModel._contactTempCount = 0;
                viewModel.ContactToggleImgRotationValue = 180;
                viewModel.ContactDetailsVisible = false;
            }

            viewModel.SetMenuDetails();
            BindingContext = viewModel;

        }

        /// <summary>
        /// Our Restaurant section toggle with its own counter, so expanding it leaves the other
        /// sections as they are.
        /// </summary>
        private void OurRestaurantToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;

            if (viewModel._ourRestaurantTempCount == 0)
            {
                viewModel.OurRestaurantDetailsVisible = true;
                viewModel.OurRestaurantToggleImgRotationValue = 0;
                viewModel._ourRestaurantTempCount++;
            }
            else
            {
                viewModel._ourRestaurantTempCount = 0;
                viewModel.OurRestaurantToggleImgRotationValue = 180;
                viewModel.OurRestaurantDetailsVisible = false;
            }

            viewModel.SetMenuDetails();
            BindingContext = viewModel;

        }

        /// <summary>
        /// Community Involvement section toggle; its counter is independent of the other four, so
        /// several sections can be open at once.
        /// </summary>
        private void CommunityInvolvementToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;

            if (viewModel._communityInvolvementTempCount == 0)
            {
                viewModel.CommunityInvolvementDetailsVisible = true;
                viewModel.CommunityInvolvementToggleImgRotationValue = 0;
                viewModel._communityInvolvementTempCount++;
            }
            else
            {
                viewModel._communityInvolvementTempCount = 0;
                viewModel.CommunityInvolvementToggleImgRotationValue = 180;
                viewModel.CommunityInvolvementDetailsVisible = false;
            }

            viewModel.SetMenuDetails();
            BindingContext = viewModel;

        }

        /// <summary>
        /// Promotions section toggle; note that its rotation property is
        /// PromotionsDetailsToggleImgRotationValue, named differently from the other four.
        /// </summary>
        private void PromotionsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;

            if (viewModel._promotionsTempCount == 0)
            {
                viewModel.PromotionsDetailsVisible = true;
                viewModel.PromotionsDetailsToggleImgRotationValue = 0;
                viewModel._promotionsTempCount++;
            }
            else
            {
                viewModel._promotionsTempCount = 0;
                viewModel.PromotionsDetailsToggleImgRotationValue = 180;
                viewModel.PromotionsDetailsVisible = false;
            }

            viewModel.SetMenuDetails();
            BindingContext = viewModel;

        }

        /// <summary>
        /// Unlike the other link handlers, the offline branch here sends ShowOffLineMenuScreen
        /// rather than ShowOffLineScreen, and the online branch also broadcasts IsStoreSelection.
        /// </summary>
        private void HomeTapped(object sender, EventArgs e)
        {
            // The platform implementation of IDeviceState is resolved on every tap, so the check
            // reflects connectivity at that moment.
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                // Needs Application.Current.MainPage to be a NavigationPage whose top page is a
                // LandingPage; otherwise page is null and setting menuGrid.IsVisible throws.
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                // The sender is the string "Y", so subscribers must register with a string sender
                // type and the same message name to receive it.
                MessagingCenter.Send("Y", "ShowOffLineMenuScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                // With an empty or null landing URL nothing happens at all: no message, no slide,
                // and the menu stays on screen.
                if (!string.IsNullOrEmpty(Constants.LandingPageUrl))
                {
                    // Broadcast before the slide and the navigation call, so listeners hear it
                    // before the new URL is requested.
                    MessagingCenter.Send("Y", "IsStoreSelection");
                    // Example: with App.ScreenWidth at 400 the view moves to an X translation of
                    // -400 over 250 ms while keeping its vertical offset. The returned Task is not
                    // awaited, so CallWebViewNativeMethod runs while the animation is still going.
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.LandingPageUrl);
                }
            }
        }

        /// <summary>
        /// Here the landing page is looked up before the network check, so the NavigationPage and
        /// LandingPage requirement applies both online and offline.
        /// </summary>
        private void SignInTapped(object sender, EventArgs e)
        {
            LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                // Only the pair LoggedInUser null and IsAuth false counts as signed out. Any other
                // combination, for example a null user with IsAuth true, takes the sign-out
                // branch. SignInUrl is not checked for emptiness the way the plain link URLs are.
                if (App.LoggedInUser == null && App.IsAuth == false)
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.SignInUrl);
                }
                else
                {
                    // Order of steps: the landing page's SignOut runs first, then ClearCache, and
                    // only then does the view slide away and open SignOutUrl.
                    page.SignOut();
                    this.ClearCache();
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.SignOutUrl);
                }
            }
        }

        /// <summary>
        /// My Account opens only when LoggedInUser is set and IsAuth is true. Any other state does
        /// nothing while online, leaving the menu open.
        /// </summary>
        private void MyAccountTapped(object sender, EventArgs e)
        {
            LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                // This test is stricter than the one in SignInTapped. For example, a set user with
                // IsAuth false gets the sign-out branch there but no action here.
                if (App.LoggedInUser != null && App.IsAuth == true)
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.MyAccountUrl);
                }
            }
        }

        /// <summary>
        /// Same sign-in gating and offline handling as MyAccountTapped, but it opens
        /// OrderTrackerUrl.
        /// </summary>
        private void OrderTrackerTapped(object sender, EventArgs e)
        {
            LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (App.LoggedInUser != null && App.IsAuth == true)
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.OrderTrackerUrl);
                }
            }
        }

        /// <summary>
        /// From here on, each handler repeats one pattern: a reachability check, the
        /// ShowOffLineScreen message and a hidden menu grid when offline, and a slide plus
        /// navigation only when its Constants URL is non-empty. Only the URL differs.
        /// </summary>
        private void AboutTORMENEXTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                // The landing page is looked up only in the offline branch, so an online tap does
                // not depend on the main page's type.
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                // A null or empty URL skips both the slide and the navigation, so the tap has no
                // visible effect while online.
                if (!string.IsNullOrEmpty(Constants.AboutTORMENEXUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.AboutTORMENEXUrl);

                }
            }
        }

        /// <summary>
        /// Careers link, gated on Constants.CareersUrl being non-empty.
        /// </summary>
        private void CareersTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {

                if (!string.IsNullOrEmpty(Constants.CareersUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.CareersUrl);
                }
            }
        }

        /// <summary>
        /// Blog link; offline it sends ShowOffLineScreen like the others rather than the menu
        /// variant used by HomeTapped.
        /// </summary>
        private void OurBlogTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();

            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;

            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.OurBlogUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.OurBlogUrl);
                }
            }
        }

        /// <summary>
        /// Opens Constants.OurTasteUrl under the same offline and empty-URL rules.
        /// </summary>
        private void OurTasteTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.OurTasteUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.OurTasteUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.DigitalGiftCardsUrl; the slide is started before the navigation call in
        /// every online branch.
        /// </summary>
        private void DigitalGiftCardsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.DigitalGiftCardsUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.DigitalGiftCardsUrl);
                }
            }
        }

        /// <summary>
        /// Opens Constants.FranchiseeUrl with the shared offline and empty-URL handling.
        /// </summary>
        private void BecomeAFranchiseeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;

            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.FranchiseeUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.FranchiseeUrl);

                }
            }
        }

        /// <summary>
        /// Contact-us link; unlike the Contacts expander above, it navigates instead of toggling a
        /// section.
        /// </summary>
        private void ContactUsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.ContactUsUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.ContactUsUrl);
                }
            }
        }

        /// <summary>
        /// The four social links below (Facebook, Twitter, YouTube, Instagram) differ only in the
        /// Constants URL they pass.
        /// </summary>
        private void FacebookTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;

            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.FacebookUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.FacebookUrl);
                }
            }
        }

        private void TwitterTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.TwitterUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.TwitterUrl);

                }
            }
        }

        /// <summary>
        /// The property read is Constants.YoutubeUrl, with a lowercase t.
        /// </summary>
        private void YouTubeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.YoutubeUrl))
                {

                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.YoutubeUrl);

                }
            }
        }

        private void InstagramTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.InstagramUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.InstagramUrl);
                }
            }
        }

        /// <summary>
        /// Opens Constants.TORMENEXListensUrl with the shared offline and empty-URL handling.
        /// </summary>
        private void TORMENEXListensTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.TORMENEXListensUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.TORMENEXListensUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.RestuarantsUrl, a name spelled as it stands in Constants.
        /// </summary>
        private void FindARestaurantTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.RestuarantsUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.RestuarantsUrl);

                }
            }
        }

        /// <summary>
        /// Reads the same Constants.RestuarantsUrl as FindARestaurantTapped, so both taps open the
        /// same address.
        /// </summary>
        private void RestaurantsWithGeneratorsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;

            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.RestuarantsUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.RestuarantsUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.TermsConditionsUrl; when offline, the menu grid is hidden after the
        /// message is sent.
        /// </summary>
        private void TermsAndConditionsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.TermsConditionsUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.TermsConditionsUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.PrivacyPolicyUrl with the shared offline and empty-URL handling.
        /// </summary>
        private void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.PrivacyPolicyUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.PrivacyPolicyUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.AddHopeUrl under the same rules.
        /// </summary>
        private void AddHopeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.AddHopeUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.AddHopeUrl);

                }
            }
        }

        /// <summary>
        /// Opens Constants.MiniCricketUrl. Like every link handler, it leaves isOnline set to the
        /// result of this tap's check.
        /// </summary>
        private void MiniCricketTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<Utilities.IDeviceState>().isNetworkReachable();
            if (isOnline == false)
            {
                LandingPage page = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                page.menuGrid.IsVisible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Constants.MiniCricketUrl))
                {
                    this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                    CallWebViewNativeMethod(Constants.MiniCricketUrl);
                }
            }
        }
    }
}
