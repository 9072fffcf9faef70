// Stand-in for the bit of Java reflection NotificationsUtils uses (Class, Method, Field, Integer, String) and Java.Interop's ExportAttribute.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
	public sealed class Class : Object
	{
		internal readonly string Name;
		internal readonly Dictionary<string, Reflect.Method> Methods = new Dictionary<string, Reflect.Method>();
		internal readonly Dictionary<string, Reflect.Field> Fields = new Dictionary<string, Reflect.Field>();

		Class(string name) { Name = name; }

		// The one class the app looks up: AppOpsManager, with checkOpNoThrow and OP_POST_NOTIFICATION (11).
		static Class AppOps()
		{
			var c = new Class("android.app.AppOpsManager");
			c.Methods["checkOpNoThrow"] = new Reflect.Method((target, args) => new Object(((global::Android.App.AppOpsManager)target).CheckOpNoThrow((int)args[0], (int)args[1], args[2]?.ToString())));
			c.Fields["OP_POST_NOTIFICATION"] = new Reflect.Field(global::Android.App.AppOpsManager.OpPostNotification);
			return c;
		}

		public static Class ForName(string className)
		{
			if (className == "android.app.AppOpsManager") return AppOps();
			// Failures here throw a plain Java.Lang.Exception that names the Java exception, not
			// the Java exception type.
			throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public static Class FromType(Type type) => new Class(type.FullName);

		public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
		{
			// The parameter types are ignored and methods are found by name alone; Java matches
			// the whole signature.
			if (Methods.TryGetValue(name, out var method)) return method;
			throw new Exception("java.lang.NoSuchMethodException: " + Name + "." + name);
		}

		public Reflect.Field GetDeclaredField(string name)
		{
			if (Fields.TryGetValue(name, out var field)) return field;
			throw new Exception("java.lang.NoSuchFieldException: " + name);
		}
	}

	public sealed class Integer : Object
	{
		public static readonly Class Type = Class.FromType(typeof(int));
	}

	public sealed class String : Object
	{
	}
}

namespace Java.Lang.Reflect
{
	public sealed class Method : Object
	{
		readonly Func<Object, Object[], Object> body;
		internal Method(Func<Object, Object[], Object> body) { this.body = body; }
		public Object Invoke(Object obj, params Object[] args) => body(obj, args);
	}

	public sealed class Field : Object
	{
		readonly int value;
		internal Field(int value) { this.value = value; }
		public int GetInt(Object obj) => value;
	}
}

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}
