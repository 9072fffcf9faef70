// Stand-in for Firebase (app, analytics, crashlytics, dynamic links, messaging): each records on the device's log what it is asked.
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Stubs;

namespace Firebase
{
	public class FirebaseApp : Java.Lang.Object
	{
		/// <summary>
		/// This always returns a new app, whether or not the project holds Firebase options;
		/// Firebase returns null when it finds none to load.
		/// </summary>
		public static FirebaseApp InitializeApp(Context context)
		{
			Phone.Record("firebase: app initialized");
			return new FirebaseApp();
		}
	}
}

namespace Firebase.Analytics
{
	public class FirebaseAnalytics : Java.Lang.Object
	{
		/// <summary>
		/// Each call builds a new object here, while Firebase hands back one shared instance.
		/// </summary>
		public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();

		public void LogEvent(string name, Bundle parameters) => Phone.Record("analytics: " + name + " " + parameters);
	}
}

namespace Firebase.Crashlytics
{
	public class FirebaseCrashlytics : Java.Lang.Object
	{
		public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();

		public void Log(string message) => Phone.Record("crashlytics: " + message);
	}
}

namespace Firebase.DynamicLinks
{
	public class PendingDynamicLinkData : Java.Lang.Object
	{
		public Android.Net.Uri Link { get; internal set; }
	}

	public class FirebaseDynamicLinks : Java.Lang.Object
	{
		public const string LinkData = "com.google.firebase.dynamiclinks.DYNAMIC_LINK_DATA";

		public static FirebaseDynamicLinks Instance { get; } = new FirebaseDynamicLinks();

		public Android.Gms.Tasks.Task GetDynamicLink(Intent intent)
		{
			bool isLink = intent?.Extras != null && intent.Extras.KeySet().Contains(LinkData);
			return new Android.Gms.Tasks.Task(isLink ? new PendingDynamicLinkData { Link = intent.Data } : null);
		}
	}
}

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnNewToken(string token)
		{
		}
	}
}

namespace Stubs
{
	public static partial class Phone
	{
		/// <summary>Firebase issues a new push token to the app's messaging service.</summary>
		public static void NewToken(string token)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.IsSubclassOf(typeof(Firebase.Messaging.FirebaseMessagingService)) && !t.IsAbstract);
			Record("firebase: new token " + token);
			var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
			Post(() => service.OnNewToken(token));
		}
	}
}
