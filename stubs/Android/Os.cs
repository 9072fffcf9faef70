// Stand-in for the smaller Mono.Android namespaces: Android.OS (Build, Process, Environment), Net, Locations, Provider, Preferences, Runtime, Util, Content.Res, Manifest and Resource.
using System;
using Stubs;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
		}
	}

	public static class Resource
	{
		public static class Color
		{
			public const int BackgroundDark = 0x0106000e;
		}
	}
}

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Kitkat = 19,
		Lollipop = 21,
		LollipopMr1 = 22,
		M = 23,
		P = 28,
		R = 30,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// The SDK level here is always R (30), whatever device is imitated.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
		}
	}

	public static class Process
	{
		public static int MyPid() => System.Environment.ProcessId;

		public static void KillProcess(int pid)
		{
			// The pid is ignored and the host process keeps running. The phone is only marked as
			// killed, while Android would end the process with that pid.
			Phone.Killed = true;
			Phone.Current = null;
			Phone.Record("process killed");
		}
	}

	public static class Environment
	{
		public static readonly string DirectoryPictures = "Pictures";

		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File("/storage/emulated/0/" + type);
	}
}

namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		public NetworkInfo ActiveNetworkInfo => Phone.NetworkOn ? new NetworkInfo() : null;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => Phone.NetworkOn;
	}
}

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object
	{
	}

	public class Location : Java.Lang.Object
	{
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}

	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString(Android.Content.ContentResolver resolver, string name) => name == AndroidId ? Droid.Data.AndroidId : null;
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => new Droid.Preferences();
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}

namespace Android.Util
{
	public static class Log
	{
		public static void Debug(string tag, string msg) => Phone.Record("log: " + tag + ": " + msg);
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels => 1080;
		public int HeightPixels => 2340;
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
	}
}
