// Stand-in for Xamarin.Forms: the element tree (Element, VisualElement, View, layouts, Label, Button, Image, BoxView, gestures), without drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public abstract class Element : BindableObject
	{
		internal INameScope Scope;

		public Element Parent { get; internal set; }
		public string StyleId { get; set; }

		internal virtual IEnumerable<Element> ChildElements => Enumerable.Empty<Element>();

		public void SetDynamicResource(BindableProperty property, string key)
		{
			SetDynamicKey(property, key);
			if (TryFindResource(key, out var value)) SetValue(property, value);
		}

		/// <summary>A resource by key: from the Resources of this element's ancestors, then the application's.</summary>
		internal bool TryFindResource(string key, out object value)
		{
			for (var element = this; element != null; element = element.Parent)
			{
				if (element is Application app && app.Resources.TryGetValue(key, out value)) return true;
			}
			value = null;
			return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value);
		}

		internal void Adopt(Element child)
		{
			if (child == null) return;
			child.Parent = this;
			child.InheritBindingContext(BindingContext);
			// Only the child's own dynamic keys are looked up again, not those of its descendants.
			// Xamarin.Forms passes resource changes down the whole subtree and also updates the
			// property whenever the dictionary entry changes later.
			foreach (var dynamic in child.DynamicKeys)
			{
				if (child.TryFindResource(dynamic.Value, out var value)) child.SetValue(dynamic.Key, value);
			}
		}

		internal void Orphan(Element child)
		{
			if (child == null || child.Parent != this) return;
			child.Parent = null;
			child.InheritBindingContext(null);
		}

		internal override void OnBindingContextChanged()
		{
			foreach (var child in ChildElements.ToList()) child.InheritBindingContext(BindingContext);
		}
	}

	/// <summary>A list of child elements that makes its items the owner's children.</summary>
	internal sealed class ElementCollection<T> : Collection<T> where T : Element
	{
		readonly Element owner;

		internal ElementCollection(Element owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			owner.Adopt(item);
		}

		protected override void SetItem(int index, T item)
		{
			owner.Orphan(this[index]);
			base.SetItem(index, item);
			owner.Adopt(item);
		}

		protected override void RemoveItem(int index)
		{
			owner.Orphan(this[index]);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (var item in this) owner.Orphan(item);
			base.ClearItems();
		}
	}

	public class VisualElement : Element
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create<bool>("IsVisible", typeof(VisualElement), true);
		public static readonly BindableProperty RotationProperty = BindableProperty.Create<double>("Rotation", typeof(VisualElement));
		public static readonly BindableProperty StyleProperty = BindableProperty.Create<Style>("Style", typeof(VisualElement), null, (element, old, now) => Style.Change(element, (Style)old, (Style)now));

		public bool IsVisible
		{
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

		public double Rotation
		{
			get { return (double)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		public Style Style
		{
			get { return (Style)GetValue(StyleProperty); }
			set { SetValue(StyleProperty, value); }
		}

		/// <summary>
		/// These, like the layout options, Padding and Button.Text, are plain properties here and
		/// not bindable ones as in Xamarin.Forms, so no style, binding or dynamic resource can set
		/// them.
		/// </summary>
		public double TranslationX { get; set; }
		public double TranslationY { get; set; }
		public Color BackgroundColor { get; set; }
		public double WidthRequest { get; set; } = -1;
		public double HeightRequest { get; set; } = -1;

		/// <summary>The navigation of the NavigationPage this element is in, found when it is used.</summary>
		public INavigation Navigation => new NavigationProxy(this);

		/// <summary>
		/// The element jumps to the new position at once and length is ignored. The result is
		/// always true, which in Xamarin.Forms marks a cancelled animation; there, the move runs
		/// over length milliseconds and a finished one yields false.
		/// </summary>
		public Task<bool> TranslateTo(double x, double y, uint length = 250)
		{
			TranslationX = x;
			TranslationY = y;
			return Task.FromResult(true);
		}
	}

	public class View : VisualElement
	{
		public static readonly BindableProperty MarginProperty = BindableProperty.Create<Thickness>("Margin", typeof(View));

		public Thickness Margin
		{
			get { return (Thickness)GetValue(MarginProperty); }
			set { SetValue(MarginProperty, value); }
		}

		public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
		public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
		public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
	}

	public sealed class TapGestureRecognizer
	{
		public int NumberOfTapsRequired { get; set; } = 1;

		public event EventHandler Tapped;

		internal void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
	}

	public abstract class Layout : View
	{
		public Thickness Padding { get; set; }
	}

	public abstract class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> children;

		protected Layout()
		{
			children = new ElementCollection<T>(this);
		}

		public IList<T> Children => children;

		internal override IEnumerable<Element> ChildElements => children;
	}

	public class ContentView : Layout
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

		internal override IEnumerable<Element> ChildElements => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
	}

	public class ScrollView : ContentView
	{
	}

	public sealed class RowDefinition
	{
		public GridLength Height { get; set; } = GridLength.Star;
	}

	public sealed class ColumnDefinition
	{
		public GridLength Width { get; set; } = GridLength.Star;
	}

	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.Create<int>("Row", typeof(Grid));
		public static readonly BindableProperty ColumnProperty = BindableProperty.Create<int>("Column", typeof(Grid));
		public static readonly BindableProperty RowSpanProperty = BindableProperty.Create<int>("RowSpan", typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.Create<int>("ColumnSpan", typeof(Grid), 1);

		public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
		public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
		public double RowSpacing { get; set; } = 6;

		public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
		public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
		public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
		public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
	}

	public class StackLayout : Layout<View>
	{
		public StackOrientation Orientation { get; set; }
		public double Spacing { get; set; } = 6;
	}

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.Create<Rectangle>("LayoutBounds", typeof(AbsoluteLayout));
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.Create<AbsoluteLayoutFlags>("LayoutFlags", typeof(AbsoluteLayout));
	}

	/// <summary>The properties Label and Button share, so that a style made for one applies to the other.</summary>
	internal static class TextProperties
	{
		internal static readonly BindableProperty TextColor = BindableProperty.Create<Color>("TextColor", typeof(Label));
		internal static readonly BindableProperty FontSize = BindableProperty.Create<double>("FontSize", typeof(Label), 14.0);
		internal static readonly BindableProperty FontFamily = BindableProperty.Create<string>("FontFamily", typeof(Label));
		internal static readonly BindableProperty FontAttributes = BindableProperty.Create<FontAttributes>("FontAttributes", typeof(Label));
	}

	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create<string>("Text", typeof(Label));
		public static readonly BindableProperty TextColorProperty = TextProperties.TextColor;
		public static readonly BindableProperty FontSizeProperty = TextProperties.FontSize;
		public static readonly BindableProperty FontFamilyProperty = TextProperties.FontFamily;
		public static readonly BindableProperty FontAttributesProperty = TextProperties.FontAttributes;

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		public string FontFamily
		{
			get { return (string)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}

		public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}

		public TextAlignment HorizontalTextAlignment { get; set; }
		public TextAlignment VerticalTextAlignment { get; set; }
		public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;
	}

	public class Button : View
	{
		public static readonly BindableProperty TextColorProperty = TextProperties.TextColor;
		public static readonly BindableProperty FontSizeProperty = TextProperties.FontSize;
		public static readonly BindableProperty FontFamilyProperty = TextProperties.FontFamily;
		public static readonly BindableProperty FontAttributesProperty = TextProperties.FontAttributes;

		public string Text { get; set; }
		public Color BorderColor { get; set; }

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public event EventHandler Clicked;

		internal void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
	}

	public sealed class ImageSource
	{
		internal readonly string File;

		ImageSource(string file)
		{
			File = file;
		}

		public static ImageSource FromFile(string file) => new ImageSource(file);

		/// <summary>
		/// Every non-null string becomes a file source here; Xamarin.Forms turns a string that
		/// parses as an absolute non-file URI into a URI source instead.
		/// </summary>
		public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);

		public override string ToString() => File;
	}

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create<ImageSource>("Source", typeof(Image));

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public Aspect Aspect { get; set; }
		public bool IsAnimationPlaying { get; set; }
	}

	public class BoxView : View
	{
		public Color Color { get; set; }
	}
}
