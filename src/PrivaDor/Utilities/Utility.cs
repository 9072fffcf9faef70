/*
 * Static helpers for the Android app. They compare a remote version with App.AppVersion, build
 * device-info JSON that is Base64-encoded into landing-page URLs, store the Firebase registration
 * record through App.DAUtil, clear WebView cookies and cache, and log to Firebase Analytics,
 * Crashlytics and Facebook App Events. Most entry points first pass a trace string with a
 * millisecond timestamp to SaveTextAsync. The version check and the token upload both go through
 * DependencyProvider's shared menu manager.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Firebase.Crashlytics;
using Java.Lang;
using Java.Math;
using Java.Util;
using PrivaDor.CommonHelper;
using PrivaDor.DAL.Tables;
using PrivaDor.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Facebook.AppEvents;
using Xamarin.Forms;

namespace PrivaDor.Utilities
{
    public class Utility
    {
        /// <summary>
        /// Returns false without checking anything; IsNewVersionAvailable does the actual
        /// comparison.
        /// </summary>
        public static bool NeedUpdate()
        {
            bool isAvailable = false;
            return isAvailable;
        }

        /// <summary>
        /// Fetches the server's version JSON for OS type "Android" through the shared menu manager
        /// and returns true only when App.AppVersion is strictly lower. Any exception, including a
        /// malformed version string, is logged to Crashlytics and the result stays false.
        /// </summary>
        public static async Task<bool> IsNewVersionAvailable()
        {
            bool isAvailable = false;
            try
            {
                var OsType = "Android";
                // System.Version needs at least two parts, so a bare major number gets ".0"
                // appended: "5" becomes 5.0, while "5.1" is used as is.
                Version ToVersion(string value) => new Version(value.Contains(".") ? value : value + ".0");
                Version version = ToVersion(App.AppVersion);
                Console.WriteLine("App version " + version.ToString());
                var url = string.Format(Constants.ForceUpdateUrl, OsType);
                var responseObject = await DependencyProvider.Instance.GetMenuManager.GetVersionFromService(url);
                // A null or empty response skips the comparison and leaves the result false.
                if (responseObject != null && Convert.ToString(responseObject) != "")
                {
                    OsVersion objOsType = JsonConvert.DeserializeObject<OsVersion>(responseObject.ToString());
                    Console.WriteLine("DB version " + objOsType.Version);
                    // Version compares part by part, so app 1.9 against server 1.10 gives true
                    // because 9 < 10, where a string comparison would not. A null server version
                    // throws inside ToVersion and ends in the catch.
                    if (version < ToVersion(objOsType?.Version))
                    {
                        isAvailable = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogErrorDetails(ex);
            }
            return isAvailable;
        }

        /// <summary>
        /// Serializes a DeviceData snapshot to JSON and returns its UTF-8 bytes. The snapshot holds
        /// ANDROID_ID from Settings.Secure, the fixed type "Android", the current time,
        /// App.AppVersion and App.FireBaseIdValue. CreateNavigationUrl and MainPageViewModel.GetUrl
        /// Base64-encode these bytes into the appurl query value.
        /// </summary>
        public static byte[] getDeviceInfo()
        {
            SaveTextAsync("--Utility in getDeviceInfo()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            string json = JsonConvert.SerializeObject(
                new DeviceData
                {
                    DeviceId = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId),
                    DeviceType = "Android",
                    CurrentTimeStamp = Utility.ConvertToLocaleDateTime(DateTime.Now).ToString(),
                    AppVersion = App.AppVersion,
                    FirebaseToken = App.FireBaseIdValue
                });
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Round-trips the value through an invariant-culture string and parses it back, which
        /// drops sub-second ticks (10:15:30.789 comes back as 10:15:30) and leaves Kind
        /// Unspecified. If parsing fails, the input is returned unchanged.
        /// </summary>
        public static DateTime ConvertToLocaleDateTime(DateTime date)
        {
            try
            {
                return DateTime.Parse(date.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return date;
            }
        }

        /// <summary>
        /// Builds the registration record for the given token and hands it to App.DAUtil for
        /// storage; UserEmailAddress is left null.
        /// </summary>
        public static void SaveFireBaseDetails(string FireBaseId)
        {
            SaveTextAsync("--Utility in SaveFireBaseDetails--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            AuthTokenPostRequest fireBaseData = GetAuthtokenPostRequest(FireBaseId);
            App.DAUtil.SaveFireBaseDetails(fireBaseData);
        }


        /// <summary>
        /// Returns the first stored registration record, or null when the store returns null or an
        /// empty list. Finding a record also sets App.IsAuth to true as a side effect.
        /// </summary>
        public static AuthTokenPostRequest FetchFireBaseDetails()
        {
            SaveTextAsync("--Utility in FetchFireBaseDetails()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            AuthTokenPostRequest fireBaseData = null;

            List<AuthTokenPostRequest> storedFireData = App.DAUtil.RetrieveFireBaseDetails();

            if (storedFireData != null)
            {
                if (storedFireData.Count > 0)
                {
                    fireBaseData = storedFireData[0];
                    App.IsAuth = true;
                }
            }

            return fireBaseData;
        }

        /// <summary>
        /// Uploads the token through the shared menu manager. Exceptions stop here and are not
        /// rethrown or logged, so the returned task completes normally either way.
        /// </summary>
        public static async Task SendTokenDataToServiceAsync(string token)
        {
            try
            {
                SaveTextAsync("--Utility in SendTokenDataToServiceAsync()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                await DependencyProvider.Instance.GetMenuManager.SendTokenDataToService(token);

            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills only the device id from ANDROID_ID, the given token and the type "Android"; Id
        /// stays 0 and UserEmailAddress stays null.
        /// </summary>
        public static AuthTokenPostRequest GetAuthtokenPostRequest(string token)
        {
            SaveTextAsync("--Utility in GetAuthtokenPostRequest()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            AuthTokenPostRequest authTokenPostRequestObj = new AuthTokenPostRequest();

            authTokenPostRequestObj.mobileDeviceId = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
            authTokenPostRequestObj.firebaseRegistrationId = token;
            authTokenPostRequestObj.deviceType = "Android";

            return authTokenPostRequestObj;
        }

        /// <summary>
        /// Removes every cookie in the shared WebView CookieManager, not only those for strUri, and
        /// then clears the WebView cache on the main thread. API 21 and later use RemoveAllCookies
        /// with no callback; older versions use the synchronous RemoveAllCookie.
        /// </summary>
        public static void DeleteAllAndroidCookies(string strUri, Context contextAndroid)
        {
            SaveTextAsync("--Utility in DeleteAllAndroidCookies() for Android--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            CookieManager cookieManager = CookieManager.Instance;
            string strCookie = cookieManager.GetCookie(strUri);

            // Cookies are removed only when HasCookies reports some, but the cache is cleared in
            // every case.
            if (cookieManager.HasCookies)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    cookieManager.RemoveAllCookies(null);
                }
                else
                {
                    cookieManager.RemoveAllCookie();
                }
            }

            // The WebView is created on the UI thread. ClearCache applies to the app's shared
            // WebView cache, so clearing it through this throwaway view affects every WebView in
            // the app.
            Device.BeginInvokeOnMainThread(() =>
            {
                var wv = new global::Android.Webkit.WebView(contextAndroid);//Webview reference here
                wv.ClearCache(true);

            });
        }


        /// <summary>
        /// Saves the new notification permission, then logs "Unsubscribed Notification" only when
        /// permission is now denied and either no earlier flag could be read or the first stored
        /// flag differs. For example, stored true with isAllowed false logs the event, and stored
        /// false with isAllowed false does not.
        /// </summary>
        public static void LogUserUnsubscribed(bool isAllowed)
        {
            SaveTextAsync("--Utility in LogUserUnsubscribed()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            // Read before saving so the comparison uses the earlier state.
            var prevVal = GetFlagFromDb();

            App.DAUtil.SaveNotificationPermission(new NotificationPermission { HasAllowedNotification = isAllowed });

            if (prevVal != null && prevVal.Count > 0)
            {
                if (!isAllowed)
                {
                    if (prevVal[0].HasAllowedNotification != isAllowed)
                    {
                        LogEvent("Unsubscribed Notification");
                    }
                }
            }
            else
            {
                if (!isAllowed)
                {
                    LogEvent("Unsubscribed Notification");
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the read fails; LogUserUnsubscribed treats that as
        /// having no previous value.
        /// </summary>
        private static List<NotificationPermission> GetFlagFromDb()
        {
            try
            {
                return App.DAUtil.GetNotificationPermission();
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends an event to Firebase Analytics; a non-empty param is attached under the key
        /// "Price". Exceptions, such as one from an uninitialised App.FirebaseAppAnalytics, are
        /// written to the console and not rethrown.
        /// </summary>
        public static void LogEvent(string eventName, string param = "")
        {
            try
            {
                Bundle analyticsData = new Bundle();

                if (!string.IsNullOrEmpty(param))
                {
                    analyticsData.PutString("Price", param);
                }

                App.FirebaseAppAnalytics.LogEvent(eventName, analyticsData);

                System.Console.WriteLine("Firebase Purchase Event Called" + eventName, analyticsData);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Event logged:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds the push-notification redirect URL on the landing page, with the Base64 device
        /// info as appurl. A non-blank deelinkParam is appended unescaped after "&amp;" and
        /// replaces the three notification parameters. Otherwise pnType, returnUrl and multicastId
        /// are each percent-escaped under their Constants keys, and empty values still appear as
        /// "key=".
        /// </summary>
        public static string CreateNavigationUrl(string pnType = "", string returnUrl = "", string multicastId = "", string deelinkParam = "")
        {
            string redirectUrl = string.Empty;
            if (!string.IsNullOrWhiteSpace(deelinkParam))
            {
                // Base64 text can contain +, / and =, so it is escaped to keep the query value
                // intact.
                redirectUrl = Constants.LandingPageUrl + "/" + Constants.PushNotificationRedirect
                                + "?appurl=" + Uri.EscapeDataString(Convert.ToBase64String(getDeviceInfo())) + "&" + deelinkParam;
            }
            else
            {
                redirectUrl = Constants.LandingPageUrl + "/" + Constants.PushNotificationRedirect
                        + "?appurl=" + Uri.EscapeDataString(Convert.ToBase64String(getDeviceInfo())) + "&" + Constants.PnType
                        + "=" + Uri.EscapeDataString(pnType) + "&" + Constants.ReturnUrl + "="
                        + Uri.EscapeDataString(returnUrl) + "&" + Constants.MulticastId + "=" + Uri.EscapeDataString(multicastId);

            }
            SaveTextAsync("--Utility in CreateNavigationUrl()--" + redirectUrl + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
            return redirectUrl;
        }

        /// <summary>
        /// Writes the exception, converted to a Java Throwable's text, as a Crashlytics log message
        /// rather than recording it as its own non-fatal report.
        /// </summary>
        public static void LogErrorDetails(System.Exception ex)
        {
            FirebaseCrashlytics.Instance.Log(Throwable.FromException(ex).ToString());
        }

        /// <summary>
        /// Returns the text after the last occurrence of a, or "" when a is absent or ends the
        /// value. For example, After("a/b/c", "/") gives "c" (last "/" at 3, substring from 4), and
        /// After("a/b/", "/") gives "".
        /// </summary>
        public static string After(string value, string a)
        {
            int posA = value.LastIndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            int adjustedPosA = posA + a.Length;
            if (adjustedPosA >= value.Length)
            {
                return "";
            }
            return value.Substring(adjustedPosA);
        }

        /// <summary>
        /// Receives the trace messages built across this class and MainPageViewModel; as written it
        /// does nothing with them.
        /// </summary>
        public static async void SaveTextAsync(string content)
        {
        }

        /// <summary>
        /// Works like ConvertToLocaleDateTime, but an explicit pattern keeps milliseconds, so
        /// 10:15:30.7891234 becomes 10:15:30.789. Kind becomes Unspecified, and the input is
        /// returned unchanged if parsing fails.
        /// </summary>
        public static DateTime ConvertToLocaleDateTimeWithMilliseconds(DateTime date)
        {
            try
            {
                return DateTime.Parse(date.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return date;
            }
        }

        /// <summary>
        /// Truncates to whole milliseconds without a string round trip and keeps the original Kind;
        /// 10:15:30.7891234 gives 10:15:30.789.
        /// </summary>
        public static DateTime ToMillisecondPrecision(DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, d.Millisecond, d.Kind);
        }

        /// <summary>
        /// Logs Facebook's complete-registration event. The registration method is stored under a
        /// key equal to the event name, and each call creates a new AppEventsLogger.
        /// </summary>
        public static void LogCompleteRegistrationEvent(string registrationMethod)
        {
            var eventName = "fb_mobile_complete_registration";
            var eventValues = new Bundle();
            eventValues.PutString(eventName, registrationMethod);

            var logger = AppEventsLogger.NewLogger(global::Android.App.Application.Context);
            logger.LogEvent(eventName, eventValues);
        }

        /// <summary>
        /// Logs a content-view event with price as the value to sum. contentData is stored under
        /// the event's own name as its key, next to the content id, type and currency.
        /// </summary>
        public static void LogViewContentEvent(string contentData, string contentID, string contentType, string currency, double price)
        {
            var paramValue = new Bundle();
            paramValue.PutString("fb_mobile_content_view", contentData);
            paramValue.PutString("fb_content_id", contentID);
            paramValue.PutString("fb_content_type", contentType);
            paramValue.PutString("fb_currency", currency);

            var logger = AppEventsLogger.NewLogger(global::Android.App.Application.Context);
            logger.LogEvent("fb_mobile_content_view", price, paramValue);
        }

        /// <summary>
        /// Currency.GetInstance throws for an unknown code, and this method catches nothing, unlike
        /// LogEvent. BigDecimal.ValueOf uses the double's shortest text form, so 19.99 stays 19.99.
        /// </summary>
        public static void LogPurchaseEvent(double purchaseAmount, string currency)
        {
            var logger = AppEventsLogger.NewLogger(global::Android.App.Application.Context);

            // convert to BigDecimal, currency has to be an ISO 4217 currency code
            logger.LogPurchase(BigDecimal.ValueOf(purchaseAmount),
                Currency.GetInstance(currency));
        }

        /// <summary>
        /// Uses the same parameter bundle as LogViewContentEvent, including the content-view key
        /// for contentData, but logs the add-to-cart event with price as the value.
        /// </summary>
        public static void LogAddToCartEvent(string contentData, string contentID, string contentType, string currency, double price)
        {
            var paramValue = new Bundle();
            paramValue.PutString("fb_mobile_content_view", contentData);
            paramValue.PutString("fb_content_id", contentID);
            paramValue.PutString("fb_content_type", contentType);
            paramValue.PutString("fb_currency", currency);

            var logger = AppEventsLogger.NewLogger(global::Android.App.Application.Context);
            logger.LogEvent("fb_mobile_add_to_cart", price, paramValue);
        }

        /// <summary>
        /// Adds the item count and paymentInfoAvailable as ints to the same content fields, then
        /// logs the initiated-checkout event with totalPrice as the value; paymentInfoAvailable is
        /// passed through exactly as the caller gives it.
        /// </summary>
        public static void LogInitiateCheckoutEvent(string contentData, string contentID, string contentType,
    int numItems, int paymentInfoAvailable, string currency, double totalPrice)
        {
            var paramValue = new Bundle();
            paramValue.PutString("fb_mobile_content_view", contentData);
            paramValue.PutString("fb_content_id", contentID);
            paramValue.PutString("fb_content_type", contentType);
            paramValue.PutInt("fb_num_items", numItems);
            paramValue.PutInt("fb_payment_info_available", paymentInfoAvailable);
            paramValue.PutString("fb_currency", currency);

            var logger = AppEventsLogger.NewLogger(global::Android.App.Application.Context);
            logger.LogEvent("fb_mobile_initiated_checkout", totalPrice, paramValue);
        }


    }
}
