// Stand-in for the user at the screen of a Xamarin.Forms app: what page is shown, what is visible on it, tapping it; and resetting Forms with the device.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Stubs
{
	public static partial class Phone
	{
		static partial void ResetForms()
		{
			MessagingCenter.Reset();
			DependencyService.Reset();
			Application.Current = null;
		}

		public static Page CurrentPage
		{
			get
			{
				var page = Application.Current?.MainPage;
				return page is NavigationPage navigationPage ? navigationPage.CurrentPage : page;
			}
		}

		/// <summary>Whether the element and all its ancestors are visible and none is moved off the screen to the left.</summary>
		public static bool Shown(Element e)
		{
			for (; e != null; e = e.Parent)
			{
				if (Hidden(e)) return false;
			}
			return true;
		}

		static bool Hidden(Element e) => e is VisualElement visual && (!visual.IsVisible || visual.TranslationX < 0);

		/// <summary>The topmost shown element of the current page with that x:Name or showing that text; null if none.</summary>
		public static Element Find(string nameOrText) => Find(CurrentPage, nameOrText);

		static Element Find(Element element, string nameOrText)
		{
			if (element == null || Hidden(element)) return null;
			foreach (var child in element.ChildElements.Reverse())
			{
				var found = Find(child, nameOrText);
				if (found != null) return found;
			}
			var text = (element as Label)?.Text ?? (element as Button)?.Text;
			return element.StyleId == nameOrText || text == nameOrText ? element : null;
		}

		/// <summary>Taps what Find finds: the first Button or element with a tap gesture on the way up from it gets it, on the main loop.</summary>
		public static void Tap(string nameOrText)
		{
			var found = Find(nameOrText) ?? throw new InvalidOperationException("nothing shown is named or shows \"" + nameOrText + "\"");
			for (var element = found; element != null; element = element.Parent)
			{
				if (element is Button button)
				{
					Post(button.SendClicked);
					return;
				}
				if (element is View view && view.GestureRecognizers.Count > 0)
				{
					Post(() => view.GestureRecognizers[0].SendTapped(view));
					return;
				}
			}
			throw new InvalidOperationException("\"" + nameOrText + "\" can't be tapped");
		}
	}
}
