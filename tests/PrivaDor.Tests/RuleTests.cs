/*
 * Drives the app through the AppTest base and the Phone helper, then asserts on what Phone
 * recorded: dialogs, log lines, the current Url, the highlighted tab and whether the app was
 * killed. Each test first calls Started() or Launch() so the app and the local Api exist before
 * any action, and runs UI actions through Do. Log counts are taken before and after an action,
 * because startup may already have written matching lines.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Android.Preferences;
using Newtonsoft.Json.Linq;
using PrivaDor.CommonHelper;
using PrivaDor.DAL;
using PrivaDor.DAL.Tables;
using PrivaDor.Manager;
using PrivaDor.Models;
using PrivaDor.Utilities;
using Stubs;
using Xunit;
using static PrivaDor.Tests.JobTests;

namespace PrivaDor.Tests
{
	/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
	public class RuleTests : AppTest
	{
		/// <summary>
		/// True when any recorded dialog carries a rating request. Tests clear Phone.Dialogs
		/// between checks so an earlier prompt is not counted again.
		/// </summary>
		static bool RatingShown() => Phone.Dialogs.Any(d => d.Rate != null);

		/// <summary>
		/// Counts exact matches only, so a line logged twice counts 2. Tests use this where "logged
		/// at least once" could not show a repeat.
		/// </summary>
		static int Count(string line) => Phone.Log.Count(l => l == line);

		/// <summary>
		/// IDataService that echoes the request path, so a GET to /api/menu yields "menu of
		/// /api/menu" with no network, and every post succeeds.
		/// </summary>
		class MenuService : IDataService
		{
			public Task<string> GetAsync(Uri uriValue) => Task.FromResult("menu of " + uriValue.AbsolutePath);
			public Task<bool> PostAsync(Uri uriValue, HttpContent content) => Task.FromResult(true);
		}

		[Fact]
		public void RatingPrompt_OnTheFirstPurchase_EveryFifth_AndAfter180Days()
		{
			Started();
			// Six prompts in a row must give true, four falses, then true: the first call prompts
			// and the sixth, five after it, prompts again. Dialogs are cleared after each call so
			// each element reflects only its own call.
			var shown = Enumerable.Range(0, 6).Select(i =>
			{
				Do(() => Activity.RatingPopUpShow());
				bool rating = RatingShown();
				Phone.Dialogs.Clear();
				return rating;
			}).ToArray();
			Assert.Equal(new[] { true, false, false, false, false, true }, shown);
			// The seventh call shows nothing. Backdating FirstLaunchDate by 181 days then makes
			// the next call prompt, so the age rule works apart from the count.
			Do(() => Activity.RatingPopUpShow());
			Assert.False(RatingShown());
			PreferenceManager.GetDefaultSharedPreferences(Activity).Edit().PutString("FirstLaunchDate", DateTime.Now.AddDays(-181).ToString()).Commit();
			Do(() => Activity.RatingPopUpShow());
			Assert.True(RatingShown());
		}

		[Fact]
		public async Task VersionCheck_NewerSameOlder_AndApiDown()
		{
			Started();
			// With app version 1.0 (the version asserted in the navigation test), 1.1 and 1.0.1
			// count as newer while 1.0 and 0.9 do not. After Api.Dispose the check must yield
			// false rather than throw.
			Api.LatestVersion = "1.1";
			Assert.True(await Utility.IsNewVersionAvailable());
			Api.LatestVersion = "1.0.1";
			Assert.True(await Utility.IsNewVersionAvailable());
			Api.LatestVersion = "1.0";
			Assert.False(await Utility.IsNewVersionAvailable());
			Api.LatestVersion = "0.9";
			Assert.False(await Utility.IsNewVersionAvailable());
			Api.Dispose();
			Assert.False(await Utility.IsNewVersionAvailable());
		}

		[Fact]
		public async Task MenuManager_AnErrorStatusAndAnUnreachableHost_AreLoggedNotThrown()
		{
			Started();
			var manager = DependencyProvider.Instance.GetMenuManager;
			// Baseline of crashlytics lines. The unknown endpoint must return null and add exactly
			// one line.
			int errors = Phone.Log.Count(l => l.StartsWith("crashlytics: "));
			Assert.Null(await manager.GetVersionFromService(Api.BaseUrl + "/api/unknown"));
			Assert.Equal(errors + 1, Phone.Log.Count(l => l.StartsWith("crashlytics: ")));
			Assert.Equal("menu of /api/menu", await new GetMenuManager(new MenuService()).GetDataFromService());
			// PostAsync reports the response as a bool: true for the auth token URL, false for an
			// unknown path.
			Assert.True(await new DataService().PostAsync(new Uri(Constants.AuthTokenPostUrl), new StringContent("{}")));
			Assert.False(await new DataService().PostAsync(new Uri(Api.BaseUrl + "/api/unknown"), new StringContent("{}")));
			// With the Api gone, SendTokenDataToService must not throw and must log one more
			// error, for baseline plus 2.
			Api.Dispose();
			await manager.SendTokenDataToService("token-1");
			Assert.Equal(errors + 2, Phone.Log.Count(l => l.StartsWith("crashlytics: ")));
		}

		[Fact]
		public void DataAccess_KeepsOneRow_InsertedThenUpdatedThenDeleted()
		{
			Launch();
			var db = App.DAUtil;
			// Each Save replaces the stored row. Two saves leave one row holding the second value,
			// and Delete leaves none; menus and notification permission keep a single row the same
			// way.
			db.SaveFireBaseDetails(new AuthTokenPostRequest { firebaseRegistrationId = "token-1" });
			db.SaveFireBaseDetails(new AuthTokenPostRequest { firebaseRegistrationId = "token-2" });
			Assert.Equal("token-2", Assert.Single(db.RetrieveFireBaseDetails()).firebaseRegistrationId);
			db.DeleteFireBaseDetails();
			Assert.Empty(db.RetrieveFireBaseDetails());
			db.SaveUserDetails(new UserData { Name = "Ana" });
			db.SaveUserDetails(new UserData { Name = "Ben" });
			Assert.Equal("Ben", Assert.Single(db.RetrieveUserDetails()).Name);
			db.DeleteUserDetails();
			Assert.Empty(db.RetrieveUserDetails());
			db.SaveMenu(new MenuList { MenuItems = "Bucket" });
			db.SaveMenu(new MenuList { MenuItems = "Burger" });
			Assert.Equal("Burger", Assert.Single(db.GetAllMenus()).MenuItems);
			db.SaveNotificationPermission(new NotificationPermission { HasAllowedNotification = false });
			Assert.False(Assert.Single(db.GetNotificationPermission()).HasAllowedNotification);
		}

		[Fact]
		public void NavigationUrl_BothForms_CarryTheDeviceInfo()
		{
			Launch();
			App.FireBaseIdValue = "token-1";
			// The {1} placeholder and the &from=push inside returnUrl must survive encoding, so
			// parsing the query gives back the three arguments unchanged.
			var url = Utility.CreateNavigationUrl("2", "https://orders.example/order-tracking/1?tab={1}&from=push", "9");
			Assert.StartsWith("https://orders.example/notification-redirect?appurl=", url);
			var query = HttpUtility.ParseQueryString(new Uri(url).Query);
			Assert.Equal(new[] { "2", "https://orders.example/order-tracking/1?tab={1}&from=push", "9" }, new[] { query["pnType"], query["returnUrl"], query["multicastId"] });
			// With only the deep-link argument, the raw parameter is appended after & and no
			// pnType is added.
			var deepLink = Utility.CreateNavigationUrl(deelinkParam: "promo=5");
			Assert.EndsWith("&promo=5", deepLink);
			Assert.DoesNotContain("pnType", deepLink);
			// appurl holds Base64 of UTF-8 JSON describing the device.
			var info = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(query["appurl"])));
			Assert.Equal("token-1", (string)info["FirebaseToken"]);
			Assert.Equal("1.0", (string)info["AppVersion"]);
			Assert.Equal("Android", (string)info["DeviceType"]);
			Assert.Equal(16, ((string)info["DeviceId"]).Length);
			var culture = CultureInfo.CurrentCulture;
			// Under en-GB, 4 March must come back as 4 March, not 3 April. The previous culture is
			// restored in finally so later tests are unaffected.
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			var march4 = new DateTime(2026, 3, 4, 10, 0, 0);
			try { Assert.Equal(march4, Utility.ConvertToLocaleDateTime(march4)); }
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void Unsubscribed_IsLoggedOnlyWhenNotificationsTurnOff()
		{
			const string unsubscribed = "analytics: Unsubscribed Notification {}";
			Launch(setup: () => Phone.NotificationsOn = false);
			Assert.Equal(1, Count(unsubscribed));
			// Only a change from on to off logs the event. The false right after the off launch
			// and the two trues add nothing; the final false, following true, logs the second
			// event.
			Utility.LogUserUnsubscribed(false);
			Utility.LogUserUnsubscribed(true);
			Utility.LogUserUnsubscribed(true);
			Assert.Equal(1, Count(unsubscribed));
			Utility.LogUserUnsubscribed(false);
			Assert.Equal(2, Count(unsubscribed));
		}

		[Fact]
		public void WebViewActions_Reload_ClearCache_SessionTimeOut_AndANotificationUrlWithTheAuthHeader()
		{
			Started();
			var web = Page.webVw;
			// Tapping TRACKING first puts the order tracker URL in the web view for Reload to
			// reuse.
			Do(() => Phone.Tap("TRACKING"));
			Do(() => web.CallNativeMethod(Constants.Reload));
			Assert.True(Logged("webview: reload " + Constants.OrderTrackerUrl));
			// Set beforehand so ClearCache can be seen resetting it as well as clearing cookies.
			App.IsAuth = true;
			Do(() => web.CallNativeMethod(Constants.ClearCache));
			Assert.True(Logged("cookies cleared"));
			Assert.False(App.IsAuth);
			Do(() => web.CallNativeMethod(Constants.SessionTimeOut));
			Assert.Equal(Constants.LandingPageUrl, Url);
			App.AuthToken = "abc";
			// The target URL follows a comma and is loaded with the current AuthToken as an
			// AuthorizationToken header.
			Do(() => web.CallNativeMethod(Constants.PushNotification + ",https://orders.example/order-tracking/5"));
			Assert.True(Logged("webview: load https://orders.example/order-tracking/5 {AuthorizationToken=abc}"));
		}

		[Fact]
		public void GoBack_WalksBackFromDeeperPages_AndLeavesOnTheSecondPressAtTheTop()
		{
			Started();
			var web = Page.webVw;
			// Below the menu, GoBack leads to NavigateToMobileApp. At the menu, the first GoBack
			// only warns and the second kills the app.
			Do(() => web.CallNativeMethod("https://orders.example/menu/for-sharing"));
			Do(() => web.CallNativeMethod(Constants.GoBack));
			Assert.StartsWith("https://orders.example/NavigateToMobileApp", Url);
			Do(() => web.CallNativeMethod(Constants.MenuUrl));
			Do(() => web.CallNativeMethod(Constants.GoBack));
			Assert.True(Logged("toast: " + Constants.WarningMessage));
			Assert.False(Phone.Killed);
			Do(() => web.CallNativeMethod(Constants.GoBack));
			Assert.True(Phone.Killed);
		}

		[Fact]
		public void BackButton_SubmittedOrderGoesToTheMenu_AccountKeepsItsTab_LoginAsksTwice()
		{
			Started();
			var web = Page.webVw;
			Do(() => Phone.Tap("ACCOUNT"));
			Do(() => Phone.Tap("TRACKING"));
			// Back returns to the account page and restores its tab. After SubmitOrder, Back goes
			// to the menu with HOME highlighted; on sign-in it only warns and stays.
			Do(() => Phone.Back());
			Assert.Equal(Constants.MyAccountUrl, Url);
			Assert.Equal("ACCOUNT", Highlighted);
			Do(() => web.CallNativeMethod("https://orders.example/checkout/SubmitOrder"));
			Do(() => Phone.Back());
			Assert.Equal("https://orders.example/menu/for-sharing", Url);
			Assert.Equal("HOME", Highlighted);
			Do(() => web.CallNativeMethod(Constants.LandingPageUrl + Constants.SignInUrl));
			Do(() => Phone.Back());
			Assert.True(Logged("toast: " + Constants.WarningMessage));
			Assert.Equal(Constants.LandingPageUrl + Constants.SignInUrl, Url);
		}

		[Fact]
		public void PageMessages_ParseTheirValues()
		{
			Started();
			// The count is the part before the semicolon, and 0 hides the badge. A value without a
			// semicolon ("7") is ignored.
			Do(() => Phone.PageMessage(Message("CartCount", "2;100")));
			Do(() => Phone.PageMessage(Message("CartCount", "0;0")));
			Assert.Equal("0", ViewModel.CartCount);
			Assert.False(ViewModel.IsBadgeCartIconVisible);
			Do(() => Phone.PageMessage(Message("CartCount", "7")));
			Assert.Equal("0", ViewModel.CartCount);
			Do(() => Phone.PageMessage(Message("Redirect", "Checkout")));
			Assert.Equal("TRACKING", Highlighted);
			Assert.False(ViewModel.IsCartDataVisible);
			// A non-numeric amount logs an error and skips the facebook purchase event, but the
			// rating prompt still shows.
			Do(() => Phone.PageMessage(Message("Purchase", new { purchaseAmount = "lots", currency = "PHP" })));
			Assert.True(LoggedStart("crashlytics: "));
			Assert.False(LoggedStart("facebook: purchase"));
			Assert.True(RatingShown());
		}
	}
}
