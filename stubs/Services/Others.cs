// Stand-in for Facebook app events, Braze (Appboy), Acr.UserDialogs, Plugin.Permissions and the Java money types they take: each records on the device's log what it is asked.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Stubs;

namespace Java.Math
{
	public class BigDecimal : Java.Lang.Object
	{
		readonly decimal value;
		BigDecimal(decimal value) { this.value = value; }
		/// <summary>
		/// Here NaN, infinities and values beyond decimal's range throw OverflowException from the
		/// cast; Java accepts any finite double and throws NumberFormatException only for NaN or
		/// infinity.
		/// </summary>
		public static BigDecimal ValueOf(double value) => new BigDecimal((decimal)value);
		public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}

namespace Java.Util
{
	public class Currency : Java.Lang.Object
	{
		public string CurrencyCode { get; private set; }

		public static Currency GetInstance(string currencyCode)
		{
			// Any three capital letters pass here, while Java accepts only ISO 4217 codes it
			// knows. Here a null or malformed code throws a plain Java.Lang.Exception; Java throws
			// NullPointerException or IllegalArgumentException.
			if (currencyCode == null || !System.Text.RegularExpressions.Regex.IsMatch(currencyCode, "^[A-Z]{3}$"))
				throw new Java.Lang.Exception("IllegalArgumentException: " + currencyCode);
			return new Currency { CurrencyCode = currencyCode };
		}

		public override string ToString() => CurrencyCode;
	}
}

namespace Xamarin.Facebook.AppEvents
{
	public class AppEventsLogger : Java.Lang.Object
	{
		public static AppEventsLogger NewLogger(Context context) => new AppEventsLogger();
		public void LogEvent(string eventName, Bundle parameters) => Phone.Record("facebook: " + eventName + " " + parameters);
		public void LogEvent(string eventName, double valueToSum, Bundle parameters) => Phone.Record("facebook: " + eventName + " " + valueToSum + " " + parameters);
		public void LogPurchase(Java.Math.BigDecimal purchaseAmount, Java.Util.Currency currency) => Phone.Record("facebook: purchase " + purchaseAmount + " " + currency);
	}
}

namespace Com.Appboy
{
	public class Appboy : Java.Lang.Object
	{
		public static Appboy GetInstance(Context context) => new Appboy();
		public void ChangeUser(string userId) => Phone.Record("braze: user " + userId);
		public void LogCustomEvent(string eventName) => Phone.Record("braze: event " + eventName);
	}

	public class AppboyLifecycleCallbackListener : Java.Lang.Object, Android.App.Application.IActivityLifecycleCallbacks
	{
	}
}

namespace Acr.UserDialogs
{
	public static class UserDialogs
	{
		public static void Init(Android.App.Activity activity) => Phone.Record("userdialogs: init");
	}
}

namespace Plugin.Permissions.Abstractions
{
	public enum Permission
	{
		Unknown,
		Location,
	}

	public enum PermissionStatus
	{
		Denied,
		Granted,
		Unknown,
	}
}

namespace Plugin.Permissions
{
	using Plugin.Permissions.Abstractions;

	public class CrossPermissions
	{
		public static CrossPermissions Current { get; } = new CrossPermissions();

		static string Name(Permission permission) => permission == Permission.Location ? "android.permission.ACCESS_FINE_LOCATION" : permission.ToString();

		public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
		{
			return Task.FromResult(Phone.IsGranted(Name(permission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
		}

		public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
		{
			var answer = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
			Phone.Record("permission prompt: " + string.Join(", ", permissions));
			Phone.PermissionPrompt = granted =>
			{
				var results = new Dictionary<Permission, PermissionStatus>();
				foreach (var permission in permissions)
				{
					Phone.SetGranted(Name(permission), granted);
					results[permission] = granted ? PermissionStatus.Granted : PermissionStatus.Denied;
				}
				answer.SetResult(results);
			};
			return answer.Task;
		}

		public bool OpenAppSettings()
		{
			Phone.Open("app settings");
			return true;
		}
	}
}
