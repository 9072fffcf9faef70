/*
 * Holds fixed site addresses, relative paths for the side menu, message names for web view
 * actions, notification extra keys, and the API endpoints. The API endpoints are computed
 * properties rather than constants. Each read checks PRIVADOR_API_URL, so setting that variable
 * before any call points every endpoint at another server. When the variable is unset, they use a
 * built-in default host.
 */
using System;

namespace PrivaDor.CommonHelper
{
    public static class Constants
    {
        #region Site
        public const string LandingPageUrl = "https://orders.example";
        public const string HomeUrl = "https://orders.example/home";
        public const string MenuUrl = "https://orders.example/menu";
        /// <summary>
        /// This holds the same address as MenuUrl.
        /// </summary>
        public const string NewMenuPageUrl = "https://orders.example/menu";
        public const string OrderTrackerUrl = "https://orders.example/order-tracking";
        public const string MyAccountUrl = "https://orders.example/myaccount";
        public const string CouponUrl = "https://orders.example/deals";
        /// <summary>
        /// Sign-in and sign-out are paths with a leading slash and no host, unlike the full
        /// addresses above.
        /// </summary>
        public const string SignInUrl = "/login";
        public const string SignOutUrl = "/logout";
        /// <summary>
        /// Unlike the other site entries, this one has neither a host nor a leading slash.
        /// </summary>
        public const string PushNotificationRedirect = "notification-redirect";
        #endregion

        #region Side menu
        /// <summary>
        /// Every entry in this region is a slash-led path with no host, except the four social
        /// addresses below.
        /// </summary>
        public const string AboutTORMENEXUrl = "/about-us";
        public const string CareersUrl = "/careers";
        public const string OurBlogUrl = "/blog";
        public const string OurTasteUrl = "/our-taste";
        public const string DigitalGiftCardsUrl = "/gift-cards";
        public const string FranchiseeUrl = "/franchising";
        public const string ContactUsUrl = "/contact-us";
        /// <summary>
        /// The social entries are full addresses on other hosts, not paths on the site.
        /// </summary>
        public const string FacebookUrl = "https://facebook.example/tormenexph";
        public const string TwitterUrl = "https://twitter.example/tormenexph";
        public const string YoutubeUrl = "https://youtube.example/tormenexph";
        public const string InstagramUrl = "https://instagram.example/tormenexph";
        public const string TORMENEXListensUrl = "/tormenex-listens";
        public const string RestuarantsUrl = "/restaurants";
        public const string TermsConditionsUrl = "/terms-and-conditions";
        public const string PrivacyPolicyUrl = "/privacy-policy";
        public const string AddHopeUrl = "/add-hope";
        public const string MiniCricketUrl = "/mini-cricket";
        #endregion

        #region More view
        /// <summary>
        /// These are full addresses on the site host. Several of them lead to the same pages as the
        /// side menu paths, such as careers, franchising, terms and privacy.
        /// </summary>
        public const string WhoweareUrl = "https://orders.example/who-we-are";
        public const string FindaTORMENEXUrl = "https://orders.example/restaurants";
        public const string CareersMenuUrl = "https://orders.example/careers";
        public const string FranchisingUrl = "https://orders.example/franchising";
        public const string PartyPackageUrl = "https://orders.example/party-packages";
        public const string SendFeedbackUrl = "https://orders.example/feedback";
        public const string FaqUrl = "https://orders.example/faq";
        public const string DisclaimerUrl = "https://orders.example/disclaimer";
        public const string TermsAndConditionsUrl = "https://orders.example/terms-and-conditions";
        public const string PrivacyPolicyMenuUrl = "https://orders.example/privacy-policy";
        #endregion

        #region Web view actions
        /// <summary>
        /// Each action value is the same text as its constant's name.
        /// </summary>
        public const string PushNotification = "PushNotification";
        public const string Reload = "Reload";
        public const string ClearCache = "ClearCache";
        public const string SessionTimeOut = "SessionTimeOut";
        public const string GoBack = "GoBack";
        public const string NavigateToMobileApp = "NavigateToMobileApp";
        /// <summary>
        /// This is user-facing text, not an action name, despite sitting in this region.
        /// </summary>
        public const string WarningMessage = "Press back again to exit";
        #endregion

        #region Notification keys
        /// <summary>
        /// These keys name the intent extras that carry a push notification's type, target URL and
        /// multicast id.
        /// </summary>
        public const string PnType = "pnType";
        public const string ReturnUrl = "returnUrl";
        public const string MulticastId = "multicastId";
        #endregion

        #region Service
        /// <summary>
        /// If the variable holds a base B, ServiceBaseUrl is B + "/api/menu" and AuthTokenPostUrl
        /// is B + "/api/devicetoken".
        /// </summary>
        public static string ApiBaseUrl => Environment.GetEnvironmentVariable("PRIVADOR_API_URL") ?? "https://api.orders.example";
        public static string ServiceBaseUrl => ApiBaseUrl + "/api/menu";
        /// <summary>
        /// The {0} is a composite-format placeholder that is filled with the OS type in the osType
        /// query.
        /// </summary>
        public static string ForceUpdateUrl => ApiBaseUrl + "/api/version?osType={0}";
        public static string AuthTokenPostUrl => ApiBaseUrl + "/api/devicetoken";
        #endregion
    }
}
