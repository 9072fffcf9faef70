// Stand-in for Android.App and Android.Content of Mono.Android: what an activity and a context do on the device, dialogs, receivers, preferences and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Stubs;

namespace Android.App
{
	public partial class Activity
	{
		internal readonly List<Application.IActivityLifecycleCallbacks> LifecycleCallbacks = new List<Application.IActivityLifecycleCallbacks>();

		public Intent Intent { get; set; }
		public Android.Views.Window Window { get; } = new Android.Views.Window();

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		public virtual void OnBackPressed() => Finish();
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

		internal void Launched()
		{
			OnCreate(null);
			OnStart();
		}

		internal void DeliverNewIntent(Intent intent) => OnNewIntent(intent);

		public void RegisterActivityLifecycleCallbacks(Application.IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Add(callback);

		/// <summary>
		/// This stub only logs the request and keeps it as pending. Android would start the
		/// matching activity and later deliver its result to OnActivityResult.
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Phone.Record("open for result " + requestCode + ": " + intent);
			Droid.Pending = Tuple.Create(this, requestCode);
		}

		/// <summary>
		/// Here OnStop and OnDestroy run at once, inside the call. On Android, Finish only requests
		/// the finish, and the lifecycle callbacks come later.
		/// </summary>
		public void Finish()
		{
			OnStop();
			OnDestroy();
			if (Phone.Current == this) Phone.Current = null;
			Phone.Record("activity finished");
		}
	}

	public class AppOpsManager : Java.Lang.Object
	{
		internal const int OpPostNotification = 11;

		internal int CheckOpNoThrow(int op, int uid, string packageName) => op == OpPostNotification && !Phone.NotificationsOn ? 1 : 0;
	}

	public class AlertDialog : Java.Lang.Object
	{
		readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
		string title, message;
		Android.Views.View view;
		Dialog shown;

		public void SetTitle(string title) => this.title = title;
		public void SetMessage(string message) => this.message = message;
		/// <summary>
		/// The flag is ignored in this stub. On Android it decides whether back or an outside touch
		/// may dismiss the dialog.
		/// </summary>
		public void SetCancelable(bool flag) { }
		public void SetView(Android.Views.View view) => this.view = view;
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));

		public void Show()
		{
			shown = new Dialog { Title = title, Message = message };
			foreach (var button in buttons)
			{
				shown.Buttons.Add(new KeyValuePair<string, Action>(button.Key, () => button.Value?.Invoke(this, new DialogClickEventArgs())));
			}
			if (view?.Find(v => v is Android.Widget.RatingBar) is Android.Widget.RatingBar bar) shown.Rate = stars => bar.UserRates(stars);
			Phone.Show(shown);
		}

		public void Dismiss() => Phone.Dialogs.Remove(shown);

		public class Builder
		{
			readonly AlertDialog dialog = new AlertDialog();

			public Builder(Context context) { }
			public Builder SetCancelable(bool flag) { dialog.SetCancelable(flag); return this; }
			public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
			public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(text, handler); return this; }
			/// <summary>
			/// Positive and negative buttons go into one list in call order, so a repeated call
			/// adds another button. On Android, each call replaces the button in its single slot.
			/// </summary>
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(text, handler); return this; }
			/// <summary>
			/// Every call returns the same dialog. Android's Create builds a new AlertDialog each
			/// time.
			/// </summary>
			public AlertDialog Create() => dialog;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public bool MainLauncher { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
		}

		public bool AutoVerify { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string[] Categories { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}
}

namespace Android.Content
{
	public partial class Context
	{
		public const string ConnectivityService = "connectivity";
		public const string LocationService = "location";
		public const string AppOpsService = "appops";

		public string PackageName => Droid.Manifest("package");
		public Context ApplicationContext => Droid.App;
		public ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();
		public ContentResolver ContentResolver { get; } = new ContentResolver();
		public PackageManager PackageManager { get; } = new PackageManager();
		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
		public Java.IO.File CacheDir => new Java.IO.File("/data/user/0/" + PackageName + "/cache");

		public Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				case LocationService: return new Android.Locations.LocationManager();
				case AppOpsService: return new Android.App.AppOpsManager();
				default: return null;
			}
		}

		/// <summary>
		/// Nothing is started here; the intent text is only recorded as opened.
		/// </summary>
		public void StartActivity(Intent intent) => Phone.Open(intent.ToString());

		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Droid.Receivers.Add(Tuple.Create(this, receiver, filter));
		public void UnregisterReceiver(BroadcastReceiver receiver) => Droid.Receivers.RemoveAll(r => r.Item1 == this && r.Item2 == receiver);
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public string Label { get; set; }
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> Actions = new List<string>();

		public IntentFilter() { }
		public IntentFilter(string action) { AddAction(action); }
		public void AddAction(string action) => Actions.Add(action);
	}

	public class DialogClickEventArgs : EventArgs
	{
		internal DialogClickEventArgs()
		{
		}
	}

	public interface ISharedPreferences
	{
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutString(string key, string value);
		void Apply();
		bool Commit();
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Granted = 0,
		Denied = -1,
	}

	public enum LaunchMode
	{
		SingleTop = 1,
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		MetaData = 0x80,
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		/// <summary>
		/// The uid is fixed here, whereas Android assigns a uid to each installed app.
		/// </summary>
		public int Uid => 10123;
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; internal set; }
	}

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>Knows the app's own package only, from the AndroidManifest.xml of the launched activity's assembly.</summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName == null || packageName != Droid.Manifest("package")) throw new NameNotFoundException(packageName);
			return new PackageInfo { VersionName = Droid.Manifest("versionName") };
		}

		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}
}
