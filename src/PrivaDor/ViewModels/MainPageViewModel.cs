/*
 * View model for the main page, which binds to its state through property-change notifications.
 * That state covers the web view address, offline and loading flags, the sign-in greeting, the
 * cart summary, footer icons and label styles, and the expanded state of five collapsible
 * sections. The constructor builds the device-info landing URL, reads stored user details and sets
 * the greeting from App.LoggedInUser before assigning cart and footer defaults. Sign-in state
 * lives both in the local repository and in the static App.IsAuth and App.LoggedInUser, and
 * SignOut resets both before recomputing the greeting.
 */
#region using
using PrivaDor.CommonHelper;
using PrivaDor.DAL;
using PrivaDor.Models;
using PrivaDor.Utilities;
using System;
using Xamarin.Forms;
using Plugin.Permissions;
using Acr.UserDialogs;
using Android.Content;
using Android.Webkit;
using Android.Util;
using Xamarin.Facebook.AppEvents;

#endregion
namespace PrivaDor.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Public per-section counters; CollapseMenu resets them to 0 together with each section's
        /// visibility and arrow rotation.
        /// </summary>
        public int _ourStoryTempCount = 0;
        public int _contactTempCount = 0;
        public int _ourRestaurantTempCount = 0;
        public int _communityInvolvementTempCount = 0;
        public int _promotionsTempCount = 0;
        /// <summary>
        /// Local store used to save, read and clear the signed-in user's details.
        /// </summary>
        public Repository repository;
        private bool isOffLine;
        private bool isBadgeCartIconVisible;
        private bool isLoaderLaunching;
        private bool isOfflineMenu;
        /// <summary>
        /// Starts true and is assigned only through the ShowWebView setter.
        /// </summary>
        private bool showWebView = true;
        /// <summary>
        /// Holds the landing URL that GetUrl computes in the constructor; WebUri exposes it with
        /// notification.
        /// </summary>
        private string webUri { get; set; }
        private bool isLaunching = true;
        private bool _isMyAccountVisible;
        private string _signInText;
        private bool _isCartGridEnabled;
        private bool _isCartDataVisible = true;
        private string _cartCount;
        private ImageSource _cartIcon;
        private ImageSource _menuBackgroundColorSrc;
        private string _cartTotalAmount;
        private Thickness _myAccountLblMargin;
        private Thickness _orderTrackerLblMargin;
        private string _temsofuse;
        private string privacyPolicy;
        private string faq;
        private string signInLblTxt;
        private bool _ourStoryDetailsVisible;
        private bool _contactDetailsVisible;
        private bool _ourRestaurantDetailsVisible;
        private bool _communityInvolvementDetailsVisible;
        private bool _promotionsDetailsVisible;
        private int _ourStoryToggleImgRotationValue;
        private int _contactToggleImgRotationValue;
        private int _ourRestaurantToggleImgRotationValue;
        private int _communityInvolvementToggleImgRotationValue;
        private int _promotionsDetailsToggleImgRotationValue;
        private string _menuIcon;
        private string _dealsIcon;
        private string _cartFooterIcon;
        private string _accountIcon;
        private string _moreIcon;
        private Style _menuLblStyle;
        private Style _dealsLblStyle;
        private Style _cartFooterLblStyle;
        private Style _accountLblStyle;
        private Style _moreLblStyle;
        #endregion

        #region interfaces       
        #endregion

        #region constructors
        /// <summary>
        /// GetUrl runs first so App.LinkBaseUrl and webUri are set before any binding reads WebUri.
        /// The result of GetUserDetails is not kept here, and SetMenuDetails works from
        /// App.LoggedInUser. The cart starts empty, shown as "R 0,00", and all five section arrows
        /// start at 180 degrees, the same collapsed rotation CollapseMenu sets.
        /// </summary>
        public MainPageViewModel(INavigation navigation)
        {
            this.Navigation = navigation;
            repository = new Repository();
            webUri = GetUrl();
            GetUserDetails();
            SetMenuDetails();
            CartIcon = "cart.png";
            IsCartDataVisible = true;
            IsCartGridEnabled = false;
            CartCount = "0";
            CartTotalAmount = "R 0,00";
            OurStoryToggleImgRotationValue = 180;
            ContactToggleImgRotationValue = 180;
            OurRestaurantToggleImgRotationValue = 180;
            CommunityInvolvementToggleImgRotationValue = 180;
            PromotionsDetailsToggleImgRotationValue = 180;
            // The menu tab starts active; the other four footer tabs use their normal images.
            MenuIcon = "menu_active.png";
            DealsIcon = "coupon_normal.png";
            CartFooterIcon = "tracking_normal.png";
            AccountIcon = "account_normal.png";
            MoreIcon = "more_normal.png";
        }
        #endregion

        #region methods       

        /// <summary>
        /// Reads the stored user and returns its AuthToken, or an empty string when no user is
        /// stored. An empty token sets the label to "SIGN IN"; any other value, including a null
        /// token from a stored user, sets "MY ACCOUNT", because only the empty string is compared.
        /// </summary>
        public string GetUserAuthToken()
        {
            Utility.SaveTextAsync("--MainPageViewModel.cs GetUserAuthToken()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            Models.UserData usrDetails = GetUserDetails();
            string userToken = usrDetails != null ? usrDetails.AuthToken : string.Empty;
            if (userToken == string.Empty)
            {
                SignInLblTxt = "SIGN IN";
            }
            else
            {
                SignInLblTxt = "MY ACCOUNT";
            }
            Utility.SaveTextAsync("--MainPageViewModel.cs Token--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            return userToken;
        }

        /// <summary>
        /// Greets a logged-in user who has a name as "Name!" and everyone else as "Guest!". A
        /// non-guest greeting sets App.IsAuth and shows My Account, but a guest greeting clears
        /// neither; SignOut clears both itself before calling this. Exceptions are logged to
        /// Crashlytics and not rethrown.
        /// </summary>
        public void SetMenuDetails() 
        {
            try
            {               
                 SignInText = (App.LoggedInUser != null && !string.IsNullOrEmpty(App.LoggedInUser.Name) && App.LoggedInUser.IsLoggedIn) ?
                     (App.LoggedInUser.Name + "!"):"Guest!";                

                // The check compares the text, so a logged-in user whose name is exactly "Guest"
                // also gets "Guest!" and is handled as a guest.
                if (SignInText != "Guest!")
                {
                    App.IsAuth = true;
                    IsMyAccountVisible = true;
                }
            }
            catch(Exception e)
            {
                Utility.LogErrorDetails(e);
            }
        }
        /// <summary>
        /// Returns all five sections to the collapsed state: counters at 0, details hidden and
        /// arrows at 180 degrees.
        /// </summary>
        public void CollapseMenu()
        {
            this._ourStoryTempCount = 0;
            this._contactTempCount = 0;
            this._ourRestaurantTempCount = 0;
            this._communityInvolvementTempCount = 0;
            this._promotionsTempCount = 0;

            this.OurStoryDetailsVisible = false;
            this.ContactDetailsVisible = false;
            this.OurRestaurantDetailsVisible = false;
            this.CommunityInvolvementDetailsVisible = false;
            this.PromotionsDetailsVisible = false;
            this.OurStoryToggleImgRotationValue = 180;
            this.ContactToggleImgRotationValue = 180;
            this.OurRestaurantToggleImgRotationValue = 180;
            this.CommunityInvolvementToggleImgRotationValue = 180;
            this.PromotionsDetailsToggleImgRotationValue = 180;
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Builds the landing-page URL with Base64 device info, stores it in App.LinkBaseUrl and
        /// returns it. On failure the error is logged and whatever App.LinkBaseUrl already held is
        /// returned.
        /// </summary>
        private string GetUrl()
        {
            try
            {
                byte[] DeviceInfo = Utility.getDeviceInfo();
                // Unlike CreateNavigationUrl, this targets the NavigateToMobileApp path and adds
                // no notification parameters.
                App.LinkBaseUrl = Constants.LandingPageUrl + "/" + Constants.NavigateToMobileApp + "?appurl=" + Uri.EscapeDataString(Convert.ToBase64String(DeviceInfo));
                Console.WriteLine("LinkBaseUrl :" + App.LinkBaseUrl);
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
            return App.LinkBaseUrl;
        }
        #endregion

        #region properties       
        /// <summary>
        /// Setting this raises WebUri, so a bound web view can load the new address.
        /// </summary>
        public string WebUri
        {
            get
            {
                return webUri;
            }
            set
            {
                webUri = value;
                OnPropertyChanged("WebUri");
            }
        }
        /// <summary>
        /// Also raises ShowWebView so anything bound to it re-reads the value; this setter does not
        /// change showWebView itself.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return isOffLine;
            }
            set
            {
                isOffLine = value;
                OnPropertyChanged("IsOffline");
                OnPropertyChanged("ShowWebView");
            }
        }
        /// <summary>
        /// Raises only its own name; nothing in this class sets it.
        /// </summary>
        public bool IsBadgeCartIconVisible
        {
            get
            {
                return isBadgeCartIconVisible;
            }
            set
            {
                isBadgeCartIconVisible = value;
                OnPropertyChanged("IsBadgeCartIconVisible");
            }
        }
        public bool IsLoaderLaunching
        {
            get
            {
                return isLoaderLaunching;
            }
            set
            {
                isLoaderLaunching = value;
                OnPropertyChanged("IsLoaderLaunching");
            }
        }
        /// <summary>
        /// Like IsOffline, this also raises ShowWebView without changing its stored value.
        /// </summary>
        public bool IsOfflineMenu
        {
            get
            {
                return isOfflineMenu;
            }
            set
            {
                isOfflineMenu = value;
                OnPropertyChanged("IsOfflineMenu");
                OnPropertyChanged("ShowWebView");
            }
        }
        /// <summary>
        /// Starts true and changes only through this setter.
        /// </summary>
        public bool ShowWebView
        {
            get
            {
                return showWebView;
            }
            set
            {
                showWebView = value;
                OnPropertyChanged("ShowWebView");
            }
        }
        public bool IsLaunching
        {
            get
            {
                return isLaunching;
            }
            set
            {
                isLaunching = value;
                OnPropertyChanged("IsLaunching");
            }
        }
        /// <summary>
        /// Set true by SetMenuDetails for a named, logged-in user and false by SignOut.
        /// </summary>
        public bool IsMyAccountVisible {
            get
            {
                return _isMyAccountVisible;
            }
            set
            {
                _isMyAccountVisible = value;
                OnPropertyChanged("IsMyAccountVisible");
            }
        }

        /// <summary>
        /// Holds the greeting computed by SetMenuDetails; UpdateText and SaveUserDetails raise its
        /// change again without recomputing it.
        /// </summary>
        public string SignInText
        {
            get
            {
                return _signInText;
            }

            set
            {
                _signInText = value;
                OnPropertyChanged("SignInText");
            }
        }

        public bool IsCartDataVisible
        {
            get{
                return _isCartDataVisible;
            }
            set{
                _isCartDataVisible = value;
                OnPropertyChanged("IsCartDataVisible");
            }           
        }

        public bool IsCartGridEnabled
        {
            get
            {
                return _isCartGridEnabled;
            }
            set
            {
                _isCartGridEnabled = value;
                OnPropertyChanged("IsCartGridEnabled");
            }
        }

        /// <summary>
        /// Display text rather than a number; the constructor and SignOut reset it to "0".
        /// </summary>
        public string CartCount
        {
            get
            {
                return _cartCount;
            }
            set
            {
                _cartCount = value;
                OnPropertyChanged("CartCount");
            }
        }

        /// <summary>
        /// The constructor and SignOut assign a file name string, which Xamarin.Forms converts
        /// implicitly to a file ImageSource.
        /// </summary>
        public ImageSource CartIcon
        {
            get
            {
                return _cartIcon;
            }
            set{
                _cartIcon = value;
                OnPropertyChanged("CartIcon");
            }
        }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned elsewhere.
        /// </summary>
        public ImageSource MenuBackgroundColorSrc
        {
            get
            {
                return _menuBackgroundColorSrc;
            }
            set
            {
                _menuBackgroundColorSrc = value;
                OnPropertyChanged("MenuBackgroundColorSrc");
            }
        }


        /// <summary>
        /// Formatted display text, not a number; the reset value is "R 0,00".
        /// </summary>
        public string CartTotalAmount
        {
            get
            {
                return _cartTotalAmount;
            }
            set
            {
                _cartTotalAmount = value;
                OnPropertyChanged("CartTotalAmount");
            }
        }

        /// <summary>
        /// Not set by the constructor, so it holds the default zero Thickness until assigned.
        /// </summary>
        public Thickness MyAccountLblMargin
        {
            get
            {
                return _myAccountLblMargin;
            }
            set
            {
                _myAccountLblMargin = value;
                OnPropertyChanged("MyAccountLblMargin");
            }
        }
        public Thickness OrderTrackerLblMargin
        {
            get
            {
                return _orderTrackerLblMargin;
            }
            set
            {
                _orderTrackerLblMargin = value;
                OnPropertyChanged("OrderTrackerLblMargin");
            }
        }

		/// <summary>
		/// Raises SignInText so bindings refresh. It does not call SetMenuDetails, so the text
		/// keeps its last computed value.
		/// </summary>
		public void UpdateText()
        {
            OnPropertyChanged("SignInText");
        }

        /// <summary>
        /// Read-only view of the static App.IsAuth; it raises no change of its own, so bindings see
        /// updates only when they read it again.
        /// </summary>
        public bool IsAuth
        {
            get
            {
                return App.IsAuth;
            }
        }

        public string Temsofuse
        {
            get
            {
                return _temsofuse;
            }

            set
            {
                _temsofuse = value;
                OnPropertyChanged("Temsofuse");
            }
        }
        public string PrivacyPolicy
        {
            get
            {
                return privacyPolicy;
            }

            set
            {
                privacyPolicy = value;
                OnPropertyChanged("PrivacyPolicy");
            }
        }
        public string FAQ
        {
            get
            {
                return faq;
            }

            set
            {
                faq = value;
                OnPropertyChanged("FAQ");
            }
        }

        /// <summary>
        /// Set by GetUserAuthToken to "SIGN IN" or "MY ACCOUNT".
        /// </summary>
        public string SignInLblTxt
        {
            get
            {
                return signInLblTxt;
            }

            set
            {
                signInLblTxt = value;
                OnPropertyChanged("SignInLblTxt");
            }
        }

        /// <summary>
        /// Whether a section's details are shown; CollapseMenu hides all five together.
        /// </summary>
        public bool OurStoryDetailsVisible
        {
            get
            {
                return _ourStoryDetailsVisible;
            }
            set
            {
                _ourStoryDetailsVisible = value;
                OnPropertyChanged("OurStoryDetailsVisible");
            }
        }
        public bool ContactDetailsVisible
        {
            get
            {
                return _contactDetailsVisible;
            }
            set
            {
                _contactDetailsVisible = value;
                OnPropertyChanged("ContactDetailsVisible");
            }
        }
        public bool OurRestaurantDetailsVisible
        {
            get
            {
                return _ourRestaurantDetailsVisible;
            }
            set
            {
                _ourRestaurantDetailsVisible = value;
                OnPropertyChanged("OurRestaurantDetailsVisible");
            }
        }
        public bool CommunityInvolvementDetailsVisible
        {
            get
            {
                return _communityInvolvementDetailsVisible;
            }
            set
            {
                _communityInvolvementDetailsVisible = value;
                OnPropertyChanged("CommunityInvolvementDetailsVisible");
            }
        }
        public bool PromotionsDetailsVisible
        {
            get
            {
                return _promotionsDetailsVisible;
            }
            set
            {
                _promotionsDetailsVisible = value;
                OnPropertyChanged("PromotionsDetailsVisible");
            }
        }

        /// <summary>
        /// Arrow rotation in degrees for a section toggle; 180 is the collapsed value set by the
        /// constructor and CollapseMenu.
        /// </summary>
        public int OurStoryToggleImgRotationValue
        {
            get
            {
                return _ourStoryToggleImgRotationValue;
            }
            set
            {
                _ourStoryToggleImgRotationValue = value;
                OnPropertyChanged("OurStoryToggleImgRotationValue");
            }

        }
        public int ContactToggleImgRotationValue
        {
            get
            {
                return _contactToggleImgRotationValue;
            }
            set
            {
                _contactToggleImgRotationValue = value;
                OnPropertyChanged("ContactToggleImgRotationValue");
            }
        }
        public int OurRestaurantToggleImgRotationValue
        {
            get
            {
                return _ourRestaurantToggleImgRotationValue;
            }
            set
            {
                _ourRestaurantToggleImgRotationValue = value;
                OnPropertyChanged("OurRestaurantToggleImgRotationValue");
            }
        }
        public int CommunityInvolvementToggleImgRotationValue
        {
            get
            {
                return _communityInvolvementToggleImgRotationValue;
            }
            set
            {
                _communityInvolvementToggleImgRotationValue = value;
                OnPropertyChanged("CommunityInvolvementToggleImgRotationValue");
            }
        }
        public int PromotionsDetailsToggleImgRotationValue
        {
            get
            {
                return _promotionsDetailsToggleImgRotationValue;
            }
            set
            {
                _promotionsDetailsToggleImgRotationValue = value;
                OnPropertyChanged("PromotionsDetailsToggleImgRotationValue");
            }
        }

        /// <summary>
        /// Footer tab icon file names; the constructor marks only this tab as active.
        /// </summary>
        public string MenuIcon
        {
            get
            {
                return _menuIcon;
            }
            set
            {
                _menuIcon = value;
                OnPropertyChanged("MenuIcon");
            }
        }

        public string DealsIcon
        {
            get
            {
                return _dealsIcon;
            }
            set
            {
                _dealsIcon = value;
                OnPropertyChanged("DealsIcon");
            }
        }

        public string CartFooterIcon
        {
            get
            {
                return _cartFooterIcon;
            }
            set
            {
                _cartFooterIcon = value;
                OnPropertyChanged("CartFooterIcon");
            }
        }

        public string AccountIcon
        {
            get
            {
                return _accountIcon;
            }
            set
            {
                _accountIcon = value;
                OnPropertyChanged("AccountIcon");
            }
        }

        public string MoreIcon
        {
            get
            {
                return _moreIcon;
            }
            set
            {
                _moreIcon = value;
                OnPropertyChanged("MoreIcon");
            }
        }

        /// <summary>
        /// Footer label styles are not set by the constructor, so they stay null until assigned.
        /// </summary>
        public Style MenuLblStyle
        {
            get
            {
                return _menuLblStyle;
            }
            set
            {
                _menuLblStyle = value;
                OnPropertyChanged("MenuLblStyle");
            }
        }

        public Style DealsLblStyle
        {
            get
            {
                return _dealsLblStyle;
            }
            set
            {
                _dealsLblStyle = value;
                OnPropertyChanged("DealsLblStyle");
            }
        }

        public Style CartFooterLblStyle
        {
            get
            {
                return _cartFooterLblStyle;
            }
            set
            {
                _cartFooterLblStyle = value;
                OnPropertyChanged("CartFooterLblStyle");
            }
        }

        public Style AccountLblStyle
        {
            get
            {
                return _accountLblStyle;
            }
            set
            {
                _accountLblStyle = value;
                OnPropertyChanged("AccountLblStyle");
            }
        }

        public Style MoreLblStyle
        {
            get
            {
                return _moreLblStyle;
            }
            set
            {
                _moreLblStyle = value;
                OnPropertyChanged("MoreLblStyle");
            }
        }

        #region PublicMethods

        /// <summary>
        /// Sets the base User, raises SignInText and stores the user. The greeting is not
        /// recomputed, so it changes only after SetMenuDetails runs against App.LoggedInUser. If
        /// storing fails, the error is logged, but User has already been assigned.
        /// </summary>
        public void SaveUserDetails(UserData user)
        {
            try
            {
                User = user;
                OnPropertyChanged("SignInText");
                repository.StoreUserDetails(user);
            }
            catch(Exception e)
            {
                Utility.LogErrorDetails(e);
            }

        }
        /// <summary>
        /// Reads straight from the repository with no try block, so a store failure reaches the
        /// caller, including the constructor.
        /// </summary>
        public UserData GetUserDetails()
        {
            return repository.FetchUserDetails();
        }
        /// <summary>
        /// Clears only the stored record. App.IsAuth, App.LoggedInUser and the greeting are left as
        /// they are, unlike SignOut.
        /// </summary>
        public void ClearUserDetails()
        {
            try
            {
                repository.ClearUserDetails();
            }catch(Exception e)
            {
                Utility.LogErrorDetails(e);
            }
        }

        /// <summary>
        /// Restores the empty cart display, clears the stored user and the static sign-in state,
        /// hides My Account and then recomputes the greeting, which becomes "Guest!" because
        /// App.LoggedInUser is now null.
        /// </summary>
        public void SignOut()
        {
            try
            {
                CartIcon = "cart.png";
                IsCartDataVisible = true;
                IsCartGridEnabled = false;
                CartCount = "0";
                CartTotalAmount = "R 0,00";
                // If clearing the store throws, the resets below are skipped and only the error is
                // logged; the cart values above are already reset.
                repository.ClearUserDetails();
                IsMyAccountVisible = false;
                App.IsAuth = false;
                App.LoggedInUser = null;
                SetMenuDetails();
            }
            catch(Exception e)
            {
                Utility.LogErrorDetails(e);
            }       
        }
        #endregion
        #endregion
    }
}
