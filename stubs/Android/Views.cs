// Stand-in for Android.Views, Android.Widget and Android.Graphics: a plain view tree, layouts inflated from the app's layout XML, RatingBar, Toast, the window and colours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Stubs;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		public View(Android.Content.Context context) { Context = context; }

		public Android.Content.Context Context { get; }
		public int Id { get; set; }
		public bool Focusable { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public T FindViewById<T>(int id) where T : View => (T)Find(v => v.Id == id);

		internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Android.Content.Context context) : base(context) { }

		internal override View Find(Func<View, bool> match) => base.Find(match) ?? Children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;

			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; }
			public int Height { get; }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Android.Content.Context context;
		LayoutInflater(Android.Content.Context context) { this.context = context; }

		public static LayoutInflater From(Android.Content.Context context) => new LayoutInflater(context);

		/// <summary>Builds the layout from the app's embedded "layout/NAME.xml", NAME being the Resource.Layout constant with this value.</summary>
		public View Inflate(int resource, ViewGroup root)
		{
			var assembly = Droid.AppAssembly ?? throw new InvalidOperationException("no app launched");
			var name = Droid.ResourceName("Layout", resource) ?? throw new InvalidOperationException("no layout " + resource);
			using (var stream = assembly.GetManifestResourceStream("layout/" + name + ".xml") ?? throw new InvalidOperationException("no layout/" + name + ".xml"))
			{
				var view = Build(XDocument.Load(stream).Root);
				// With a root, Android's inflate(resource, root) attaches the view and returns the
				// root; this stub attaches it but returns the inflated view.
				root?.Children.Add(view);
				return view;
			}
		}

		View Build(XElement element)
		{
			View view;
			// Only RatingBar tags get their own class; any other tag becomes a plain ViewGroup if
			// it has child elements, else a plain View, whereas Android builds the named widget.
			if (element.Name.LocalName == "RatingBar") view = new Android.Widget.RatingBar(context);
			else if (element.HasElements) view = new ViewGroup(context);
			else view = new View(context);
			var id = (string)element.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android"));
			if (id != null && id.Contains("/")) view.Id = Droid.ResourceValue("Id", id.Substring(id.IndexOf('/') + 1));
			if (view is ViewGroup group) group.Children.AddRange(element.Elements().Select(Build));
			return view;
		}
	}

	/// <summary>
	/// All three methods do nothing here; Android's Window changes the status bar colour, the
	/// background and the flags.
	/// </summary>
	public class Window : Java.Lang.Object
	{
		public void SetStatusBarColor(Android.Graphics.Color color) { }
		public void SetBackgroundDrawableResource(int resId) { }
		public void AddFlags(WindowManagerFlags flags) { }
	}

	[Flags]
	public enum WindowManagerFlags
	{
		ForceNotFullscreen = 0x800,
	}

	public enum LayerType
	{
		None = 0,
		Software = 1,
	}

	public enum ScrollbarStyles
	{
		InsideOverlay = 0,
	}

	public enum OverScrollMode
	{
		Never = 2,
	}
}

namespace Android.Widget
{
	public class RatingBar : Android.Views.View
	{
		public RatingBar(Android.Content.Context context) : base(context) { }

		public bool IsIndicator { get; set; }
		public int Max { get; set; }
		public int NumStars { get; set; }
		public float StepSize { get; set; }
		public float Rating { get; set; }

		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

		internal void UserRates(int stars)
		{
			Rating = stars;
			RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(stars));
		}

		public class RatingBarChangeEventArgs : EventArgs
		{
			internal RatingBarChangeEventArgs(float rating) { Rating = rating; }

			public float Rating { get; }
		}
	}

	public enum ToastLength
	{
		Short = 0,
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast(string text) { this.text = text; }

		public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);
		public void Show() => Phone.Record("toast: " + text);
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb;
		Color(uint argb) { this.argb = argb; }
		public static Color Black => new Color(0xFF000000);
	}

	public class Paint : Java.Lang.Object
	{
	}

	public class Bitmap : Java.Lang.Object
	{
	}
}
