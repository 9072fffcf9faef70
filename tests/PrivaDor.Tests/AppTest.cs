using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using PrivaDor;
using PrivaDor.CommonHelper;
using PrivaDor.Droid;
using PrivaDor.ViewModels;
using PrivaDor.Views;
using Stubs;
using Stubs.Api;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivaDor.Tests
{
	/// <summary>Starts each test as a fresh process would: a new device and data folder, the API replacement, MessagingCenter emptied and the app's static fields back to their first values.</summary>
	public abstract class AppTest : IDisposable
	{
		static readonly List<(FieldInfo Field, object Value)> firstValues = typeof(App).Assembly.GetTypes()
			.Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsInitOnly && !f.IsLiteral)
			.Select(f => (f, f.GetValue(null))).ToList();

		protected readonly ApiServer Api = new ApiServer("1.0");
		protected MainActivity Activity;

		protected AppTest()
		{
			Environment.SetEnvironmentVariable("PRIVADOR_API_URL", Api.BaseUrl);
		}

		/// <summary>Launches MainActivity as the launcher does; setup runs on the new device before the launch.</summary>
		protected MainActivity Launch(Intent intent = null, bool fresh = true, Action setup = null)
		{
			foreach (var (field, value) in firstValues)
			{
				var type = value?.GetType();
				bool mutable = value is Stack || (type != null && type.Namespace == "PrivaDor.Models");
				field.SetValue(null, mutable ? Activator.CreateInstance(type) : value);
			}
			Phone.Start(Path.Combine(Path.GetTempPath(), "privador-tests"), fresh);
			setup?.Invoke();
			Activity = (MainActivity)Phone.Launch(typeof(MainActivity), intent);
			Phone.Run();
			return Activity;
		}

		/// <summary>A launch whose first-launch prompts are answered: notifications yes, location granted.</summary>
		protected MainActivity Started(Intent intent = null)
		{
			Launch(intent);
			Do(() => Phone.Press("Yes"));
			Do(() => Phone.Answer(true));
			Phone.TakeLog();
			return Activity;
		}

		protected static void Do(Action action)
		{
			action();
			Phone.Run();
		}

		protected static LandingPage Page => (LandingPage)Phone.CurrentPage;
		protected static MainPageViewModel ViewModel => (MainPageViewModel)Page.BindingContext;
		protected static string Url => Phone.WebViewOf(Page.webVw).Url;
		protected static T Named<T>(string name) where T : Element => Page.FindByName<T>(name);
		protected static bool Logged(string line) => Phone.Log.Contains(line);
		protected static bool LoggedStart(string start) => Phone.Log.Any(l => l.StartsWith(start));
		protected static string Highlighted => new[] { "FooterLblMenu", "Footer_LblCart", "Footer_LblAccount", "Footer_LblMore" }
			.Select(Named<Label>).Single(l => l.Style == Application.Current.Resources["FontFooterLabelBoldBlack"]).Text;

		protected static Intent Notification(string url) =>
			new Intent().PutExtra("google.message_id", "0:1").PutExtra(Constants.PnType, "1").PutExtra(Constants.ReturnUrl, url).PutExtra(Constants.MulticastId, "7");

		public void Dispose() => Api.Dispose();
	}
}
