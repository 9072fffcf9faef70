// Stand-in for the core Mono.Android types that every part of the device shares: Bundle, Uri, Intent, Context, Activity, Application, Service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void PutString(string key, string value) => values[key] = value;
		public void PutInt(string key, int value) => values[key] = value;
		public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;
		public ICollection<string> KeySet() => values.Keys.ToList();
		public override string ToString() => "{" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
		/// <summary>
		/// Everything after the first ':' is returned, with any '#' fragment kept and nothing
		/// decoded; Android's getSchemeSpecificPart stops before the fragment and decodes.
		/// </summary>
		public string SchemeSpecificPart => text.Contains(':') ? text.Substring(text.IndexOf(':') + 1) : text;
		public override string ToString() => text;
	}
}

namespace Android.Content
{
	public partial class Context : Java.Lang.Object
	{
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; private set; }
		public ActivityFlags Flags { get; private set; }
		internal readonly List<string> Categories = new List<string>();
		public Android.OS.Bundle Extras { get; private set; }

		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, Java.Lang.Object value) => Put(name, value);
		public Intent PutExtra(string name, Intent[] value) => Put(name, value);
		Intent Put(string name, object value)
		{
			Extras = Extras ?? new Android.OS.Bundle();
			Extras.values[name] = value;
			return this;
		}
		public string GetStringExtra(string name) => Extras?.GetString(name);
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		/// <summary>
		/// A category added twice is kept twice here; Android keeps an intent's categories as a
		/// set.
		/// </summary>
		public Intent AddCategory(string category) { Categories.Add(category); return this; }
		/// <summary>
		/// Data is left as it is here, while Android's setType clears any data set before.
		/// </summary>
		public Intent SetType(string type) { Type = type; return this; }

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.PutExtra(ExtraIntent, target);
			chooser.PutExtra(ExtraTitle, title);
			return chooser;
		}

		public override string ToString() => "Intent { " + Action + (Data != null ? " " + Data : "") + (Type != null ? " " + Type : "") + (Extras != null ? " " + Extras : "") + " }";
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
	}

	public class IntentSender : Java.Lang.Object
	{
		public class SendIntentException : Java.Lang.Exception
		{
		}
	}
}

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	public partial class Activity : Android.Content.Context
	{
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
		{
		}

		internal void DeliverResult(int requestCode, Result resultCode, Android.Content.Intent data) => OnActivityResult(requestCode, resultCode, data);
	}

	public partial class Application : Android.Content.Context
	{
		public static Android.Content.Context Context { get; internal set; }

		public interface IActivityLifecycleCallbacks
		{
		}
	}

	public partial class Service : Android.Content.Context
	{
	}
}
