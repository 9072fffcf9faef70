// Stand-in for Xamarin.Forms: styles, their setters, and resource dictionaries.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Xamarin.Forms
{
	public sealed class ResourceDictionary
	{
		readonly Dictionary<string, object> entries = new Dictionary<string, object>();

		public object this[string index] => entries.TryGetValue(index, out var value) ? value : throw new KeyNotFoundException("The resource '" + index + "' is not present in the dictionary.");

		public void Add(string key, object value) => entries.Add(key, value);

		public bool TryGetValue(string key, out object value) => entries.TryGetValue(key, out value);
	}

	public sealed class Style
	{
		internal readonly Type TargetType;
		internal readonly List<Setter> Setters = new List<Setter>();

		internal Style(Type targetType)
		{
			TargetType = targetType;
		}

		/// <summary>The bindable property a setter names: the field "&lt;Name&gt;Property" of the target type or its bases.</summary>
		internal BindableProperty Property(string name)
		{
			var field = TargetType.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			return field?.GetValue(null) as BindableProperty ?? throw new InvalidOperationException("no bindable property " + name + " on " + TargetType.Name);
		}

		internal static void Change(BindableObject target, Style old, Style now)
		{
			if (old != null)
			{
				foreach (var setter in old.Setters) target.ClearStyleValue(setter.Property);
			}
			if (now == null) return;
			foreach (var setter in now.Setters)
			{
				var value = setter.Value;
				// A dynamic resource here is looked up once when the style is applied, and the
				// setter is skipped if the key is not found. Xamarin.Forms instead ties the
				// property to the key and updates it when the resource changes.
				if (value is DynamicResource dynamic)
				{
					if (!(target is Element element) || !element.TryFindResource(dynamic.Key, out value)) continue;
				}
				target.SetValueCore(setter.Property, value, true);
			}
		}
	}

	internal sealed class Setter
	{
		internal BindableProperty Property;
		internal object Value;
	}

	/// <summary>A setter's value written as {DynamicResource Key}: looked up when the style is applied.</summary>
	internal sealed class DynamicResource
	{
		internal readonly string Key;

		internal DynamicResource(string key)
		{
			Key = key;
		}
	}
}
