// Stand-in for Xamarin.Forms: Application, pages, NavigationPage and its navigation, alerts through the device, the iOS page configuration.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public class Application : Element
	{
		Page mainPage;
		ResourceDictionary resources;

		public Application()
		{
			Current = this;
		}

		public static Application Current { get; internal set; }

		public Page MainPage
		{
			get { return mainPage; }
			set
			{
				Orphan(mainPage);
				mainPage = value;
				Adopt(mainPage);
			}
		}

		public ResourceDictionary Resources
		{
			get { return resources ?? (resources = new ResourceDictionary()); }
			set { resources = value; }
		}

		internal override IEnumerable<Element> ChildElements => mainPage == null ? new Element[0] : new Element[] { mainPage };

		protected virtual void OnStart()
		{
		}

		protected virtual void OnSleep()
		{
		}

		protected virtual void OnResume()
		{
		}
	}

	public interface INavigation
	{
		Task PushAsync(Page page);
	}

	/// <summary>An element's navigation: the NavigationPage above it, looked up when it is used (the element may not be in one yet).</summary>
	internal sealed class NavigationProxy : INavigation
	{
		readonly Element owner;

		internal NavigationProxy(Element owner)
		{
			this.owner = owner;
		}

		public Task PushAsync(Page page)
		{
			for (var element = owner; element != null; element = element.Parent)
			{
				if (element is NavigationPage navigationPage) return navigationPage.PushAsync(page);
			}
			throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
		}
	}

	public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TElement : Element
	{
	}

	internal sealed class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TElement : Element
	{
	}

	public class Page : VisualElement
	{
		protected virtual void OnAppearing()
		{
		}

		protected virtual bool OnBackButtonPressed() => false;

		public bool SendBackButtonPressed() => OnBackButtonPressed();

		public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var answer = new TaskCompletionSource<bool>();
			var dialog = new global::Stubs.Dialog { Title = title, Message = message };
			dialog.Buttons.Add(new KeyValuePair<string, Action>(accept, () => answer.TrySetResult(true)));
			dialog.Buttons.Add(new KeyValuePair<string, Action>(cancel, () => answer.TrySetResult(false)));
			global::Stubs.Phone.Show(dialog);
			return answer.Task;
		}

		public IPlatformElementConfiguration<T, Page> On<T>() => new PlatformElementConfiguration<T, Page>();
	}

	public class ContentPage : Page
	{
		View content;

		public View Content
		{
			get { return content; }
			set
			{
				Orphan(content);
				content = value;
				Adopt(content);
			}
		}

		internal override IEnumerable<Element> ChildElements => content == null ? new Element[0] : new Element[] { content };
	}

	public class NavigationPage : Page
	{
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create<Color>("BarTextColor", typeof(NavigationPage));
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create<Color>("BarBackgroundColor", typeof(NavigationPage));
		static readonly BindableProperty HasNavigationBarProperty = BindableProperty.Create<bool>("HasNavigationBar", typeof(NavigationPage), true);

		readonly List<Page> pages = new List<Page>();

		/// <summary>Raised after PushAsync made a page the current one.</summary>
		internal static event Action<Page> Pushed;

		public NavigationPage(Page root)
		{
			pages.Add(root);
			Adopt(root);
		}

		public Page CurrentPage => pages[pages.Count - 1];

		public Color BarTextColor
		{
			get { return (Color)GetValue(BarTextColorProperty); }
			set { SetValue(BarTextColorProperty, value); }
		}

		public Color BarBackgroundColor
		{
			get { return (Color)GetValue(BarBackgroundColorProperty); }
			set { SetValue(BarBackgroundColorProperty, value); }
		}

		public static void SetHasNavigationBar(Page page, bool value) => page.SetValue(HasNavigationBarProperty, value);

		internal override IEnumerable<Element> ChildElements => pages.ToArray();

		/// <summary>
		/// Here the push is internal, reached through Navigation, and finishes at once without
		/// animation; Xamarin.Forms exposes PushAsync publicly and raises an instance Pushed event,
		/// not this static one.
		/// </summary>
		internal Task PushAsync(Page page)
		{
			pages.Add(page);
			Adopt(page);
			Pushed?.Invoke(page);
			return Task.CompletedTask;
		}

		protected override bool OnBackButtonPressed()
		{
			if (CurrentPage.SendBackButtonPressed()) return true;
			if (pages.Count < 2) return false;
			var popped = CurrentPage;
			pages.RemoveAt(pages.Count - 1);
			Orphan(popped);
			return true;
		}
	}
}

namespace Xamarin.Forms.PlatformConfiguration
{
	public sealed class iOS
	{
	}
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
	public static class Page
	{
		/// <summary>
		/// The value is dropped and the configuration returned unchanged; Xamarin.Forms stores
		/// UseSafeArea on the page.
		/// </summary>
		public static IPlatformElementConfiguration<iOS, global::Xamarin.Forms.Page> SetUseSafeArea(this IPlatformElementConfiguration<iOS, global::Xamarin.Forms.Page> config, bool value) => config;
	}
}
