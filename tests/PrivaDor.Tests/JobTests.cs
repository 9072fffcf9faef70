using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Firebase.DynamicLinks;
using Newtonsoft.Json.Linq;
using PrivaDor.CommonHelper;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace PrivaDor.Tests
{
	/// <summary>One test a job of the app, driven through the device as a user would.</summary>
	public class JobTests : AppTest
	{
		internal static string Message(string action, object value) => new JObject { ["action"] = action, ["value"] = JToken.FromObject(value) }.ToString(Newtonsoft.Json.Formatting.None);

		[Fact]
		public void Launch_LoadsTheEntryUrlWithDeviceInfoAndAuthHeader()
		{
			Launch();
			var load = Phone.Log.Single(l => l.StartsWith("webview: load https://orders.example/NavigateToMobileApp?appurl="));
			Assert.EndsWith(" {AuthorizationToken=}", load);
			var info = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(load.Split("appurl=")[1].Split(' ')[0]))));
			Assert.Equal("Android", (string)info["DeviceType"]);
			Assert.Equal("1.0", (string)info["AppVersion"]);
			Assert.True(Logged("analytics: AppLaunched {Price=1}"));
			Assert.True(Phone.Shown(Page.webVw));
		}

		[Fact]
		public void NotificationPrompt_IsAskedOnTheFirstLaunchOnly()
		{
			Launch();
			Assert.Contains(Phone.Dialogs, d => d.Message.StartsWith("Do you want to receive notifications"));
			Do(() => Phone.Press("No"));
			Assert.Empty(Phone.Dialogs);
			Launch(fresh: false);
			Assert.Empty(Phone.Dialogs);
		}

		[Fact]
		public void UpdatePrompt_ShowsForANewerVersion_AndUpdateOpensTheStore()
		{
			Api.LatestVersion = "1.1";
			Started();
			Assert.True(Phone.Shown(Named<Element>("PopupForceUpdate")));
			Assert.False(Phone.Shown(Named<Element>("bottomNavigationaBar")));
			Do(() => Phone.Tap("Update"));
			Assert.Contains("https://play.google.com/store/apps/details?id=com.tormenex.philippines", Phone.Opened);
		}

		[Fact]
		public void PushToken_IsStored_AndSentToTheApiAtTheNextLaunch()
		{
			Started();
			Do(() => Phone.NewToken("token-1"));
			Assert.Empty(Api.Tokens);
			Launch(fresh: false);
			var sent = JObject.Parse(Assert.Single(Api.Tokens));
			Assert.Equal("token-1", (string)sent["firebaseRegistrationId"]);
			Assert.Equal("Android", (string)sent["deviceType"]);
		}

		[Fact]
		public void NotificationTap_OpensItsPage_AtLaunchAndWhileRunning()
		{
			Launch(Notification("https://orders.example/order-tracking/42?tab={1}"));
			Assert.Equal("https://orders.example/order-tracking/42?tab={1}", Url);
			Do(() => Phone.NewIntent(Notification("https://orders.example/order-tracking/43?items=1,2")));
			Assert.True(Logged("webview: load https://orders.example/order-tracking/43?items=1,2 {AuthorizationToken=}"));
			Assert.Equal("TRACKING", Highlighted);
		}

		[Fact]
		public void Links_OpenTheirPage_AtLaunchAndWhileRunning()
		{
			var link = "https://orders.example/menu/for-sharing";
			Launch(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)).PutExtra(FirebaseDynamicLinks.LinkData, link));
			Assert.Equal(link, Url);
			Do(() => Phone.NewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://orders.example/deals"))));
			Assert.Equal("https://orders.example/deals", Url);
		}

		[Fact]
		public void Offline_ShowsTheOfflinePage_RetryWaits_AndReloadsOnceOnline()
		{
			Started();
			Do(() => Phone.SetNetwork(false));
			Assert.True(Phone.Shown(Named<Element>("OffLineMessage")));
			Assert.False(Phone.Shown(Page.webVw));
			Do(() => Phone.Tap("Retry"));
			Assert.NotNull(Phone.Find("Still waiting for network"));
			Do(() => Phone.SetNetwork(true));
			Do(() => Phone.Tap("Retry"));
			Assert.False(Phone.Shown(Named<Element>("OffLineMessage")));
			Assert.True(Phone.Shown(Page.webVw));
			Assert.StartsWith("https://orders.example/NavigateToMobileApp?appurl=", Url);
		}

		[Fact]
		public void BottomBar_OpensEachTab_AndHighlightsIt()
		{
			Started();
			Do(() => Phone.Tap("TRACKING"));
			Assert.Equal(Constants.OrderTrackerUrl, Url);
			Assert.Equal("TRACKING", Highlighted);
			Assert.Equal(Color.FromHex("#c21634"), Named<Label>("Footer_LblCart").TextColor);
			Assert.Equal(Color.FromHex("#cccccc"), Named<Label>("FooterLblMenu").TextColor);
			Do(() => Phone.Tap("ACCOUNT"));
			Assert.Equal(Constants.MyAccountUrl, Url);
			Assert.Equal("ACCOUNT", Highlighted);
			Do(() => Phone.Tap("HOME"));
			Assert.Equal(Constants.NewMenuPageUrl, Url);
			Assert.Equal("HOME", Highlighted);
			Do(() => Phone.Tap("MORE"));
			Assert.True(Phone.Shown(Page.moreGrid));
			Assert.False(Phone.Shown(Page.webVw));
			Assert.Equal("MORE", Highlighted);
		}

		[Fact]
		public void MoreView_ShowsTheBuildVersion_AndOpensItsLinks()
		{
			Started();
			Do(() => Phone.Tap("MORE"));
			Assert.Equal("1.0", ((Label)Phone.Find("BuildVersionNumber")).Text);
			Do(() => Phone.Tap("FAQ"));
			Assert.Equal(Constants.FaqUrl, Url);
			Assert.False(Phone.Shown(Page.moreGrid));
			Assert.True(Phone.Shown(Page.webVw));
		}

		[Fact]
		public void SideMenu_OpensSectionsAndLinks_SignsInAndOut()
		{
			Started();
			Do(() => Phone.Tap("SideMenuIcon"));
			Assert.True(Phone.Shown(Page.menuGrid));
			Assert.Null(Phone.Find("Careers"));
			Do(() => Phone.Tap("OurStoryLbl"));
			Do(() => Phone.Tap("Careers"));
			Assert.Equal("https://orders.example/careers", Url);
			Assert.False(Phone.Shown(Page.menuGrid));

			Do(() => Phone.Tap("SideMenuIcon"));
			Do(() => Phone.Tap("SIGN IN"));
			Assert.Equal("https://orders.example/login", Url);
			Do(() => Phone.PageMessage(Message("UserName", "Ana")));
			Do(() => Phone.Tap("SideMenuIcon"));
			Assert.Equal("Ana!", ((Label)Phone.Find("GuestNameLbl")).Text);
			Do(() => Phone.Tap("MY ACCOUNT"));
			Assert.True(Logged("cookies cleared"));
			Assert.StartsWith("https://orders.example/logout/?appurl=", Url);
			Assert.Null(App.LoggedInUser);
			Assert.Empty(App.DAUtil.RetrieveUserDetails());

			Do(() => Phone.SetNetwork(false));
			Do(() => Phone.Tap("SideMenuIcon"));
			Do(() => Phone.Tap("Our Menu"));
			Assert.NotNull(Phone.Find("OffLineMenuMessage"));
			Assert.False(Phone.Shown(Page.webVw));
		}

		[Fact]
		public void PageMessages_ReachTheAppAndTheAnalytics()
		{
			Started();
			Do(() => Phone.PageMessage(Message("UserName", "Ana")));
			Assert.Equal("Ana", App.DAUtil.RetrieveUserDetails().Single().Name);
			Do(() => Phone.PageMessage(Message("SignOut", true)));
			Assert.Empty(App.DAUtil.RetrieveUserDetails());
			Assert.Equal("Guest!", ViewModel.SignInText);
			Do(() => Phone.PageMessage(Message("UserId", "u-7")));
			Do(() => Phone.PageMessage(Message("CartCount", "3;450.00")));
			Assert.Equal("3", ViewModel.CartCount);
			Assert.True(ViewModel.IsBadgeCartIconVisible);
			Do(() => Phone.PageMessage(Message("Redirect", "Home")));
			Assert.Equal(Constants.LandingPageUrl, Url);
			Do(() => Phone.PageMessage(Message("OpenInApp", "https://orders.example/menu")));
			Do(() => Phone.PageMessage(Message("StoreUrl", "https://maps.example/store/1")));
			Assert.Contains("https://maps.example/store/1", Phone.Opened);
			Do(() => Phone.PageMessage(Message("StoreUrl", "not a url")));
			Assert.Single(Phone.Opened);
			Do(() => Phone.PageMessage(Message("complete_registration", "email")));
			Do(() => Phone.PageMessage(Message("customEvent", "viewed_menu")));
			var item = new { contentData = "Bucket", contentId = "b1", contentType = "product", currency = "PHP", Price = "99" };
			Do(() => Phone.PageMessage(Message("add_to_cart", item)));
			Do(() => Phone.PageMessage(Message("view_content", item)));
			Do(() => Phone.PageMessage(Message("Initiate_Checkout", new { contentData = "Bucket", contentId = "b1", contentType = "product", numItems = "2", paymentInfoAvailable = "1", currency = "PHP", totalPrice = "198" })));
			Do(() => Phone.PageMessage(Message("Purchase", new { purchaseAmount = "198", currency = "PHP" })));
			Assert.True(Logged("braze: user u-7"));
			Assert.True(Logged("braze: event viewed_menu"));
			Assert.True(Logged("braze: event addedtocart"));
			Assert.True(LoggedStart("facebook: fb_mobile_complete_registration {fb_mobile_complete_registration=email}"));
			Assert.True(LoggedStart("facebook: fb_mobile_add_to_cart 99 {"));
			Assert.True(LoggedStart("facebook: fb_mobile_content_view 99 {"));
			Assert.True(LoggedStart("facebook: fb_mobile_initiated_checkout 198 {"));
			Assert.True(Logged("facebook: purchase 198 PHP"));
			Assert.True(Logged("analytics: Purchase {Price=198}"));
		}

		[Fact]
		public void RatingPrompt_AfterAPurchase_RatingOpensTheStore()
		{
			Started();
			Do(() => Phone.PageMessage(Message("Purchase", new { purchaseAmount = "198", currency = "PHP" })));
			Assert.Contains(Phone.Dialogs, d => d.Rate != null);
			Do(() => Phone.Rate(5));
			Assert.Contains(Phone.Opened, o => o.Contains("market://details?id=com.tormenex.philippines"));
			Assert.DoesNotContain(Phone.Dialogs, d => d.Rate != null);
		}

		[Fact]
		public void BackButton_WalksThePageHistory_ClosesTheMoreView_AndLeavesOnTheSecondPress()
		{
			Started();
			Do(() => Phone.Tap("TRACKING"));
			Do(() => Phone.Tap("ACCOUNT"));
			Do(() => Phone.Back());
			Assert.Equal(Constants.OrderTrackerUrl, Url);
			Assert.Equal("TRACKING", Highlighted);
			Do(() => Phone.Tap("MORE"));
			Do(() => Phone.Back());
			Assert.False(Phone.Shown(Page.moreGrid));
			Assert.True(Phone.Shown(Page.webVw));

			Started();
			Do(() => Phone.Back());
			Assert.True(Logged("toast: " + Constants.WarningMessage));
			Assert.NotNull(Phone.Current);
			Do(() => Phone.Back());
			Assert.Null(Phone.Current);
		}

		[Fact]
		public void PageLoading_ShowsThenHidesTheLoader_AndShowsTheWebViewOnceLoaded()
		{
			Started();
			Do(() => Phone.Tap("MORE"));
			Assert.False(Phone.Shown(Page.webVw));
			var loader = new List<bool>();
			ViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "IsLoaderLaunching") loader.Add(ViewModel.IsLoaderLaunching); };
			Do(() => Phone.NewIntent(Notification("https://orders.example/order-tracking/9")));
			Assert.Equal(new[] { true, false }, loader);
			Assert.False(Phone.Shown(Named<Element>("LoadingScreen")));
			Assert.True(Phone.Shown(Page.webVw));
		}

		[Fact]
		public void FileUpload_HandsThePickedFileToThePage_OrNothingWhenCancelled()
		{
			Started();
			Do(() => Phone.Upload());
			Assert.True(LoggedStart("open for result 1: Intent { android.intent.action.CHOOSER"));
			Do(() => Phone.Pick("/sdcard/Download/menu.jpg"));
			Assert.True(Logged("page got file: [file:///sdcard/Download/menu.jpg]"));
			Do(() => Phone.Upload());
			Do(() => Phone.Pick(null));
			Assert.True(Logged("page got file: null"));
		}

		[Fact]
		public void Location_AsksForPermission_ThenToTurnLocationOn()
		{
			Launch(setup: () => Phone.LocationOn = false);
			Do(() => Phone.Press("Yes"));
			Assert.NotNull(Phone.PermissionPrompt);
			Do(() => Phone.Answer(true));
			Assert.Contains(Phone.Dialogs, d => d.Message.Contains("turn on device location"));
			Do(() => Phone.Press("OK"));
			Assert.True(Phone.LocationOn);
		}

		[Fact]
		public void NotificationsTurnedOff_LogsUnsubscribedOnce()
		{
			const string unsubscribed = "analytics: Unsubscribed Notification {}";
			Launch();
			Assert.False(Logged(unsubscribed));
			Launch(fresh: false, setup: () => Phone.NotificationsOn = false);
			Assert.True(Logged(unsubscribed));
			Launch(fresh: false, setup: () => Phone.NotificationsOn = false);
			Assert.False(Logged(unsubscribed));
		}
	}
}
