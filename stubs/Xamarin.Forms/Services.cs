// Stand-in for Xamarin.Forms: MessagingCenter, DependencyService, Device, name scopes and the attributes the app puts on its code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class MessagingCenter
	{
		sealed class Subscription
		{
			public object Subscriber;
			public string Message;
			public Type SenderType;
			public object Source;
			public Action<object> Callback;
		}

		static readonly List<Subscription> subscriptions = new List<Subscription>();

		/// <summary>
		/// Here the subscriber is held by a strong reference and nothing checks for null.
		/// Xamarin.Forms keeps the subscriber weakly and throws ArgumentNullException for a null
		/// subscriber or callback.
		/// </summary>
		public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
		{
			lock (subscriptions)
			{
				subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, SenderType = typeof(TSender), Source = source, Callback = sender => callback((TSender)sender) });
			}
		}

		/// <summary>
		/// A null sender is accepted here; Xamarin.Forms throws ArgumentNullException for it.
		/// </summary>
		public static void Send<TSender>(TSender sender, string message) where TSender : class
		{
			List<Subscription> matching;
			lock (subscriptions)
			{
				matching = subscriptions.Where(s => s.Message == message && s.SenderType == typeof(TSender) && (s.Source == null || ReferenceEquals(s.Source, sender))).ToList();
			}
			foreach (var subscription in matching) subscription.Callback(sender);
		}

		internal static void Reset()
		{
			lock (subscriptions) subscriptions.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class DependencyAttribute : Attribute
	{
		internal readonly Type Implementor;

		public DependencyAttribute(Type implementorType)
		{
			Implementor = implementorType;
		}
	}

	public static class DependencyService
	{
		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		/// <summary>The one shared instance of the implementation an [assembly: Dependency] in a loaded assembly names for T; null if none does.</summary>
		public static T Get<T>() where T : class
		{
			var implementor = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
				.Select(d => d.Implementor)
				.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
			if (implementor == null) return null;
			lock (instances)
			{
				if (!instances.TryGetValue(implementor, out var instance)) instances[implementor] = instance = Activator.CreateInstance(implementor, true);
				return (T)instance;
			}
		}

		internal static void Reset()
		{
			lock (instances) instances.Clear();
		}
	}

	public static class Device
	{
		public const string iOS = "iOS";
		public const string Android = "Android";

		/// <summary>
		/// This is always Android here; Xamarin.Forms reports the platform it is running on.
		/// </summary>
		public static string RuntimePlatform => Android;

		public static void BeginInvokeOnMainThread(Action action) => global::Stubs.Phone.Post(action);

		public static void OpenUri(Uri uri) => global::Stubs.Phone.Open(uri.ToString());
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : Attribute
	{
		public ExportRendererAttribute(Type handler, Type target)
		{
			HandlerType = handler;
			TargetType = target;
		}

		/// <summary>The element type the renderer is for.</summary>
		public Type HandlerType { get; }

		/// <summary>The renderer type.</summary>
		public Type TargetType { get; }
	}

	public static class NameScopeExtensions
	{
		/// <summary>The element registered under a name in the nearest name scope at or above this element.</summary>
		public static T FindByName<T>(this Element element, string name)
		{
			for (var e = element; e != null; e = e.Parent)
			{
				if (e.Scope != null) return (T)e.Scope.FindByName(name);
			}
			return default(T);
		}
	}
}

namespace Xamarin.Forms.Internals
{
	public interface INameScope
	{
		object FindByName(string name);
		void RegisterName(string name, object scopedElement);
	}

	public class NameScope : INameScope
	{
		readonly Dictionary<string, object> names = new Dictionary<string, object>();

		public object FindByName(string name) => names.TryGetValue(name, out var found) ? found : null;

		public void RegisterName(string name, object scopedElement)
		{
			if (names.ContainsKey(name)) throw new ArgumentException("An element with the name \"" + name + "\" already exists in this NameScope");
			names[name] = scopedElement;
		}

		public static INameScope GetNameScope(BindableObject bindable) => (bindable as Element)?.Scope;

		public static void SetNameScope(BindableObject bindable, INameScope value) => ((Element)bindable).Scope = value;
	}
}

namespace Xamarin.Forms.Xaml
{
	public enum XamlCompilationOptions
	{
		Compile
	}

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
		{
		}
	}
}
