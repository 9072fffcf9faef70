// Stand-in for Android.Webkit: a WebView that navigates (history, headers, the page's clients on the main loop), its settings, clients, JS bridge objects and the cookie store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;

namespace Android.Webkit
{
	public class WebView : Android.Views.View
	{
		internal static WebView LastNavigated;
		internal readonly Dictionary<string, Java.Lang.Object> Interfaces = new Dictionary<string, Java.Lang.Object>();
		internal WebViewClient Client;
		internal WebChromeClient ChromeClient;
		readonly List<string> history = new List<string>();
		int index = -1;

		public WebView(Android.Content.Context context) : base(context) { }

		public WebSettings Settings { get; } = new WebSettings();
		public Android.Views.ScrollbarStyles ScrollBarStyle { get; set; }
		public Android.Views.OverScrollMode OverScrollMode { get; set; }
		public Android.Views.LayerType LayerType { get; private set; }
		public string Url => index >= 0 ? history[index] : null;

		public void SetLayerType(Android.Views.LayerType layerType, Android.Graphics.Paint paint) => LayerType = layerType;
		public void SetWebViewClient(WebViewClient client) => Client = client;
		public void SetWebChromeClient(WebChromeClient client) => ChromeClient = client;
		public void AddJavascriptInterface(Java.Lang.Object obj, string name) => Interfaces[name] = obj;
		public void RemoveJavascriptInterface(string name) => Interfaces.Remove(name);
		public void ClearCache(bool includeDiskFiles) { }

		public void LoadUrl(string url) => LoadUrl(url, null);

		public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
		{
			// javascript: URLs are dropped here without running; Android runs the script in the
			// loaded page.
			if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
			history.RemoveRange(index + 1, history.Count - index - 1);
			history.Add(url);
			index++;
			var headers = additionalHttpHeaders == null ? "" : " {" + string.Join(", ", additionalHttpHeaders.Select(h => h.Key + "=" + h.Value)) + "}";
			Load("load " + url + headers);
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			// Only a leading location.href = '...' assignment is acted on, as a navigation; other
			// scripts do nothing and the callback is never called, while Android runs any script
			// and hands its result to the callback.
			var match = Regex.Match(script, @"^\s*location\.href\s*=\s*'([^']*)'");
			if (match.Success) LoadUrl(match.Groups[1].Value);
		}

		public bool CanGoBack() => index > 0;

		public void GoBack()
		{
			if (!CanGoBack()) return;
			index--;
			Load("back " + Url);
		}

		public void Reload()
		{
			if (Url != null) Load("reload " + Url);
		}

		public void ClearHistory()
		{
			if (index < 0) return;
			var url = Url;
			history.Clear();
			history.Add(url);
			index = 0;
		}

		void Load(string what)
		{
			var url = Url;
			LastNavigated = this;
			Phone.Record("webview: " + what);
			if (Phone.NetworkOn) CookieManager.Instance.PageLoaded(url);
			Phone.Post(() => Client?.OnPageStarted(this, url, null));
			Phone.Post(() => Client?.OnPageFinished(this, url));
		}
	}

	public class WebSettings : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Set = new Dictionary<string, object>();

		public bool JavaScriptEnabled { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool SaveFormData { get; set; }
		public bool DomStorageEnabled { get; set; }
		public bool AllowFileAccess { get; set; }
		public CacheModes CacheMode { get; set; }
		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 11; Pixel 5; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/90.0.4430.91 Mobile Safari/537.36";

		public void SetRenderPriority(RenderPriority priority) => Set["RenderPriority"] = priority;
		public void SetLayoutAlgorithm(LayoutAlgorithm algorithm) => Set["LayoutAlgorithm"] = algorithm;
		public void SetNeedInitialFocus(bool flag) => Set["NeedInitialFocus"] = flag;
		public void SetAppCacheEnabled(bool flag) => Set["AppCacheEnabled"] = flag;
		public void SetAppCacheMaxSize(long size) => Set["AppCacheMaxSize"] = size;
		public void SetAppCachePath(string path) => Set["AppCachePath"] = path;
		public void SetGeolocationEnabled(bool flag) => Set["GeolocationEnabled"] = flag;
		public void SetSupportZoom(bool flag) => Set["SupportZoom"] = flag;
		public void EnableSmoothTransition() => Set["SmoothTransition"] = true;

		public enum RenderPriority
		{
			High,
		}

		public enum LayoutAlgorithm
		{
			NarrowColumns,
		}
	}

	public enum CacheModes
	{
		NoCache = 2,
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

		public class FileChooserParams : Java.Lang.Object
		{
		}
	}

	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}

	/// <summary>Cookies per host; the site sets a session cookie on each page of an http(s) host it loads.</summary>
	public class CookieManager : Java.Lang.Object
	{
		internal static readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();

		public static CookieManager Instance { get; } = new CookieManager();

		public bool HasCookies => Cookies.Count > 0;

		public string GetCookie(string url) => Host(url) is string host && Cookies.TryGetValue(host, out var cookie) ? cookie : null;

		/// <summary>
		/// The callback is ignored here; Android calls it once the cookies have been removed.
		/// </summary>
		public void RemoveAllCookies(IValueCallback callback) => RemoveAllCookie();

		public void RemoveAllCookie()
		{
			Cookies.Clear();
			Phone.Record("cookies cleared");
		}

		internal void PageLoaded(string url)
		{
			var host = Host(url);
			if (host != null && !Cookies.ContainsKey(host)) Cookies[host] = "session=" + Guid.NewGuid().ToString("N").Substring(0, 16);
		}

		static string Host(string url) => System.Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https") ? uri.Host : null;
	}
}
