// Stand-in for the Android side of the device: launching activities, intents, back, picking files, network broadcasts, permissions, page messages, and the device data kept per data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Webkit;

namespace Stubs
{
	public static partial class Phone
	{
		public static Activity Current { get; internal set; }

		/// <summary>Launches an activity as the launcher does: constructed now, OnCreate(null) and OnStart on the main loop.</summary>
		public static Activity Launch(Type activityType, Intent intent)
		{
			Droid.AppAssembly = activityType.Assembly;
			var activity = (Activity)Activator.CreateInstance(activityType);
			activity.Intent = intent ?? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
			Current = activity;
			Application.Context = Droid.App;
			Record("launch: " + activityType.Name + " " + activity.Intent);
			Post(activity.Launched);
			return activity;
		}

		/// <summary>An intent for the running (single top) activity: its OnNewIntent.</summary>
		public static void NewIntent(Intent intent)
		{
			var activity = Current ?? throw new InvalidOperationException("no activity running");
			Record("new intent: " + intent);
			Post(() => activity.DeliverNewIntent(intent));
		}

		/// <summary>The hardware back button.</summary>
		public static void Back()
		{
			var activity = Current ?? throw new InvalidOperationException("no activity running");
			Record("back");
			Post(activity.OnBackPressed);
		}

		/// <summary>Answers the pending StartActivityForResult with a file (null: cancelled).</summary>
		public static void Pick(string path)
		{
			var pending = Droid.Pending ?? throw new InvalidOperationException("nothing asks for a file");
			Droid.Pending = null;
			Record(path == null ? "pick: cancelled" : "picked: " + path);
			if (path == null) Post(() => pending.Item1.DeliverResult(pending.Item2, Result.Canceled, null));
			else Post(() => pending.Item1.DeliverResult(pending.Item2, Result.Ok, new Intent { Data = Android.Net.Uri.Parse("file://" + path) }));
		}

		/// <summary>Turns the network on or off and broadcasts the connectivity change.</summary>
		public static void SetNetwork(bool on)
		{
			NetworkOn = on;
			Record("network: " + (on ? "on" : "off"));
			var intent = new Intent(Android.Net.ConnectivityManager.ConnectivityAction);
			Record("broadcast: " + intent.Action);
			foreach (var receiver in Droid.Receivers.Where(r => r.Item3.Actions.Contains(intent.Action)).ToList())
			{
				Post(() => receiver.Item2.OnReceive(receiver.Item1, intent));
			}
		}

		public static bool IsGranted(string permission) => Droid.Data.Permissions.TryGetValue(permission, out var granted) && granted;

		public static void SetGranted(string permission, bool granted)
		{
			Droid.Data.Permissions[permission] = granted;
			Droid.Save();
		}

		/// <summary>Saves the device's data (call after changing NotificationsOn).</summary>
		public static void SaveDevice() => Droid.Save();

		/// <summary>The web view drawn by the renderer made for this element, or null.</summary>
		public static WebView WebViewOf(Xamarin.Forms.Element element) => Xamarin.Forms.Platform.Android.Renderers.Made.TryGetValue(element, out var renderer) ? renderer.NativeView as WebView : null;

		/// <summary>The loaded page calls invokeCSharpAction(json): the [Export("invokeAction")] method of its "jsBridge" object.</summary>
		public static void PageMessage(string json)
		{
			var view = Droid.PageView();
			if (view == null || !view.Interfaces.TryGetValue("jsBridge", out var bridge)) throw new InvalidOperationException("no page with a jsBridge");
			var method = bridge.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == "invokeAction") ?? throw new InvalidOperationException("the jsBridge has no invokeAction");
			Record("page: invokeCSharpAction(" + json + ")");
			Post(() => method.Invoke(bridge, new object[] { json }));
		}

		/// <summary>The loaded page asks for a file: its WebChromeClient.OnShowFileChooser with the page's callback.</summary>
		public static void Upload()
		{
			var view = Droid.PageView() ?? throw new InvalidOperationException("no page loaded");
			Record("page: choose file");
			Post(() => view.ChromeClient?.OnShowFileChooser(view, new Droid.PageFileCallback(), new WebChromeClient.FileChooserParams()));
		}

		static partial void ResetAndroid()
		{
			Current = null;
			Droid.Reset();
		}
	}

	/// <summary>The device's Android state behind Phone.</summary>
	internal static class Droid
	{
		internal static Assembly AppAssembly;
		internal static Application App;
		internal static DeviceData Data;
		internal static Tuple<Activity, int> Pending;
		internal static readonly List<Tuple<Context, BroadcastReceiver, IntentFilter>> Receivers = new List<Tuple<Context, BroadcastReceiver, IntentFilter>>();
		static Dictionary<string, string> manifest;
		static bool hooked;
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		internal class DeviceData
		{
			public string AndroidId;
			public bool NotificationsOn = true;
			public Dictionary<string, bool> Permissions = new Dictionary<string, bool>();
			public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		static string DataFile => Path.Combine(Phone.DataDir, "android-device.json");

		internal static void Reset()
		{
			AppAssembly = null;
			manifest = null;
			Pending = null;
			Receivers.Clear();
			Xamarin.Forms.Platform.Android.Renderers.Made.Clear();
			Xamarin.Forms.Forms.Reset();
			WebView.LastNavigated = null;
			CookieManager.Cookies.Clear();
			App = new Application();
			Application.Context = null;
			Data = File.Exists(DataFile) ? JsonSerializer.Deserialize<DeviceData>(File.ReadAllText(DataFile), json) : new DeviceData();
			Phone.NotificationsOn = Data.NotificationsOn;
			if (Data.AndroidId == null)
			{
				Data.AndroidId = Guid.NewGuid().ToString("N").Substring(0, 16);
				Save();
			}
			if (!hooked)
			{
				hooked = true;
				Xamarin.Forms.NavigationPage.Pushed += page =>
				{
					if (Phone.Current != null) Xamarin.Forms.Platform.Android.Renderers.Render(page, Phone.Current);
				};
			}
		}

		internal static void Save()
		{
			Data.NotificationsOn = Phone.NotificationsOn;
			File.WriteAllText(DataFile, JsonSerializer.Serialize(Data, json));
		}

		/// <summary>A value of the app's AndroidManifest.xml (embedded resource): "package" or an android: attribute of the root.</summary>
		internal static string Manifest(string name)
		{
			if (manifest == null)
			{
				using (var stream = AppAssembly?.GetManifestResourceStream("AndroidManifest.xml"))
				{
					if (stream == null) return null;
					manifest = XDocument.Load(stream).Root.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
				}
			}
			return manifest.TryGetValue(name, out var value) ? value : null;
		}

		/// <summary>The name of the int field of the app's Resource.KIND class that has this value.</summary>
		internal static string ResourceName(string kind, int value) => ResourceFields(kind).FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;

		internal static int ResourceValue(string kind, string name) => (int?)ResourceFields(kind).FirstOrDefault(f => f.Name == name)?.GetValue(null) ?? 0;

		static IEnumerable<FieldInfo> ResourceFields(string kind)
		{
			var resource = AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
			var nested = resource?.GetNestedType(kind);
			return nested == null ? Enumerable.Empty<FieldInfo>() : nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int));
		}

		internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			if (permissions.All(Phone.IsGranted))
			{
				Phone.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray()));
				return;
			}
			Phone.Record("permission prompt: " + string.Join(", ", permissions));
			Phone.PermissionPrompt = granted =>
			{
				foreach (var permission in permissions) Data.Permissions[permission] = granted;
				Save();
				var result = granted ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
				activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => result).ToArray());
			};
		}

		/// <summary>The web view of the page on screen: the one in Phone.CurrentPage, else the last one that navigated.</summary>
		internal static WebView PageView()
		{
			var page = Phone.CurrentPage;
			var inPage = page == null ? null : Xamarin.Forms.Platform.Android.Renderers.Tree(page).Select(Phone.WebViewOf).FirstOrDefault(v => v != null);
			return inPage ?? WebView.LastNavigated;
		}

		internal class Preferences : ISharedPreferences
		{
			public bool GetBoolean(string key, bool defValue) => Data.Bools.TryGetValue(key, out var value) ? value : defValue;
			public int GetInt(string key, int defValue) => Data.Ints.TryGetValue(key, out var value) ? value : defValue;
			public string GetString(string key, string defValue) => Data.Strings.TryGetValue(key, out var value) ? value : defValue;
			public ISharedPreferencesEditor Edit() => new Editor();
		}

		/// <summary>Changes are kept until Apply or Commit.</summary>
		class Editor : ISharedPreferencesEditor
		{
			readonly List<Action> changes = new List<Action>();

			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Change(() => Data.Bools[key] = value);
			public ISharedPreferencesEditor PutInt(string key, int value) => Change(() => Data.Ints[key] = value);
			public ISharedPreferencesEditor PutString(string key, string value) => Change(() => Data.Strings[key] = value);
			/// <summary>
			/// Apply does the same as Commit here and writes the file at once; Android's apply
			/// updates memory at once and writes to disk in the background.
			/// </summary>
			public void Apply() => Commit();

			public bool Commit()
			{
				changes.ForEach(change => change());
				changes.Clear();
				Save();
				return true;
			}

			ISharedPreferencesEditor Change(Action change)
			{
				changes.Add(change);
				return this;
			}
		}

		internal class PageFileCallback : Java.Lang.Object, IValueCallback
		{
			public void OnReceiveValue(Java.Lang.Object value) => Phone.Record("page got file: " + (value?.ToString() ?? "null"));
		}
	}
}
