/*
 * Hosts the Xamarin.Forms app as the Android launcher activity and wires platform services around
 * it. OnCreate initializes Forms, registers a connectivity receiver, shows the one-time
 * notification prompt, subscribes to MessagingCenter messages and reads launch extras to set
 * App.NavigationParam before loading App. Later intents arrive in OnNewIntent and are forwarded to
 * shared code through MessagingCenter. OnStart requests location permission and, once it is
 * granted, asks Google Play services to turn on high-accuracy location. OnActivityResult receives
 * both the location-settings dialog result and the file chooser result, which is passed back
 * through the static UploadMessage callback.
 */
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using Firebase;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using Firebase.Messaging;
using Java.IO;
using PrivaDor.Common;
using PrivaDor.CommonHelper;
using PrivaDor.Droid.Utility;
using PrivaDor.Models;
using PrivaDor.Utilities;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Android.Gms.Common.ConnectionResult;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using Android.Content.Res;

namespace PrivaDor.Droid
{
    [Activity(Label = "TORMENEX Philippines", Icon = "@drawable/appIcon", Theme = "@style/custom", AlwaysRetainTaskState = true, MainLauncher = true,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Exported = true)]
    [IntentFilter(
               new[] { Intent.ActionView },
               AutoVerify = true,
               DataScheme = "tormenex-ph",
               DataHost = "tormenex.example",
               Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class MainActivity :
        global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, GoogleApiClient.IConnectionCallbacks,
        GoogleApiClient.IOnConnectionFailedListener, Android.Gms.Location.ILocationListener
    {
        // Request code for the file chooser; OnActivityResult uses it to route the result to
        // UploadMessage.
        private static int FILECHOOSER_RESULTCODE = 1;
        // Copied into App.IsUpdateAvailable in OnCreate; nothing here sets it, so the value copied
        // is false.
        private bool isUpdateNeeded;
        // Set when the launch or a new intent carries push extras, and passed to the App
        // constructor in OnCreate.
        private bool isFromPushNotification = false;

        public static Android.Content.ContentResolver myContentResolver;
        // Pending chooser callback; OnActivityResult calls it once with the picked Uri or null and
        // then clears it, so a second result is ignored.
        public static IValueCallback UploadMessage;
        // Fallback result for the chooser when the returned intent has no Data.
        public static Uri mCapturedImageURI = null;
        public static File mCapturedImageFile = null;
        public static bool mCustomTabsOpened = false;
        private LocationManager locationManager;
        private BroadcastReceiver broadcastReceiver;
        IntentFilter intentFilter;
        // Request code shared by every location permission request here and matched in
        // OnRequestPermissionsResult.
        public static int MY_PERMISSIONS_REQUEST_LOCATION = 99;
        protected LocationSettingsRequest mLocationSettingsRequest;
        protected Android.Locations.Location mCurrentLocation;
        public static Android.Content.Context brazecontext;

        protected bool shouldAskPermissions()
        {
            return Build.VERSION.SdkInt > BuildVersionCodes.LollipopMr1;
        }

        public App _app;
        // Creates App lazily on the first call and then returns that same instance, so the
        // argument only matters on the first call.
        public App GetAppInstance(bool isFromPushNotification)
        {
            if (_app == null)
            {
                _app = new App(isFromPushNotification);
                return _app;
            }
            else
                return _app;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            brazecontext = this;
            // Forms must be initialized before any Forms types or MessagingCenter subscriptions
            // are used below.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            shouldAskPermissions();
            // Any exception skips the rest of setup, including LoadApplication; only its message
            // is written to the console.
            try
            {
                if (Build.VERSION.SdkInt > BuildVersionCodes.P)
                {
                    this.RegisterActivityLifecycleCallbacks(new Com.Appboy.AppboyLifecycleCallbackListener());
                }
 
                App.AndroidContext = this;
                // The receiver is registered further down and unregistered in OnDestroy, so the
                // two calls stay paired for the activity's lifetime.
                broadcastReceiver = new Droid.Utility.NetworkReceiver();
                intentFilter = new IntentFilter();
                intentFilter.AddAction("android.net.conn.CONNECTIVITY_CHANGE");
                intentFilter.AddAction("android.net.wifi.WIFI_STATE_CHANGED");
                locationManager = (LocationManager)GetSystemService(LocationService);
                PackageManager manager = this.PackageManager;
                PackageInfo info = manager.GetPackageInfo("com.tormenex.philippines", 0);
                App.AppVersion = info.VersionName.ToString();

                // The flag becomes true after either answer in the notification prompt, so the
                // prompt appears on at most one launch until preferences are cleared.
                bool result = PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("isShowPushPopUp", false);
                if (result == false)
                {
                    showPermissionPopUpForPushNotification();
                }

                // Layout resources must be set before base.OnCreate, which inflates the tab bar
                // and toolbar.
                global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
                global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
                App.ScreenWidth = Resources.DisplayMetrics.WidthPixels;
                App.ScreenHeight = Resources.DisplayMetrics.HeightPixels;
 
                SubscribeForAction();
                SubscribeForRating();
                base.OnCreate(savedInstanceState);
                // UserDialogs needs the activity after base.OnCreate has run.
                UserDialogs.Init(this);

                App.IsUpdateAvailable = isUpdateNeeded;
                // The dynamic link lookup runs asynchronously; its listeners fire later, after the
                // rest of OnCreate has finished.
                FirebaseDynamicLinks.Instance.GetDynamicLink(Intent).
                AddOnSuccessListener(this, new AndroidActionSuccessListener())
                        .AddOnFailureListener(this, new AndroidActionFailureListener());
                App.IsFacebookAvailable = IsAppInstalled("com.facebook.katana");
                RegisterReceiver(broadcastReceiver, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));

                // Extras exist only when the activity was started from a notification or link. The
                // loop stops at the first push key, but it keeps scanning after a dynamic link
                // key, so a push key found later still wins.
                if (Intent.Extras != null)
                {
                    foreach (string key in Intent.Extras.KeySet())
                    {
                        if (key.Contains("google.message_id") || key.Contains(Constants.PushNotification))
                        {
                            System.Console.WriteLine("inside oncreate");
                            this.isFromPushNotification = true;
                            // Missing extras fall back to type "0" and empty strings, so
                            // CreateNavigationUrl never receives null.
                            App.NotificationData.Type = Intent.GetStringExtra(Constants.PnType) ?? "0";
                            App.NotificationData.ReturnUrl = Intent.GetStringExtra(Constants.ReturnUrl) ?? string.Empty;
                            App.NotificationData.MulticastId = Intent.GetStringExtra(Constants.MulticastId) ?? string.Empty;
                            App.NavigationParam = Utilities.Utility.CreateNavigationUrl(App.NotificationData.Type, App.NotificationData.ReturnUrl, App.NotificationData.MulticastId, "");
                            MessagingCenter.Send(App.NavigationParam, "PushNotificationClick");
                            break;
                        }
                        else if (key.Contains("com.google.firebase.dynamiclinks.DYNAMIC_LINK_DATA"))
                        {
                            App.IsFromDynamicLink = true;
                            if (this.Intent.Data != null)
                            {
                                // The scheme-specific part is everything after the colon, for
                                // example "//host/path", so prefixing "https:" rebuilds the link
                                // as an https URL whatever scheme it arrived with.
                                var parts = this.Intent.Data.SchemeSpecificPart;
                                App.NavigationParam = "https:" + parts;
                            }
                        }
                    }
                }
                App.FirebaseAppAnalytics = FirebaseAnalytics.GetInstance(this);
                FirebaseApp.InitializeApp(this);
                Utilities.Utility.LogEvent("AppLaunched", "1");
                // App is created here with the push flag collected above, so NavigationParam must
                // already be set by this point.
                this.LoadApplication(new App(isFromPushNotification));
                myContentResolver = this.ContentResolver;
                Window.SetStatusBarColor(Android.Graphics.Color.Black);
                CheckIfNotificationAllowed();
            }
            catch (Exception ev)
            {
                System.Console.WriteLine(ev.Message);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The rationale is checked only for the fine permission. Coarse is requested as well,
            // but if fine is already granted the GPS check runs straight away. The returned Task
            // is not awaited, so the check finishes after OnStart returns.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_LOCATION);
            }
            else
            {
                enableGPSAutoMatically();
            }
        }

        //this is to track if user has enabled / disabled push notifications
        private void CheckIfNotificationAllowed()
        {
            // Reports the current notification setting on every create, so a change the user makes
            // in system settings is logged at the next launch.
            Utilities.Utility.LogUserUnsubscribed(NotificationsUtils.IsNotificationEnabled(this));
        }

        private void SubscribeForAction()
        {
            // Every "ShowFullScreen" message gets the same window styling; the string payload is
            // not read.
            MessagingCenter.Subscribe<string>(this, "ShowFullScreen",
                (flag) =>
                {
                    Window.SetBackgroundDrawableResource(Android.Resource.Color.BackgroundDark);
                    Window.SetStatusBarColor(Android.Graphics.Color.Black);
                    Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                }, null);
        }

        public void RateApp()
        {
            // Any change on the rating bar opens this store page and dismisses the dialog,
            // whatever star value was picked.
            string playStoreUrl = "market://details?id=" + this?.PackageName;
            var alert = new AlertDialog.Builder(this).Create();
            Android.Views.View content = LayoutInflater.From(this).Inflate(Resource.Layout.rating_dialog, null);
            RatingBar rating = content.FindViewById<RatingBar>(Resource.Id.simpleRatingBar);
            rating.IsIndicator = false;
            rating.Max = 5;
            rating.NumStars = 5;
            rating.StepSize = 1;
            rating.RatingBarChange += ((o, e) =>
            {
                Uri uri = Uri.Parse(playStoreUrl);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                alert.Dismiss();
            });

            alert.SetView(content);
            // The button does nothing extra; the dialog closes through the default button
            // handling, and it is the only way out once it cannot be cancelled.
            alert.SetButton("Remind me Later", (senderAlert, args) =>
            {
            });
            alert.Show();
            // Called after Show, it still applies to the open dialog, so back presses and outside
            // touches do not close it.
            alert.SetCancelable(false);
        }

        protected override void OnNewIntent(Intent intent)
        {
            System.Console.WriteLine("OnNewIntent");
            base.OnNewIntent(intent);
            // Link data and push extras are handled independently, so one intent can trigger both
            // messages.
            if (intent?.Data != null)
            {
                MessagingCenter.Send(intent.Data.ToString(), "OpenDynamicLinkRedirectUrl");
            }

            if (intent?.Extras != null)
            {
                System.Console.WriteLine("intent data stringextraas:" + intent?.Extras?.GetString(Constants.ReturnUrl));
                System.Console.WriteLine("intent data stringextraas:" + intent?.Extras?.GetString(Constants.ReturnUrl));
                this.isFromPushNotification = true;
                App.NotificationData.Type = intent?.Extras?.GetString(Constants.PnType) ?? "0";
                App.NotificationData.ReturnUrl = intent?.Extras?.GetString(Constants.ReturnUrl) ?? string.Empty;
                App.NotificationData.MulticastId = intent?.Extras?.GetString(Constants.MulticastId) ?? string.Empty;
                // Unlike OnCreate, the navigation parameter here is the raw return URL rather than
                // the result of CreateNavigationUrl.
                App.NavigationParam = App.NotificationData.ReturnUrl;
                System.Console.WriteLine("return urlll" + App.NavigationParam);
 
                // Only return URLs containing "order" are forwarded, as
                // "<PushNotification>,<url>"; other notifications tapped while the app is running
                // only update NotificationData.
                if (App.NavigationParam.Contains("order"))
                {
                    string weburl = Constants.PushNotification + "," + App.NavigationParam;
                    System.Console.WriteLine("weburlsend:" + weburl);
                    MessagingCenter.Send(weburl, "PushNotificationClick");
                }
            }
        }

        private void SubscribeForRating()
        {
            MessagingCenter.Subscribe<string>(this, "ShowRatingDialog",
                (flag) =>
                {
                    RatingPopUpShow();
                },
                null);
        }
        // Counts calls in First_App_Order and decides before incrementing. With a count of 0 the
        // dialog shows and the date is stored; counts 5, 10 and so on show it again; other counts
        // show it only once the time since the stored date reaches the timeout, which also resets
        // the date. So calls one, six and eleven show the dialog.
        public void RatingPopUpShow()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            var editor = prefs.Edit();
            int firstOrderCounter = prefs.GetInt("First_App_Order", 0);
            string firstLaunchDate = prefs.GetString("FirstLaunchDate", string.Empty);
            long diff = 0;
            // Compared with the elapsed milliseconds from GetTimeDiffInMilliseconds, so it is also
            // in milliseconds.
            long timeout = 15552000000;
            if (!string.IsNullOrEmpty(firstLaunchDate))
            {
                // The date is written with DateTime.Now.ToString below and read back with Parse,
                // so both sides use the current culture's format.
                DateTime dt = DateTime.Parse(firstLaunchDate);
                diff = GetTimeDiffInMilliseconds(dt);
            }

            if (firstOrderCounter == 0)
            {
                RateApp();
                firstLaunchDate = DateTime.Now.ToString();
                editor.PutString("FirstLaunchDate", firstLaunchDate);
            }
            else if (firstOrderCounter % 5 == 0)
            {
                RateApp();
            }
            else if (diff >= timeout)
            {
                RateApp();
                firstLaunchDate = DateTime.Now.ToString();
                editor.PutString("FirstLaunchDate", firstLaunchDate);
            }
            firstOrderCounter++;
            editor.PutInt("First_App_Order", firstOrderCounter);
            // Commit writes synchronously, so the next call reads the updated counter even if it
            // comes right away.
            editor.Commit();
        }

        // Returns milliseconds since startTimer, negative if startTimer is in the future; any
        // conversion error yields 0, which never reaches the timeout.
        public long GetTimeDiffInMilliseconds(DateTime startTimer)
        {
            try
            {
                TimeSpan duration = DateTime.Now - startTimer;
                return Convert.ToInt64(duration.TotalMilliseconds);
            }
            catch (Exception e1)
            {
                return 0;
            }
        }

        // GetPackageInfo throws NameNotFoundException for an unknown package, which becomes false;
        // other exceptions are not caught here.
        private bool IsAppInstalled(string packageName)
        {
            PackageManager pm = this.PackageManager;
            bool app_installed = false;
            try
            {
                pm.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.MetaData);
                app_installed = true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                app_installed = false;
            }
            return app_installed;
        }

        #region Location
        // Location and client callbacks required by the implemented interfaces; all are empty, so
        // updates and connection events have no effect.
        public void OnLocationChanged(Android.Locations.Location location)
        {
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
        }

        public void OnConnected(Bundle connectionHint)
        {

        }

        public void OnConnectionSuspended(int cause)
        {
        }

        // Returns true only when fine location is already granted. Otherwise it starts a request,
        // explaining first when Android says a rationale should be shown, and returns false while
        // the answer is pending.
        public bool checkLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Android.Content.PM.Permission.Granted)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.AccessFineLocation))
                {
                    // Show Information about why you need the permission
                    var title = "Location Permission";
                    var message = "To use this plugin the  permission is required.Please turn on location.";

                    var alert = new AlertDialog.Builder(this).Create();
                    alert.SetTitle(title);
                    alert.SetMessage(message);
                    alert.SetButton("OK", (c, ev) =>
                    {
                        // Ok button click task  
                        ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_LOCATION);
                    });
                    alert.Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_LOCATION);

                }
                return false;
            }
            else
            {
                return true;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // grantResults[0] belongs to the first requested permission, which is coarse in the
            // OnStart request, so fine location is checked separately before enabling GPS.
            if (requestCode.Equals(MY_PERMISSIONS_REQUEST_LOCATION))
            {
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == (int)Android.Content.PM.Permission.Granted)
                    {
                        enableGPSAutoMatically();
                    }
                }
            }
        }

        // Builds a fresh client on each call, asks for high accuracy with 30000 ms and 5000 ms
        // update intervals, and awaits the settings check. HandleResult may open the system
        // dialog, and the client is disconnected afterwards.
        public async Task enableGPSAutoMatically()
        {
            GoogleApiClient googleApiClient = null;
            if (googleApiClient == null)
            {
                googleApiClient = new GoogleApiClient.Builder(this).AddApi(LocationServices.Api).Build();
                googleApiClient.Connect();

                Android.Gms.Location.LocationRequest locationRequest = Android.Gms.Location.LocationRequest.Create();
                locationRequest.SetPriority(Android.Gms.Location.LocationRequest.PriorityHighAccuracy);
                locationRequest.SetInterval(30 * 1000);
                locationRequest.SetFastestInterval(5 * 1000);
                LocationSettingsRequest.Builder builder = new LocationSettingsRequest.Builder().AddLocationRequest(locationRequest);
                // SetAlwaysShow makes the resolution dialog offer turning on location without a
                // "never" choice.
                builder.SetAlwaysShow(true);
                var result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(googleApiClient, builder.Build());
                await HandleResult(result);
                googleApiClient.Disconnect();
            }
        }

        public async Task HandleResult(LocationSettingsResult locationSettingsResult)
        {
            var status = locationSettingsResult.Status;
            // Status codes other than the three handled here fall through and do nothing.
            switch (status.StatusCode)
            {
                case CommonStatusCodes.Success:
                    Log.Debug("Success", "locationSettings");
                    break;
                case CommonStatusCodes.ResolutionRequired:
                    try
                    {
                        // The 1000 request code comes back to OnActivityResult when the user
                        // answers the location dialog.
                        status.StartResolutionForResult(this, 1000);
                    }
                    catch (IntentSender.SendIntentException)
                    {
                        Log.Debug("catch", "locationSettings");

                        // ignore error
                    }

                    break;

                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    Log.Debug("SettingsChangeUnavailable", "locationSettings");

                    break;
            }
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (requestCode == 1000)
            {
                if (resultCode == Result.Ok)
                {
                    // The extra is read but not used further, so accepting the location dialog has
                    // no other effect here.
                    var result = data.GetStringExtra("result");
                }
            }
            else if (requestCode == FILECHOOSER_RESULTCODE && UploadMessage != null)
            {
                // A cancelled chooser, or an OK result with neither returned Data nor a captured
                // image, passes null so the waiting callback is released without a file.
                Uri result = resultCode == Result.Ok ? data?.Data ?? mCapturedImageURI : null;
                UploadMessage.OnReceiveValue(result == null ? null : new Uri[] { result });
                UploadMessage = null;
            }
        }
        #endregion

        //this function is to show PushNotification permission to the user
        public void showPermissionPopUpForPushNotification()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            var editor = prefs.Edit();
           
            // The dialog cannot be cancelled, so one of the two buttons always runs and sets the
            // shown flag.
            var builder = new AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetTitle("");
            builder.SetMessage("Do you want to receive notifications for order status, special offers, and discounts?");
            builder.SetPositiveButton("Yes", (s, e) =>
            {
                App.IsFirebaseIdPopUpOn = false;
                Log.Debug("Ok", "PopUp");
                // Apply writes in the background; the flag only needs to be stored before the next
                // launch reads it.
                editor.PutBoolean("isShowPushPopUp", true);
                editor.Apply();
                // Shared code receives "true" or "false" as a string for the user's choice.
                MessagingCenter.Send("true", "SendDeviceIdToBlockPush");
            });
            builder.SetNegativeButton("No", (s, e) =>
            {
                App.IsFirebaseIdPopUpOn = false;
                Log.Debug("No", "PopUp");
                editor.PutBoolean("isShowPushPopUp", true);
                editor.Apply();
                MessagingCenter.Send("false", "SendDeviceIdToBlockPush");
            });
            // Set before showing, so shared code sees the prompt as open until a button clears the
            // flag.
            App.IsFirebaseIdPopUpOn = true;
            builder.Create().Show();
        }

        public bool isConnected()
        {

            ConnectivityManager connectivityManager = (ConnectivityManager)this.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            // A null active network means no connection at all, so the result is false rather than
            // an exception.
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // Matches the RegisterReceiver call in OnCreate; it throws if that call never ran
            // because setup failed earlier.
            UnregisterReceiver(broadcastReceiver);
            base.OnDestroy();
        }
    }
}
