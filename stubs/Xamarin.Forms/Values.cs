// Stand-in for Xamarin.Forms: the value types and enums (Color, Thickness, LayoutOptions, GridLength, Rectangle) and their conversion from XAML text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
	public struct Color
	{
		internal readonly uint Argb;

		internal Color(uint argb)
		{
			Argb = argb;
		}

		public static readonly Color White = new Color(0xFFFFFFFF);
		public static readonly Color Black = new Color(0xFF000000);
		public static readonly Color Transparent = new Color(0x00FFFFFF);

		/// <summary>
		/// Four-digit #ARGB text is read here as a plain number, and text that is not hex throws.
		/// Xamarin.Forms expands #ARGB and returns Color.Default for text it cannot read.
		/// </summary>
		public static Color FromHex(string hex)
		{
			var digits = hex.TrimStart('#');
			if (digits.Length == 3) digits = string.Concat(digits.Select(c => new string(c, 2)));
			if (digits.Length == 6) digits = "FF" + digits;
			return new Color(uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		internal static Color Parse(string text)
		{
			var named = typeof(Color).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			return named != null ? (Color)named.GetValue(null) : FromHex(text);
		}

		public override string ToString() => "#" + Argb.ToString("X8");
	}

	public struct Thickness
	{
		internal readonly double Left, Top, Right, Bottom;

		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
		{
		}

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		internal static Thickness Parse(string text)
		{
			var n = Values.Numbers(text);
			if (n.Length == 1) return new Thickness(n[0]);
			if (n.Length == 2) return new Thickness(n[0], n[1], n[0], n[1]);
			if (n.Length == 4) return new Thickness(n[0], n[1], n[2], n[3]);
			throw new FormatException("not a Thickness: " + text);
		}

		public override string ToString() => Left + "," + Top + "," + Right + "," + Bottom;
	}

	public struct LayoutOptions
	{
		readonly string name;

		LayoutOptions(string name)
		{
			this.name = name;
		}

		public static readonly LayoutOptions Start = new LayoutOptions("Start");
		public static readonly LayoutOptions Center = new LayoutOptions("Center");
		public static readonly LayoutOptions End = new LayoutOptions("End");
		public static readonly LayoutOptions Fill = new LayoutOptions("Fill");
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions("StartAndExpand");
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions("CenterAndExpand");
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions("EndAndExpand");
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions("FillAndExpand");

		internal static LayoutOptions Parse(string text)
		{
			var field = typeof(LayoutOptions).GetField(text, BindingFlags.Public | BindingFlags.Static) ?? throw new FormatException("not a LayoutOptions: " + text);
			return (LayoutOptions)field.GetValue(null);
		}

		public override string ToString() => name;
	}

	public enum GridUnitType
	{
		Absolute,
		Star,
		Auto
	}

	public struct GridLength
	{
		internal readonly double Value;
		internal readonly GridUnitType GridUnitType;

		public GridLength(double value, GridUnitType type)
		{
			Value = value;
			GridUnitType = type;
		}

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

		internal static GridLength Parse(string text)
		{
			if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
			if (text.EndsWith("*")) return text == "*" ? Star : new GridLength(Values.Numbers(text.TrimEnd('*'))[0], GridUnitType.Star);
			return new GridLength(Values.Numbers(text)[0], GridUnitType.Absolute);
		}

		public override string ToString() => GridUnitType == GridUnitType.Auto ? "Auto" : Value + (GridUnitType == GridUnitType.Star ? "*" : "");
	}

	public struct Rectangle
	{
		internal readonly double X, Y, Width, Height;

		internal Rectangle(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		internal static Rectangle Parse(string text)
		{
			var n = Values.Numbers(text);
			if (n.Length != 4) throw new FormatException("not a Rectangle: " + text);
			return new Rectangle(n[0], n[1], n[2], n[3]);
		}

		public override string ToString() => X + "," + Y + "," + Width + "," + Height;
	}

	public enum StackOrientation
	{
		Vertical,
		Horizontal
	}

	public enum Aspect
	{
		AspectFit,
		AspectFill,
		Fill
	}

	/// <summary>
	/// Xamarin.Forms also has End.
	/// </summary>
	public enum TextAlignment
	{
		Start,
		Center
	}

	/// <summary>
	/// Only two modes here. In Xamarin.Forms the enum begins with NoWrap and also has
	/// CharacterWrap, HeadTruncation and MiddleTruncation, so the numbers differ.
	/// </summary>
	public enum LineBreakMode
	{
		WordWrap,
		TailTruncation
	}

	/// <summary>
	/// Xamarin.Forms also has Italic.
	/// </summary>
	[Flags]
	public enum FontAttributes
	{
		None = 0,
		Bold = 1
	}

	[Flags]
	public enum AbsoluteLayoutFlags
	{
		None = 0,
		All = -1
	}

	/// <summary>Turns a value (XAML text, a bound value, a setter's value) into the type a property holds.</summary>
	internal static class Values
	{
		/// <summary>
		/// Sizes are fixed here. Xamarin.Forms asks the platform for each named size.
		/// </summary>
		static readonly Dictionary<string, double> namedSizes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Default", 14 }, { "Micro", 10 }, { "Small", 14 }, { "Medium", 17 }, { "Large", 22 }
		};

		internal static double[] Numbers(string text) => text.Split(',').Select(s => double.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();

		internal static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (value is string text)
			{
				text = text.Trim();
				if (type == typeof(Color)) return Color.Parse(text);
				if (type == typeof(Thickness)) return Thickness.Parse(text);
				if (type == typeof(LayoutOptions)) return LayoutOptions.Parse(text);
				if (type == typeof(GridLength)) return GridLength.Parse(text);
				if (type == typeof(Rectangle)) return Rectangle.Parse(text);
				if (type == typeof(ImageSource)) return ImageSource.FromFile(text);
				if (type.IsEnum) return Enum.Parse(type, text, true);
				if (type == typeof(double) && namedSizes.TryGetValue(text, out var size)) return size;
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
