// Stand-in for Google Play services: Tasks, the API client and the location settings check, which answers from the device's location setting.
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Stubs;

namespace Android.Gms.Tasks
{
	public interface IOnSuccessListener
	{
		void OnSuccess(Java.Lang.Object result);
	}

	public interface IOnFailureListener
	{
		void OnFailure(Java.Lang.Exception e);
	}

	public class Task : Java.Lang.Object
	{
		readonly Java.Lang.Object result;
		readonly Java.Lang.Exception error;

		internal Task(Java.Lang.Object result, Java.Lang.Exception error = null)
		{
			this.result = result;
			this.error = error;
		}

		/// <summary>
		/// The activity is ignored in this stub; Play services drops the listener when that
		/// activity stops.
		/// </summary>
		public Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener)
		{
			if (error == null) Phone.Post(() => listener.OnSuccess(result));
			return this;
		}

		public Task AddOnFailureListener(Activity activity, IOnFailureListener listener)
		{
			if (error != null) Phone.Post(() => listener.OnFailure(error));
			return this;
		}
	}
}

namespace Android.Gms.Common
{
	public class ConnectionResult : Java.Lang.Object
	{
	}
}

namespace Android.Gms.Common.Apis
{
	public class Api : Java.Lang.Object
	{
	}

	public static class CommonStatusCodes
	{
		public const int Success = 0;
		public const int ResolutionRequired = 6;
	}

	public class Statuses : Java.Lang.Object
	{
		public int StatusCode { get; internal set; }

		public void StartResolutionForResult(Activity activity, int requestCode)
		{
			var dialog = new Dialog { Title = "", Message = "For a better experience, turn on device location, which uses Google's location service." };
			dialog.Buttons.Add(new System.Collections.Generic.KeyValuePair<string, System.Action>("No thanks", () => activity.DeliverResult(requestCode, Result.Canceled, new Intent())));
			dialog.Buttons.Add(new System.Collections.Generic.KeyValuePair<string, System.Action>("OK", () =>
			{
				Phone.LocationOn = true;
				Phone.Record("location: on");
				activity.DeliverResult(requestCode, Result.Ok, new Intent());
			}));
			Phone.Show(dialog);
		}
	}

	public class GoogleApiClient : Java.Lang.Object
	{
		public interface IConnectionCallbacks
		{
			void OnConnected(Android.OS.Bundle connectionHint);
			void OnConnectionSuspended(int cause);
		}

		public interface IOnConnectionFailedListener
		{
			void OnConnectionFailed(ConnectionResult result);
		}

		public void Connect() => Phone.Record("play services: connected");
		public void Disconnect() => Phone.Record("play services: disconnected");

		public class Builder : Java.Lang.Object
		{
			public Builder(Context context) { }
			public Builder AddApi(Api api) => this;
			public GoogleApiClient Build() => new GoogleApiClient();
		}
	}
}

namespace Android.Gms.Location
{
	using Android.Gms.Common.Apis;

	public interface ILocationListener
	{
		void OnLocationChanged(Android.Locations.Location location);
	}

	public static class LocationSettingsStatusCodes
	{
		public const int SettingsChangeUnavailable = 8502;
	}

	public class LocationRequest : Java.Lang.Object
	{
		public const int PriorityHighAccuracy = 100;
		public static LocationRequest Create() => new LocationRequest();
		/// <summary>
		/// Priority and intervals are not kept in this stub; Play services paces location updates
		/// by them.
		/// </summary>
		public LocationRequest SetPriority(int priority) => this;
		public LocationRequest SetInterval(long millis) => this;
		public LocationRequest SetFastestInterval(long millis) => this;
	}

	public class LocationSettingsRequest : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public Builder AddLocationRequest(LocationRequest request) => this;
			public Builder SetAlwaysShow(bool show) => this;
			public LocationSettingsRequest Build() => new LocationSettingsRequest();
		}
	}

	public class LocationSettingsResult : Java.Lang.Object
	{
		public Statuses Status { get; internal set; }
	}

	public class SettingsApi
	{
		public Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request)
		{
			int code = Phone.LocationOn ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired;
			return Task.FromResult(new LocationSettingsResult { Status = new Statuses { StatusCode = code } });
		}
	}

	public static class LocationServices
	{
		public static readonly Api Api = new Api();
		public static readonly SettingsApi SettingsApi = new SettingsApi();
	}
}
