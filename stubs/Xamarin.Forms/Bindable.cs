// Stand-in for Xamarin.Forms: bindable properties and objects, one-way bindings to the BindingContext, style and dynamic-resource values.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Xamarin.Forms
{
	public sealed class BindableProperty
	{
		internal readonly string PropertyName;
		internal readonly Type ReturnType;
		internal readonly Type DeclaringType;
		internal readonly object DefaultValue;
		internal readonly Action<BindableObject, object, object> Changed;

		BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, Action<BindableObject, object, object> changed)
		{
			PropertyName = propertyName;
			ReturnType = returnType;
			DeclaringType = declaringType;
			DefaultValue = Values.Convert(defaultValue, returnType);
			Changed = changed;
		}

		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue) => new BindableProperty(propertyName, returnType, declaringType, defaultValue, null);

		internal static BindableProperty Create<T>(string propertyName, Type declaringType, object defaultValue = null, Action<BindableObject, object, object> changed = null) => new BindableProperty(propertyName, typeof(T), declaringType, defaultValue, changed);

		public override string ToString() => DeclaringType.Name + "." + PropertyName;
	}

	public abstract class BindableObject : INotifyPropertyChanged
	{
		/// <summary>What a property holds on one object: its value, where the value came from, and what keeps it up to date.</summary>
		sealed class Slot
		{
			public object Value;
			public bool IsSet;
			public bool FromStyle;
			public Binding Binding;
			public string DynamicKey;
		}

		readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
		object bindingContext;
		bool bindingContextSet;

		public event PropertyChangedEventHandler PropertyChanged;

		public object BindingContext
		{
			get { return bindingContext; }
			set
			{
				bindingContextSet = true;
				ChangeBindingContext(value);
			}
		}

		public object GetValue(BindableProperty property) => slots.TryGetValue(property, out var slot) && slot.IsSet ? slot.Value : property.DefaultValue;

		/// <summary>
		/// A local value leaves any binding on the property in place here, so the next change on
		/// the source overwrites it; Xamarin.Forms removes a one-way binding when SetValue is
		/// called.
		/// </summary>
		public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false);

		public void SetBinding(BindableProperty targetProperty, string path)
		{
			var slot = SlotOf(targetProperty);
			slot.Binding?.Detach();
			slot.Binding = new Binding(this, targetProperty, path);
			slot.Binding.Attach(bindingContext);
		}

		Slot SlotOf(BindableProperty property)
		{
			if (!slots.TryGetValue(property, out var slot)) slots[property] = slot = new Slot();
			return slot;
		}

		internal void SetValueCore(BindableProperty property, object value, bool fromStyle)
		{
			value = Values.Convert(value, property.ReturnType);
			var slot = SlotOf(property);
			if (fromStyle && slot.IsSet && !slot.FromStyle) return;
			var old = slot.IsSet ? slot.Value : property.DefaultValue;
			slot.Value = value;
			slot.IsSet = true;
			slot.FromStyle = fromStyle;
			if (Equals(old, value)) return;
			property.Changed?.Invoke(this, old, value);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
		}

		/// <summary>Takes back a value a style gave, when the style goes.</summary>
		internal void ClearStyleValue(BindableProperty property)
		{
			if (!slots.TryGetValue(property, out var slot) || !slot.IsSet || !slot.FromStyle) return;
			var old = slot.Value;
			slot.IsSet = slot.FromStyle = false;
			slot.Value = null;
			if (Equals(old, property.DefaultValue)) return;
			property.Changed?.Invoke(this, old, property.DefaultValue);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
		}

		internal void SetDynamicKey(BindableProperty property, string key) => SlotOf(property).DynamicKey = key;

		internal IEnumerable<KeyValuePair<BindableProperty, string>> DynamicKeys => slots.Where(s => s.Value.DynamicKey != null).Select(s => new KeyValuePair<BindableProperty, string>(s.Key, s.Value.DynamicKey)).ToList();

		/// <summary>A context from the parent; ignored once the object was given its own.</summary>
		internal void InheritBindingContext(object context)
		{
			if (!bindingContextSet) ChangeBindingContext(context);
		}

		void ChangeBindingContext(object context)
		{
			if (ReferenceEquals(context, bindingContext)) return;
			bindingContext = context;
			foreach (var slot in slots.Values.Where(s => s.Binding != null).ToList()) slot.Binding.Attach(context);
			OnBindingContextChanged();
		}

		internal virtual void OnBindingContextChanged()
		{
		}
	}

	/// <summary>A one-way binding from a property of the BindingContext (a single-level path) to a bindable property.</summary>
	internal sealed class Binding
	{
		readonly BindableObject target;
		readonly BindableProperty property;
		readonly string path;
		object source;

		internal Binding(BindableObject target, BindableProperty property, string path)
		{
			this.target = target;
			this.property = property;
			this.path = path;
		}

		internal void Attach(object context)
		{
			Detach();
			source = context;
			if (source is INotifyPropertyChanged notifying) notifying.PropertyChanged += SourceChanged;
			Apply();
		}

		internal void Detach()
		{
			if (source is INotifyPropertyChanged notifying) notifying.PropertyChanged -= SourceChanged;
			source = null;
		}

		void SourceChanged(object sender, PropertyChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path) Apply();
		}

		void Apply()
		{
			if (source == null) return;
			if (string.IsNullOrEmpty(path) || path == ".")
			{
				target.SetValueCore(property, source, false);
				return;
			}
			var info = source.GetType().GetProperty(path);
			if (info == null)
			{
				Console.WriteLine("Binding: '" + path + "' property not found on '" + source.GetType().FullName + "', target property: '" + property + "'");
				return;
			}
			target.SetValueCore(property, info.GetValue(source), false);
		}
	}
}
