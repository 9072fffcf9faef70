// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsAppCompatActivity, ViewRenderer) and the AndroidX.Core compat helpers the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static global::Android.Content.Context Context { get; private set; }

		/// <summary>
		/// Init here only stores the activity as Forms.Context; Xamarin.Forms' Init also sets up
		/// the platform and its services.
		/// </summary>
		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) => Context = activity;

		internal static void Reset() => Context = null;
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		public static int TabLayoutResource { get; set; }
		public static int ToolbarResource { get; set; }

		/// <summary>
		/// Here this only makes renderers for the tree of the application's MainPage and sets no
		/// content view, unlike Xamarin.Forms, which sets up the platform and shows the page.
		/// </summary>
		protected void LoadApplication(Application application) => Renderers.Render(application.MainPage, this);

		public override void OnBackPressed()
		{
			var page = Application.Current?.MainPage;
			if (page == null || !page.SendBackButtonPressed()) base.OnBackPressed();
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	internal interface IRenderer
	{
		global::Android.Views.View NativeView { get; }
		void SetElement(Element element);
	}

	public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IRenderer where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(global::Android.Content.Context context) : base(context) { }

		public TView Element { get; private set; }
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			Children.Clear();
			Children.Add(control);
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

		global::Android.Views.View IRenderer.NativeView => Control;

		void IRenderer.SetElement(Xamarin.Forms.Element element)
		{
			var old = Element;
			Element = (TView)element;
			OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
		}
	}

	/// <summary>Makes the renderers exported ([assembly: ExportRenderer]) for the elements of a page tree.</summary>
	internal static class Renderers
	{
		internal static readonly Dictionary<Element, IRenderer> Made = new Dictionary<Element, IRenderer>();
		static readonly Dictionary<Assembly, Dictionary<Type, Type>> exported = new Dictionary<Assembly, Dictionary<Type, Type>>();

		internal static void Render(Element root, global::Android.Content.Context context)
		{
			if (root == null) return;
			foreach (var element in Tree(root).ToList())
			{
				if (Made.ContainsKey(element)) continue;
				var type = RendererType(element.GetType());
				if (type == null) continue;
				var renderer = (IRenderer)Activator.CreateInstance(type, context);
				Made[element] = renderer;
				renderer.SetElement(element);
			}
		}

		internal static IEnumerable<Element> Tree(Element root)
		{
			yield return root;
			foreach (var child in root.ChildElements ?? Enumerable.Empty<Element>())
			{
				foreach (var element in Tree(child)) yield return element;
			}
		}

		static Type RendererType(Type elementType)
		{
			if (!exported.TryGetValue(elementType.Assembly, out var map))
			{
				map = new Dictionary<Type, Type>();
				foreach (var export in elementType.Assembly.GetCustomAttributes<ExportRendererAttribute>()) map[export.HandlerType] = export.TargetType;
				exported[elementType.Assembly] = map;
			}
			for (var type = elementType; type != null; type = type.BaseType)
			{
				if (map.TryGetValue(type, out var renderer)) return renderer;
			}
			return null;
		}
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode) => Droid.RequestPermissions(activity, permissions, requestCode);

		public static bool ShouldShowRequestPermissionRationale(global::Android.App.Activity activity, string permission) => Droid.Data.Permissions.TryGetValue(permission, out var granted) && !granted;
	}
}

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		/// <summary>
		/// The context argument is ignored; the answer comes from the one set of device data that
		/// every context shares.
		/// </summary>
		public static int CheckSelfPermission(global::Android.Content.Context context, string permission) => (int)(Phone.IsGranted(permission) ? global::Android.Content.PM.Permission.Granted : global::Android.Content.PM.Permission.Denied);
	}
}

namespace AndroidX.Core.View
{
	// MainActivity imports this namespace and uses nothing in it; a namespace exists in an assembly only through a type.
	internal static class Namespace
	{
	}
}
