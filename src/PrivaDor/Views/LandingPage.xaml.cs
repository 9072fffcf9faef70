/*
 * Runs a hybrid web view as the app's main screen and keeps a native footer bar, a slide-in menu
 * panel and a slide-in "more" panel in step with whatever page the web view shows. The constructor
 * builds the view model, queues creation of the two overlay panels on the main thread, subscribes
 * to MessagingCenter topics and registers a callback that parses JSON strings sent from the web
 * page. That callback picks a branch by substring and updates login state, the cart badge,
 * analytics events or navigation. Footer tap handlers refresh network reachability, mark one
 * footer tab active and the others inactive, then load a URL into the web view. The back button
 * walks the shared App.stack_NavStack of visited URLs and reloads the new top entry, with a
 * two-press exit at the root.
 */
using Com.Appboy;
using PrivaDor.CommonHelper;
using PrivaDor.CustomControls;
using PrivaDor.Droid;
using PrivaDor.Models;
using PrivaDor.Utilities;
using PrivaDor.ViewModels;
using Newtonsoft.Json.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Forms.Device;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
using Task = System.Threading.Tasks.Task;

namespace PrivaDor.Views
{
	public partial class LandingPage : ContentPage
	{
		/// <summary>
		/// Public alias of the XAML-declared hybridWebView, assigned in the constructor so outside
		/// code reaches the same control instance.
		/// </summary>
		public CustomControls.HybridWebView webVw;
		/// <summary>
		/// Created inside a main-thread callback queued by the constructor, so it is null until
		/// that callback has run; MenuClicked dereferences it directly.
		/// </summary>
		public MenuPage menuGrid;
		/// <summary>
		/// Also created in the queued constructor callback; MoreIconTapped, SignOut,
		/// PushNotificationClick, the tap handlers and the back button all dereference it without
		/// waiting for that callback.
		/// </summary>
		public MoreView moreGrid;
		MainPageViewModel vm;
		/// <summary>
		/// Set by AccountIconTapped; while it is true, a UserName message from the page skips the
		/// login update and the reset of the footer to the menu tab.
		/// </summary>
		public bool isAccountTapped = false;
		/// <summary>
		/// Set by TrackingIconTapped and PushNotificationClick; it blocks the UserName branch the
		/// same way isAccountTapped does.
		/// </summary>
		public bool isTrackTapped = false;

		/// <summary>
		/// Cached reachability result, refreshed by each footer tap and by the two offline
		/// messages; the ShowWebView handler reads it to decide whether to reveal the web view.
		/// </summary>
		bool isOnline = true;

		public LandingPage()
		{
			InitializeComponent();

			// Keeps page content inside the iOS safe-area insets; other platforms ignore this
			// setting.
			On<iOS>().SetUseSafeArea(true);

			// Initial footer state: the menu label gets the black style (active) and every other
			// label gets grey.
			vm = new MainPageViewModel(Navigation);
			vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
			vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			// All XAML bindings, including the footer icons and visibility flags, resolve against
			// this single view model; later handlers reassign the same instance.
			BindingContext = vm;
			webVw = hybridWebView;
			// Hides the navigation bar so the page's own footer is the only navigation chrome.
			NavigationPage.SetHasNavigationBar(this, false);

			// Overlay creation is posted to the main-thread queue rather than run inline, so the
			// panels may not exist yet when the constructor returns.
			Device.BeginInvokeOnMainThread(async () =>
			{
				moreGrid = new MoreView();
				// Both panels go into row 0 after the XAML children, so they draw above the web
				// view; the menu is added second and sits on top if both are visible.
				RootGrid.Children.Add(moreGrid);
				Grid.SetRow(moreGrid, 0);

				// Each panel starts hidden and shifted one screen width to the left, so the later
				// TranslateTo(0, …) calls slide it in from the left edge.
				moreGrid.IsVisible = false;
				moreGrid.TranslationX = -App.ScreenWidth;

				menuGrid = new MenuPage();
				RootGrid.Children.Add(menuGrid);
				Grid.SetRow(menuGrid, 0);

				menuGrid.IsVisible = false;
				menuGrid.TranslationX = -App.ScreenWidth;

			});

			// Subscriptions must exist before the ShowOffLineScreen send below, because
			// MessagingCenter delivers only to subscribers already registered at send time.
			SubscribeForAction();

			// The platform IDeviceState service decides reachability; the result is broadcast so
			// this page's own ShowOffLineScreen handler either shows the offline view or reloads
			// the web view.
			isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
			if (!isOnline)
			{
				MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
			}
			else
			{
				MessagingCenter.Send<string>("N", "ShowOffLineScreen");
			}

			// When a newer app version is reported, the force-update popup is shown and the bottom
			// navigation bar is hidden, which leaves Updateversion_clicked as the main visible
			// action.
			Device.BeginInvokeOnMainThread(async () =>
			{
				var Updateversion = await Utility.IsNewVersionAvailable();
				if (Updateversion == true)
				{
					PopupForceUpdate.IsVisible = true;
					bottomNavigationaBar.IsVisible = false;
				}
			});
			Console.WriteLine("JS Event1 =");
			// Each message from the page is parsed as a JObject, and a branch is chosen by a
			// case-sensitive data.Contains test on the whole raw text. The tests run in the order
			// below and the first match wins, so a customEvent whose value text contains "UserId"
			// is handled by the UserId branch. A parse error or an exception in a branch without
			// its own try reaches the outer catch and is only written to the console.
			hybridWebView.RegisterAction(async data =>
			{
				try
				{
					JObject receivedData = null;
					if (!String.IsNullOrEmpty(data))
					{
						receivedData = JObject.Parse(data);
						Console.WriteLine("JS Event =" + data);
						// The payload's "value" property carries the user name; an empty name, or
						// either tap flag being set, skips the whole update.
						if (data.Contains("UserName"))
						{
							JProperty value = receivedData.Property("value");
							if (value != null)
							{
								var userName = value.Value.ToString();

								if (!string.IsNullOrEmpty(userName) && isTrackTapped != true && isAccountTapped != true)
								{
									// UpdateText runs first because it replaces App.LoggedInUser
									// with a new UserData; SaveName then finds it non-null and
									// persists it. Only the footer icons switch to the menu tab
									// here, and the label styles are left as they were.
									Device.BeginInvokeOnMainThread(() =>
									{
										UpdateText(userName);
										SaveName(userName);
										this.vm.SetMenuDetails();
										this.vm.MenuIcon = "menu_active.png";
										this.vm.DealsIcon = "coupon_normal.png";
										this.vm.CartFooterIcon = "tracking_normal.png";
										this.vm.AccountIcon = "account_normal.png";
										this.vm.MoreIcon = "more_normal.png";
										isAccountTapped = false;
										isTrackTapped = false;
									});
								}
							}
						}
						else if (data.Contains("SignOut"))
						{
							JProperty value = receivedData.Property("value");

							if (value != null)
							{
								// The cast throws for a non-boolean value, which the outer catch
								// handles. For true and for false alike, IsSignedOut is sent; the
								// flag itself only reaches the log.
								var IsSignout = (bool)value.Value;
								Utility.SaveTextAsync("--SharingPage.xaml.cs Constants.JsResponse.SignOut--" + IsSignout + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());

								// This page's IsSignedOut subscriber calls SignOut.
								MessagingCenter.Send<string>("Y", "IsSignedOut");
							}
						}
						else if (data.Contains("UserId"))
						{
							JProperty value = receivedData.Property("value");
							if (value != null)
							{
								var userId = value.Value.ToString();

								// The user is switched in the Appboy (Braze) SDK only when
								// MainActivity.brazecontext has been set.
								if (MainActivity.brazecontext != null)
								{
									Appboy.GetInstance(MainActivity.brazecontext).ChangeUser(userId);
								}
							}
						}
						else if (data.Contains("CartCount"))
						{
							JProperty value = receivedData.Property("value");
							if (value != null)
							{
								// The value must be a string whose fields are separated by ';';
								// only the first field is used, and only when there are at least
								// two fields.
								var valuecartcount = (string)value.Value;

								// Worked examples: "3;x" sets CartCount "3" and shows the badge;
								// "0;x" sets "0" and hides it; "5" with no separator is ignored
								// and leaves the old count.
								var valuesplitter = valuecartcount.Split(';');
								if (valuesplitter != null && valuesplitter.Length > 1)
								{
									vm.CartCount = valuesplitter[0];
									if (vm.CartCount == "0")
									{
										vm.IsBadgeCartIconVisible = false;
									}
									else
									{
										vm.IsBadgeCartIconVisible = true;
									}
								}
							}
						}
						else if (data.Contains("Redirect") && !data.Contains("DealsRedirection"))
						{
							JProperty value = receivedData.Property("value");

							if (value != null)
							{
								// "Home" shows cart data and reloads the landing URL; "Checkout"
								// hides cart data and moves the footer to the tracking tab through
								// CartSelected; any other value does nothing.
								var currentPage = (string)value.Value;

								if (!string.IsNullOrEmpty(currentPage) && currentPage == "Home")
								{
									this.vm.IsCartDataVisible = true;
									hybridWebView.CallNativeMethod(Constants.LandingPageUrl);
								}
								else if (!string.IsNullOrEmpty(currentPage) && currentPage == "Checkout")
								{
									vm.IsCartDataVisible = false;
									CartSelected();
								}
							}
						}
						else if (data.Contains("OpenInApp"))
						{
							JProperty value = receivedData.Property("value");
							if (value != null)
							{
								// The URL is only written to the text log, once here and once from
								// the main thread; no navigation happens.
								var url = value.Value.ToString();
								Utility.SaveTextAsync("--SharingPage.xaml.cs Constants.JsResponse.OpenInApp--" + url + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
								Device.BeginInvokeOnMainThread(() =>
								{
									Utility.SaveTextAsync("--SharingPage.xaml.cs Constants.JsResponse.OpenInApp--" + url + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
								});
							}
						}
						else if (data.Contains("complete_registration"))
						{
							// Registration data is passed on as the value's string form; any
							// failure is logged and not rethrown.
							try
							{
								JProperty value = receivedData.Property("value");
								if (value != null)
								{
									Utility.LogCompleteRegistrationEvent(value.Value.ToString());
								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
							}
						}
						else if (data.Contains("customEvent"))
						{
							try
							{
								// The value text becomes the Appboy custom event name; exceptions
								// from the SDK call are caught and logged.
								JProperty value = receivedData.Property("value");
								if (value != null)
								{

									var EventName = value.Value.ToString();

									Appboy.GetInstance(MainActivity.brazecontext).LogCustomEvent(EventName);
								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
							}
						}
						else if (data.Contains("add_to_cart"))
						{
							try
							{
								// The "addedtocart" custom event is logged before the payload is
								// parsed, so it is recorded even when the details below fail.
								Appboy.GetInstance(MainActivity.brazecontext).LogCustomEvent("addedtocart");
								JProperty value = receivedData.Property("value");
								JObject valueContent = null;
								if (value != null)
								{
									// The value is itself a JSON string and is parsed a second
									// time. Each of contentData, contentId, contentType, currency
									// and Price must be present: a missing one makes Property
									// return null, the .Value access throws, and the catch skips
									// LogAddToCartEvent.
									valueContent = JObject.Parse(value.Value.ToString());
								}
								string _contentId = null;
								string _contentType = null;
								string _currency = null;
								double _price = 0;
								if (valueContent != null)
								{
									string _contentData = valueContent.Property("contentData").Value.ToString();
									_contentId = valueContent.Property("contentId").Value.ToString();
									_contentType = valueContent.Property("contentType").Value.ToString();
									_currency = valueContent.Property("currency").Value.ToString();
									_price = Convert.ToDouble(valueContent.Property("Price").Value.ToString());

									Utility.LogAddToCartEvent(_contentData, _contentId, _contentType, _currency, _price);
								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
							}
						}
						else if (data.Contains("StoreUrl"))
						{
							// The value must be an absolute URI; a relative or malformed string
							// makes the Uri constructor throw, and only the message is written to
							// the console.
							JProperty value = receivedData.Property("value");

							try
							{
								if (value != null)
								{
									// The URI is opened through the platform's external handler on
									// the main thread, outside the web view.
									var mapUrl = new Uri(value.Value.ToString());
									Device.BeginInvokeOnMainThread(() =>
									{
										Device.OpenUri(mapUrl);
									});
								}
							}
							catch (Exception ex)
							{
								Console.WriteLine("mapurl3:" + ex.Message);
							}

						}
						else if (data.Contains("view_content"))
						{
							// Same payload shape and field requirements as add_to_cart, but no
							// Appboy custom event is logged first.
							try
							{
								JProperty value = receivedData.Property("value");
								JObject valueContent = null;
								if (value != null)
								{
									valueContent = JObject.Parse(value.Value.ToString());
								}
								string _contentId = null;
								string _contentType = null;
								string _currency = null;
								double _price = 0;
								if (valueContent != null)
								{
									string _contentData = valueContent.Property("contentData").Value.ToString();
									_contentId = valueContent.Property("contentId").Value.ToString();
									_contentType = valueContent.Property("contentType").Value.ToString();
									_currency = valueContent.Property("currency").Value.ToString();
									_price = Convert.ToDouble(valueContent.Property("Price").Value.ToString());

									Utility.LogViewContentEvent(_contentData, _contentId, _contentType, _currency, _price);
								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
							}
						}
						else if (data.Contains("Initiate_Checkout"))
						{
							// The Initiate_Checkout payload adds numItems and paymentInfoAvailable
							// and uses totalPrice in place of Price.
							try
							{
								JProperty value = receivedData.Property("value");
								JObject valueContent = null;
								if (value != null)
								{
									valueContent = JObject.Parse(value.Value.ToString());
								}
								string _contentId = null;
								string _contentType = null;
								int _numItems = 0;
								int _paymentInfoAvailable = 0;
								string _currency = null;
								double _totalPrice = 0;
								if (valueContent != null)
								{
									string _contentData = valueContent.Property("contentData").Value.ToString();
									_contentId = valueContent.Property("contentId").Value.ToString();
									_contentType = valueContent.Property("contentType").Value.ToString();
									// Convert.ToInt32 accepts "2" but throws on "2.0", so a
									// fractional count skips the checkout event through the catch.
									_numItems = Convert.ToInt32(valueContent.Property("numItems").Value.ToString());
									_paymentInfoAvailable = Convert.ToInt32(valueContent.Property("paymentInfoAvailable").Value.ToString());
									_currency = valueContent.Property("currency").Value.ToString();
									_totalPrice = Convert.ToDouble(valueContent.Property("totalPrice").Value.ToString());

									Utility.LogInitiateCheckoutEvent(_contentData, _contentId, _contentType, _numItems, _paymentInfoAvailable, _currency, _totalPrice);
								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
							}
						}
						else if (data.Contains("Purchase"))
						{
							try
							{
								// A rating-dialog request goes out before the payload is parsed,
								// so a malformed Purchase message still triggers it.
								MessagingCenter.Send<string>("MainActivity", "ShowRatingDialog");

								JProperty value = receivedData.Property("value");
								JObject valueContent = null;
								if (value != null)
								{
									valueContent = JObject.Parse(value.Value.ToString());
								}
								double _paymentAmount = 0;
								string _currency = null;
								if (valueContent != null)
								{
									// purchaseAmount and currency are both required; the amount is
									// logged twice, once as a purchase event and once as a generic
									// "Purchase" event carrying the amount as text.
									_paymentAmount = Convert.ToDouble(valueContent.Property("purchaseAmount").Value.ToString());
									_currency = valueContent.Property("currency").Value.ToString();

									Utility.LogPurchaseEvent(_paymentAmount, _currency);
									Utility.LogEvent("Purchase", _paymentAmount.ToString());
									Console.WriteLine("Order Success");

								}
							}
							catch (Exception ex)
							{
								Utility.LogErrorDetails(ex);
								Console.WriteLine("Order Fail");
							}
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("JS Event =" + ex.Message);
				}
			});
		}

		/// <summary>
		/// Empty override: nothing is refreshed when the page reappears, because all setup happens
		/// in the constructor.
		/// </summary>
		protected override void OnAppearing()
		{
		}

		/// <summary>
		/// Updates the name on the current global user if one exists, then persists it through the
		/// view model.
		/// </summary>
		public void SaveName(string name)
		{
			if (App.LoggedInUser != null)
			{
				App.LoggedInUser.Name = name;
				App.LoggedInUser.IsLoggedIn = true;
			}
			// When App.LoggedInUser is null, that null is still handed to vm.SaveUserDetails.
			vm.SaveUserDetails(App.LoggedInUser);
		}

		/// <summary>
		/// Marks the app authenticated and raises change notifications so bound sign-in text and
		/// auth-dependent views refresh. Exceptions are logged, not rethrown.
		/// </summary>
		public void UpdateText(string name)
		{
			try
			{
				App.IsAuth = true;
				// A fresh UserData replaces any previous user object, so only Name and IsLoggedIn
				// carry values afterwards.
				App.LoggedInUser = new UserData();
				App.LoggedInUser.Name = name;
				App.LoggedInUser.IsLoggedIn = true;
				vm.UpdateText();
				vm.OnPropertyChanged("SignInText");
				vm.OnPropertyChanged("IsAuth");
			}
			catch(Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Every subscription uses this page as the subscriber and a string payload; most handlers
		/// act only on "Y" and ignore any other value.
		/// </summary>
		private void SubscribeForAction()
		{
			
			try
			{
				// "Y" switches the whole app into offline mode and shows the offline view in place
				// of the web view and launch screen.
				MessagingCenter.Subscribe<string>(this, "ShowOffLineScreen", (flag) =>
				{

					if (flag.ToString() == "Y")
					{
						App.isOfflineMode = true;
						Console.WriteLine("Entering show offline screen");
						isOnline = false;
						vm.IsOffline = true;
						vm.IsOfflineMenu = false;
						vm.ShowWebView = false;
						vm.IsLaunching = false;
					}
					else if (flag.ToString() == "N")
					{
						// The "N" branch leaves App.isOfflineMode and vm.IsOffline unchanged;
						// vm.IsOffline is cleared later by the ShowWebView message when isOnline
						// is true.
						Utility.SaveTextAsync("--SharingPage.xaml.cs SubscribeForAction() flag.ToString() == N--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
						Console.WriteLine("Entering not show offline screen");
						isOnline = true;
						Device.BeginInvokeOnMainThread(() =>
						{
							Utility.SaveTextAsync("--SharingPage.xaml.cs SubscribeForAction() flag.ToString() == N Device.BeginInvokeOnMainThread(()--" + hybridWebView.Uri + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
							// The reload of the current Uri is skipped when
							// App.IsDynamicLinkClicked is true, leaving the web view where the
							// dynamic-link handler sent it.
							if (App.IsDynamicLinkClicked == false)
							{
								hybridWebView.CallNativeMethod(hybridWebView.Uri);
							}
						});

					}
				});

				// Offline-menu variant of the message above, sent by LogoClicked; it shows the
				// offline menu view instead of the plain offline view.
				MessagingCenter.Subscribe<string>(this, "ShowOffLineMenuScreen", (flag) =>
				{

					if (flag.ToString() == "Y")
					{
						App.isOfflineMode = true;
						Console.WriteLine("Entering show offline menu screen");

						isOnline = false;
						vm.IsOffline = false;
						vm.IsOfflineMenu = true;
						vm.ShowWebView = false;
						vm.IsLaunching = false;
						BindingContext = vm;

					}
					else if (flag.ToString() == "N")
					{
						Console.WriteLine("Entering not show offline screen");

						isOnline = true;
						Device.BeginInvokeOnMainThread(() =>
						{
							hybridWebView.CallNativeMethod(hybridWebView.Uri);
						});

					}
				});


				// Only the text "true" acts: the launch state is cleared right away, and the web
				// view is revealed on the main thread only when isOnline is true.
				MessagingCenter.Subscribe<string>(this, "ShowWebView", (message) =>
				{

					if (message.ToString() == "true")
					{
						vm.IsLaunching = false;
						Device.BeginInvokeOnMainThread(() =>
						{
							Utility.SaveTextAsync("--SharingPage in Device.BeginInvokeOnMainThread(()--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
							Console.WriteLine("Online check:," + isOnline.ToString());
							if (isOnline)
							{
								vm.ShowWebView = true;
								vm.IsOffline = false;
								vm.IsOfflineMenu = false;

								// A pending QR dynamic link is loaded once here and then consumed
								// by clearing App.IsFromQR; OpenDynamicLinkRedirectUrl sets that
								// flag when the link came from the listener.
								if (App.IsFromQR == true && App.DynamicLinkForAndroid != null)
								{
									hybridWebView.Uri = App.DynamicLinkForAndroid;
									hybridWebView.CallNativeMethod(App.DynamicLinkForAndroid);
									App.IsFromQR = false;
								}
							}
						});

					}
				});

				// Any payload other than "Y" is ignored.
				MessagingCenter.Subscribe<string>(this, "IsSignedOut", (flag) =>
				{

					if (flag.ToString() == "Y")
					{
						SignOut();
					}
				});
				//customloader
				MessagingCenter.Subscribe<string>(this, "CustomLoaderShow", (flag) =>
				{
					// Show and hide are separate topics, and each acts only on "Y".
					if (flag.ToString() == "Y")
					{
						vm.IsLoaderLaunching = true;
					}
				});

				MessagingCenter.Subscribe<string>(this, "CustomLoaderHide", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.IsLoaderLaunching = false;
					}
				});

				// The SignIn, MenuPage and TrackerPage topics only restyle the footer, making one
				// tab black and active; they do not navigate.
				MessagingCenter.Subscribe<string>(this, "SignIn", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.MenuIcon = "menu_normal.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_normal.png";
						vm.AccountIcon = "account_active.png";
						vm.MoreIcon = "more_normal.png";
						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					}
				});

				MessagingCenter.Subscribe<string>(this, "MenuPage", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.MenuIcon = "menu_active.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_normal.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";
						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					}
				});

				MessagingCenter.Subscribe<string>(this, "TrackerPage", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.MenuIcon = "menu_normal.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_active.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";
						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					}
				});

				// These two handlers also set IsCartDataVisible before restyling the footer.
				MessagingCenter.Subscribe<string>(this, "IsMenuSelected", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.IsCartDataVisible = true;
						vm.MenuIcon = "menu_active.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_normal.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";

						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						BindingContext = vm;
					}
				});

				MessagingCenter.Subscribe<string>(this, "IsDealsSelected", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						vm.IsCartDataVisible = true;
						vm.MenuIcon = "menu_normal.png";
						vm.DealsIcon = "coupon_active.png";
						vm.CartFooterIcon = "tracking_normal.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";

						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						BindingContext = vm;
					}
				});

				// Reuses CartSelected, so the footer moves to the tracking tab.
				MessagingCenter.Subscribe<string>(this, "IsCartSelected", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						CartSelected();
					}
				});

				// Only makes cart data visible; the footer is left as it is.
				MessagingCenter.Subscribe<string>(this, "IsStoreSelection", (flag) =>
				{
					if (flag.ToString() == "Y")
					{
						this.vm.IsCartDataVisible = true;
						BindingContext = vm;
					}
				});

				// The link is stored and IsDynamicLinkClicked is set before the empty check, so
				// even an empty message suppresses the reload in the ShowOffLineScreen "N"
				// handler.
				MessagingCenter.Subscribe<string>(this, "OpenDynamicLinkRedirectUrl", async (message) =>
				{
					App.DynamicLinkForAndroid = message;
					App.IsDynamicLinkClicked = true;
					Console.WriteLine("OpenDynamicLinkRedirectUrl msg");
					if (!string.IsNullOrEmpty(message))
					{
						Console.WriteLine("OpenDynamicLinkRedirectUrl " + message);
						if (moreGrid!=null)
							moreGrid.IsVisible = false;

						// A link from the listener first loads App.LinkBaseUrl and sets IsFromQR;
						// the stored link itself is loaded later by the ShowWebView handler.
						if (App.IsDynamicLinkFromListener == true)
						{
							App.IsFromQR = true;
							App.IsDynamicLinkFromListener = false;
							hybridWebView.Uri = App.LinkBaseUrl;
							hybridWebView.CallNativeMethod(hybridWebView.Uri);

						}
						else
						{
							// Any other link is loaded directly.
							hybridWebView.CallNativeMethod(message);
						}
               		}
				});

				// The more panel is hidden even for an empty message. A non-empty message selects
				// the tracking tab, sets isTrackTapped so later UserName messages leave the footer
				// alone, and loads the message as a URL.
				MessagingCenter.Subscribe<string>(this, "PushNotificationClick", async (message) =>
				{
					Console.WriteLine("PushNotificationClick msg");

					moreGrid.IsVisible = false;

					if (!string.IsNullOrEmpty(message))
					{
						vm.MenuIcon = "menu_normal.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_active.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";

						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						isTrackTapped = true;

						Console.WriteLine("PushNotificationClick " + message);

						this.hybridWebView.CallNativeMethod(message);
					}
				});
			}
			catch (Exception ex)
			{ Utility.LogErrorDetails(ex); }
		}

		#region Click Events
		/// <summary>
		/// Moves the footer to the tracking tab and rebinds the page to the same view model; it
		/// neither navigates nor checks the network.
		/// </summary>
		private void CartSelected()
		{
			vm.MenuIcon = "menu_normal.png";
			vm.DealsIcon = "coupon_normal.png";
			vm.CartFooterIcon = "tracking_active.png";
			vm.AccountIcon = "account_normal.png";
			vm.MoreIcon = "more_normal.png";
			vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
			vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.BindingContext = vm;
		}

		/// <summary>
		/// Signs out through the view model, then rebinds the page and the more panel, which must
		/// already exist.
		/// </summary>
		public void SignOut()
		{
			this.vm.SignOut();
			this.BindingContext = vm;
			this.moreGrid.BindingContext = vm;
		}

		/// <summary>
		/// Offline sends ShowOffLineScreen; online only hides cart data and loads nothing.
		/// </summary>
		void CartIconClicked(object sender, EventArgs e)
		{
			isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
			if (!isOnline)
			{
				MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
			}
			else
			{
				vm.IsCartDataVisible = false;
			}
		}

		/// <summary>
		/// Offline uses the offline-menu variant; online shows cart data and reloads the landing
		/// URL.
		/// </summary>
		void LogoClicked(object sender, EventArgs e)
		{
			isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
			if (!isOnline)
			{
				MessagingCenter.Send<string>("Y", "ShowOffLineMenuScreen");
			}
			else
			{
				vm.IsCartDataVisible = true;
				hybridWebView.CallNativeMethod(Constants.LandingPageUrl);
			}
		}

		/// <summary>
		/// The footer state is set before the reachability check, so the tracking tab shows as
		/// active even when the offline screen appears.
		/// </summary>
		void TrackingIconTapped(object sender, EventArgs e)
		{
			try
			{
				isTrackTapped = true;
				vm.MenuIcon = "menu_normal.png";
				vm.DealsIcon = "coupon_normal.png";
				vm.CartFooterIcon = "tracking_active.png";
				vm.AccountIcon = "account_normal.png";
				vm.MoreIcon = "more_normal.png";
				vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
				vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				// Reachability is re-read on every tap, so isOnline reflects the latest network
				// state rather than the value cached at startup.
				isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
				if (!isOnline)
				{
					MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
				}
				else
				{
					moreGrid.IsVisible = false;
					vm.ShowWebView = true;
					vm.IsCartDataVisible = false;
					BindingContext = vm;

					// Both branches load the order tracker; the push-notification branch also
					// stores it as the web view's Uri, so later reloads of hybridWebView.Uri
					// return to it.
					if (App.IsLinkFromPushNotification == true)
					{
						hybridWebView.Uri = Constants.OrderTrackerUrl;
						hybridWebView.CallNativeMethod(hybridWebView.Uri);
					}
					else
					{
						hybridWebView.CallNativeMethod(Constants.OrderTrackerUrl);
					}
				}
			}
			catch (Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Same pattern as TrackingIconTapped but for the menu tab and NewMenuPageUrl; it does not
		/// set a tap flag.
		/// </summary>
		void MenuIconTapped(object sender, EventArgs e)
		{
			try
			{
				vm.MenuIcon = "menu_active.png";
				vm.DealsIcon = "coupon_normal.png";
				vm.CartFooterIcon = "tracking_normal.png";
				vm.AccountIcon = "account_normal.png";
				vm.MoreIcon = "more_normal.png";

				vm.IsCartDataVisible = true;
				vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
				vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];

				isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
				if (!isOnline)
				{
					MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
				}
				else
				{
					moreGrid.IsVisible = false;
					vm.ShowWebView = true;

					BindingContext = vm;

					if (App.IsLinkFromPushNotification == true)
					{
						hybridWebView.Uri = Constants.NewMenuPageUrl;
						hybridWebView.CallNativeMethod(hybridWebView.Uri);
					}
					else
					{
						hybridWebView.CallNativeMethod(Constants.NewMenuPageUrl);
					}
				}
			}
			catch (Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Account-tab variant; it sets isAccountTapped and loads MyAccountUrl, storing it as the
		/// Uri when the app came from a push notification.
		/// </summary>
		void AccountIconTapped(object sender, EventArgs e)
		{
			try
			{
				isAccountTapped = true;
				vm.MenuIcon = "menu_normal.png";
				vm.DealsIcon = "coupon_normal.png";
				vm.CartFooterIcon = "tracking_normal.png";
				vm.AccountIcon = "account_active.png";
				vm.MoreIcon = "more_normal.png";

				vm.IsCartDataVisible = true;
				vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
				vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
				if (!isOnline)
				{
					MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
				}
				else
				{
					moreGrid.IsVisible = false;
					vm.ShowWebView = true;
					BindingContext = vm;


					// click on account button
					if (App.IsLinkFromPushNotification == true)
					{
						hybridWebView.Uri = Constants.MyAccountUrl;
						hybridWebView.CallNativeMethod(hybridWebView.Uri);
					}
					else
					{
						hybridWebView.CallNativeMethod(Constants.MyAccountUrl);
					}
				}
			}
			catch (Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Coupon-tab variant; it always loads CouponUrl directly and never updates the stored Uri.
		/// </summary>
		void CouponIconTapped(object sender, EventArgs e)
		{
			try
			{
				vm.MenuIcon = "menu_normal.png";
				vm.DealsIcon = "coupon_active.png";
				vm.CartFooterIcon = "tracking_normal.png";
				vm.AccountIcon = "account_normal.png";
				vm.MoreIcon = "more_normal.png";

				vm.IsCartDataVisible = true;
				vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
				vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];

				isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
				if (!isOnline)
				{
					MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
				}
				else
				{
					moreGrid.IsVisible = false;
					vm.ShowWebView = true;
					BindingContext = vm;

					// Loads CouponUrl without changing hybridWebView.Uri, so later reloads of the
					// Uri go to the previously stored page.
					hybridWebView.CallNativeMethod(Constants.CouponUrl);
				}
			}
			catch (Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Unlike the other tabs this loads no URL: online, it hides the web view and slides the
		/// more panel in.
		/// </summary>
		async void MoreIconTapped(object sender, EventArgs e)
		{
			try
			{
				vm.MenuIcon = "menu_normal.png";
				vm.DealsIcon = "coupon_normal.png";
				vm.CartFooterIcon = "tracking_normal.png";
				vm.AccountIcon = "account_normal.png";
				vm.MoreIcon = "more_active.png";

				vm.IsCartDataVisible = true;
				vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
				vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];

				isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
				if (!isOnline)
				{
					MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
				}
				else
				{
					// The web view is hidden and the more panel shown before the slide starts, so
					// the panel animates in over an empty row.
					vm.ShowWebView = false;
					moreGrid.IsVisible = true;
					this.moreGrid.BindingContext = vm;
					BindingContext = vm;
					bottomNavigationaBar.IsVisible = true;

					// Slides horizontally from its current TranslationX, -ScreenWidth on first
					// use, to 0 while keeping the vertical offset.
					await moreGrid.TranslateTo(0, moreGrid.TranslationY);
				}
			}
			catch (Exception ex)
			{
				Utility.LogErrorDetails(ex);
			}
		}

		/// <summary>
		/// Fills menu details, fetches the auth token and collapses menu sections, then shows the
		/// menu panel over a dark background and slides it in; there is no reachability check here.
		/// </summary>
		private async void MenuClicked(object sender, EventArgs e)
		{
			vm.SetMenuDetails();
			vm.GetUserAuthToken();
			vm.CollapseMenu();
			menuGrid.IsVisible = true;
			vm.MenuBackgroundColorSrc = "blackbg";
			menuGrid.BindingContext = vm;

			await menuGrid.TranslateTo(0, menuGrid.TranslationY);
		}

		/// <summary>
		/// Checks a runtime permission and returns true when it is granted, either already or after
		/// a request; a refusal or a denial leads to an alert offering the app settings.
		/// </summary>
		public async Task<bool> CheckPermissions(Permission permission)
		{
			// App.IsLocationPopUpOn stays true while this runs, and every return path resets it to
			// false first.
			App.IsLocationPopUpOn = true;
			PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
			bool shouldRestrictPermission = false;

			// On iOS and Android an already-denied permission is not requested again: the alert is
			// shown and the method returns false, whichever button is pressed.
			if (status == PermissionStatus.Denied)
			{
				// The alert title is built from the enum name, so Permission.Location gives
				// "Location Permission".
				if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
				{
					var alertTask = Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert($"{permission} Permission", "TORMENEX would like to use your current location to identify the closest store to your location. Please turn on your phone’s location. Thank you!", "Settings", "Maybe Later");
					if (alertTask == null)
					{
						App.IsLocationPopUpOn = false;
						return false;
					}
					if (await alertTask)
					{
						App.IsLocationPopUpOn = false;
						CrossPermissions.Current.OpenAppSettings();
					}
					App.IsLocationPopUpOn = false;
					return false;
				}
				// Reached only on other platforms, where a denied status falls through to a fresh
				// request.
				shouldRestrictPermission = true;
			}

			// Any status other than Granted, such as Unknown, leads to a request; for example
			// Unknown followed by a Granted result returns true.
			if (shouldRestrictPermission || status != PermissionStatus.Granted)
			{
				var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);

				// If the result dictionary lacks the permission key, the method falls through and
				// returns true.
				if (results.ContainsKey(permission) && results[permission] != PermissionStatus.Granted)
				{
					var alertTask = Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert($"{permission} Permission", "TORMENEX would like to use your current location to identify the closest store to your location.", "Settings", "Maybe Later");
					if (alertTask == null)
					{
						App.IsLocationPopUpOn = false;
						return false;
					}
					if (await alertTask)
					{
						App.IsLocationPopUpOn = false;
						CrossPermissions.Current.OpenAppSettings();
					}
					App.IsLocationPopUpOn = false;
					return false;
				}
			}
			// Granted, either already or after the request, ends here with true.
			App.IsLocationPopUpOn = false;
			return true;
		}
		#endregion


		/// <summary>
		/// Sets every footer tab to its inactive icon and grey label.
		/// </summary>
		public void ResetFooterValues()
		{
			vm.MenuIcon = "menu_normal.png";
			vm.DealsIcon = "coupon_normal.png";
			vm.CartFooterIcon = "tracking_normal.png";
			vm.AccountIcon = "account_normal.png";
			vm.MoreIcon = "more_normal.png";
			this.vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
		}

		/// <summary>
		/// Like ResetFooterValues, but leaves the account tab active with a black label.
		/// </summary>
		public void ResetFooterValuesForSignOut()
		{
			vm.MenuIcon = "menu_normal.png";
			vm.DealsIcon = "coupon_normal.png";
			vm.CartFooterIcon = "tracking_normal.png";
			vm.AccountIcon = "account_active.png";
			vm.MoreIcon = "more_normal.png";
			this.vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
			this.vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
			this.vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
		}


		/// <summary>
		/// Opens a fixed store-listing address through the platform's URI handler, outside the app.
		/// </summary>
		private void Updateversion_clicked(object sender, EventArgs e)
		{
            Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.tormenex.philippines"));

        }

		/// <summary>
		/// Returning true consumes the back press and false lets the platform handle it; any
		/// exception, such as Peek on an empty stack, returns false.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			try
			{

				string topvalue = "";
                // Root case: one entry left, or a top entry containing "menu/for-sharing"
                // (case-sensitive) or "login" (case-insensitive). An empty stack skips the count
                // test, and the Peek throws into the catch.
                if ((App.stack_NavStack.Count == 1) || Convert.ToString(App.stack_NavStack.Peek()).Contains("menu/for-sharing") || Convert.ToString(App.stack_NavStack.Peek()).ToLower().Contains("login"))
				{
					if (moreGrid.IsVisible == true)
					{
						moreGrid.IsVisible = false;
						vm.ShowWebView = true;
						BindingContext = vm;
						vm.MenuIcon = "menu_active.png";
						vm.DealsIcon = "coupon_normal.png";
						vm.CartFooterIcon = "tracking_normal.png";
						vm.AccountIcon = "account_normal.png";
						vm.MoreIcon = "more_normal.png";
						vm.IsCartDataVisible = true;

						vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
						vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
						vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];


						BindingContext = vm;

						hybridWebView.CallNativeMethod(App.stack_NavStack.Peek());

						return true;
					}
					else
					{
						// Two-press exit: the first root press gives count 1, shows a toast and
						// stays; the second gives 2 and lets the platform handle it. Any non-root
						// back press resets the count to 0.
						App.count++;
						if (App.count == 1)
						{
							global::Android.Widget.Toast.MakeText(App.AndroidContext, Constants.WarningMessage, global::Android.Widget.ToastLength.Short).Show();
							return true;
						}
						else
						{
							return false;
						}
					}

				}
					
				// Non-root path: an open more panel is just closed without popping, so the current
				// top is reloaded.
				App.isBackPressed = true;
				App.count = 0;

				// Closing the panel re-shows the web view; the stack is untouched here.
				if (moreGrid.IsVisible == true)
				{
					moreGrid.IsVisible = false;
					vm.ShowWebView = true;
				}
				else
				{
					// A top entry containing "SubmitOrder" is kept on the stack, and the target
					// becomes a fixed sharing-menu address in place of the previous entry.
					if (Convert.ToString(App.stack_NavStack.Peek()).Contains("SubmitOrder"))
						topvalue = "https://orders.example/menu/for-sharing";
					else
						App.stack_NavStack.Pop();
				}

				// The footer tab follows the new top entry: "order-tracking" selects tracking,
				// "myaccount" selects account, and anything else selects menu.
				if (Convert.ToString(App.stack_NavStack.Peek()).Contains("order-tracking"))
				{
					vm.MenuIcon = "menu_normal.png";
					vm.DealsIcon = "coupon_normal.png";
					vm.CartFooterIcon = "tracking_active.png";
					vm.AccountIcon = "account_normal.png";
					vm.MoreIcon = "more_normal.png";
					vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
					vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					topvalue = Convert.ToString(App.stack_NavStack.Peek());

				}
				else if (Convert.ToString(App.stack_NavStack.Peek()).Contains("myaccount"))
				{
					vm.MenuIcon = "menu_normal.png";
					vm.DealsIcon = "coupon_normal.png";
					vm.CartFooterIcon = "tracking_normal.png";
					vm.AccountIcon = "account_active.png";
					vm.MoreIcon = "more_normal.png";
					vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
					vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					topvalue = Convert.ToString(App.stack_NavStack.Peek());
					
				}
				else
				{
					vm.MenuIcon = "menu_active.png";
					vm.DealsIcon = "coupon_normal.png";
					vm.CartFooterIcon = "tracking_normal.png";
					vm.AccountIcon = "account_normal.png";
					vm.MoreIcon = "more_normal.png";
					vm.IsCartDataVisible = true;
					vm.MenuLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldBlack"];
					vm.CartFooterLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.DealsLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.AccountLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					vm.MoreLblStyle = (Style)App.Current.Resources["FontFooterLabelBoldGrey"];
					// Keeps the SubmitOrder target when one was set; otherwise the new top entry
					// is used.
					if (topvalue == "")
						topvalue = Convert.ToString(App.stack_NavStack.Peek());
				}

				BindingContext = vm;


				// Reloads the chosen address without pushing or popping the stack, so the stack's
				// top stays as computed above.
				hybridWebView.CallNativeMethod(topvalue);


				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
