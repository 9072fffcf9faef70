// Stand-in for Java.Lang.Object, Throwable and Exception of Mono.Android: a plain object that can carry a boxed Java value.
using System.Linq;

namespace Java.Lang
{
	public partial class Object
	{
		internal object Value;

		public Object() { }

		internal Object(object value) { Value = value; }

		public static implicit operator Object(int value) => new Object(value);
		public static implicit operator Object(string value) => new Object(value);
		public static implicit operator Object(Object[] value) => value == null ? null : new Object(value);
		public static explicit operator int(Object value) => System.Convert.ToInt32(value.Value);

		public override string ToString()
		{
			if (Value is Object[] items) return "[" + string.Join(", ", items.Select(i => i?.ToString())) + "]";
			return Value != null ? Value.ToString() : base.ToString();
		}
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message, System.Exception inner = null) : base(message, inner) { }
		public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
		public override string ToString() => GetType().FullName + ": " + Message;
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}
}
