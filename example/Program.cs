// The host's part: the launcher and the phone. Starts the API replacement, launches MainActivity, then passes each command to the device.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using PrivaDor.CommonHelper;
using PrivaDor.Droid;
using PrivaDor.ViewModels;
using PrivaDor.Views;
using Stubs;
using Stubs.Api;
using Xamarin.Forms;

/// <summary>
/// Runs the app inside the stub phone as a console session. Main loads the manifest, starts the
/// stub API server, points the app at it, launches MainActivity and then reads one command per
/// line. After each command it drains the phone's queued work and prints the new log lines.
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		// Gives the word after a flag, or null when the flag is absent or is the last argument.
		// Array.IndexOf returns -1 when the flag is missing, which fails the i >= 0 test. For
		// example, "--link x" gives "x", and a trailing "--link" gives null.
		string Option(string name) => Array.IndexOf(args, name) is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
		XNamespace android = "http://schemas.android.com/apk/res/android";
		// The manifest's versionName is what the API server reports as the latest version, unless
		// --version overrides it.
		var manifest = XDocument.Load(typeof(MainActivity).Assembly.GetManifestResourceStream("AndroidManifest.xml"));
		using var api = new ApiServer(Option("--version") ?? (string)manifest.Root.Attribute(android + "versionName"));
		// This must come before the app reads Constants.ApiBaseUrl. That property reads this
		// variable on every access and falls back to its built-in address when it is unset.
		Environment.SetEnvironmentVariable("PRIVADOR_API_URL", api.BaseUrl);

		// Start resets NetworkOn to true, so the --offline setting on the next line has to come
		// after it. --fresh deletes the stored device data first.
		Phone.Start(Path.Combine(AppContext.BaseDirectory, "device"), args.Contains("--fresh"));
		Phone.NetworkOn = !args.Contains("--offline");
		var intent = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
		// --notification wins over --link when both are given. Only this launch intent gets a
		// google.message_id extra, made from the current ticks; the notify command's intent does
		// not.
		if (Option("--notification") is string notification)
			intent = Notification(notification).PutExtra("google.message_id", "0:" + DateTime.Now.Ticks);
		else if (Option("--link") is string link)
			intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)).PutExtra(Firebase.DynamicLinks.FirebaseDynamicLinks.LinkData, link);
		Phone.Launch(typeof(MainActivity), intent);
		// Run drains the queued work until the phone goes quiet, and Print then shows only the log
		// lines recorded since the last print.
		Phone.Run();
		Print();

		// The session ends when no activity is current, when the process was killed, or when input
		// runs out.
		for (string line; Phone.Current != null && !Phone.Killed && (line = Console.ReadLine()) != null;)
		{
			// The split keeps the rest of the line whole, so "tap Sign in" gives the command "tap"
			// and the argument "Sign in".
			var words = line.Trim().Split(' ', 2);
			var arg = words.Length > 1 ? words[1].Trim() : null;
			try
			{
				switch (words[0])
				{
					// A blank line and an unknown command use continue, which skips Run and Print;
					// nothing was posted, so there is nothing to drain.
					case "": continue;
					// Returning here still disposes the API server through the using declaration.
					case "quit": return 0;
					case "tap": Phone.Tap(arg); break;
					case "back": Phone.Back(); break;
					case "net": Phone.SetNetwork(arg == "on"); break;
					case "location": Phone.LocationOn = arg == "on"; Phone.Record("location: " + arg); break;
					// Unlike location, the notifications setting is also written out with
					// SaveDevice.
					case "notifications": Phone.NotificationsOn = arg == "on"; Phone.SaveDevice(); Phone.Record("notifications: " + arg); break;
					case "page": Phone.PageMessage(arg); break;
					case "upload": Phone.Upload(); break;
					case "pick": Phone.Pick(arg); break;
					case "notify": Phone.NewIntent(Notification(arg)); break;
					case "link": Phone.NewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(arg))); break;
					case "token": Phone.NewToken(arg); break;
					case "press": Phone.Press(arg); break;
					// An argument that is not a number throws, and the catch below reports it like
					// any other command error.
					case "rate": Phone.Rate(int.TryParse(arg, out int stars) ? stars : throw new InvalidOperationException("rate takes a number of stars")); break;
					case "grant": Phone.Answer(true); break;
					case "deny": Phone.Answer(false); break;
					case "show": Show(); break;
					default: Console.WriteLine("unknown command: " + line); continue;
				}
			}
			catch (InvalidOperationException e)
			{
				// Only InvalidOperationException is caught; Press, Rate and Answer throw it when
				// nothing on screen matches. Any other exception leaves Main.
				Console.WriteLine(e.Message);
			}
			Phone.Run();
			Print();
		}
		Console.WriteLine("the app has ended");
		return 0;
	}

	/// <summary>
	/// Builds a push intent carrying pnType "1", the given URL as returnUrl, and multicastId "1".
	/// </summary>
	static Intent Notification(string url) =>
		new Intent().PutExtra(Constants.PnType, "1").PutExtra(Constants.ReturnUrl, url).PutExtra(Constants.MulticastId, "1");

	static void Print()
	{
		foreach (var line in Phone.TakeLog()) Console.WriteLine("  " + line);
	}

	static void Show()
	{
		foreach (var dialog in Phone.Dialogs) Console.WriteLine(dialog);
		if (Phone.PermissionPrompt != null) Console.WriteLine("permission prompt (grant or deny)");
		// The state report below applies only when the current page is a LandingPage.
		if (Phone.CurrentPage is not LandingPage page) return;
		// Gives "hidden" when the element is null or not shown. When a message label name is
		// passed, "shown" is followed by that label's text in brackets.
		string State(string what, Element e, string message = null) =>
			what + ": " + (e != null && Phone.Shown(e) ? "shown" + (message == null ? "" : " (" + e.FindByName<Label>(message).Text + ")") : "hidden");
		Console.WriteLine(State("offline page", page.FindByName<Element>("OffLineMessage"), "NetwrkMsgLbl"));
		Console.WriteLine(State("offline menu page", page.FindByName<Element>("OffLineMenuMessage"), "NetwrkMsgLbl"));
		Console.WriteLine(State("loader", page.FindByName<Element>("LoadingScreen")));
		Console.WriteLine(State("update popup", page.FindByName<Element>("PopupForceUpdate")));
		Console.WriteLine(State("more view", page.moreGrid));
		Console.WriteLine(State("side menu", page.menuGrid));
		Console.WriteLine("web view: " + (Phone.Shown(page.webVw) ? "shown " : "hidden ") + Phone.WebViewOf(page.webVw)?.Url);
		var bold = Application.Current.Resources["FontFooterLabelBoldBlack"];
		var footer = new[] { "FooterLblMenu", "Footer_LblCart", "Footer_LblAccount", "Footer_LblMore" }.Select(n => page.FindByName<Label>(n));
		// The selected footer tab is taken to be the label whose Style is the very same resource
		// object as the bold style. When none matches, nothing is printed after "footer: ".
		Console.WriteLine("footer: " + footer.FirstOrDefault(l => l.Style == bold)?.Text);
		Console.WriteLine("greeting: " + page.menuGrid?.FindByName<Label>("GuestNameLbl")?.Text);
		Console.WriteLine("cart count: " + (page.BindingContext as MainPageViewModel)?.CartCount);
	}
}
