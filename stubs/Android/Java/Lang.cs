// Stand-in for the Java.Lang binding of Mono.Android: the managed peers of Java objects, their
// classes, strings and exceptions.
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
		}

		/// <summary>The Java class of this object: its C# type.</summary>
		public Class Class => new Class(GetType());

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>What a boxed Java value stands for; the object itself otherwise.</summary>
		internal virtual object Value => this;

		public static implicit operator Object(string value) => value == null ? null : new String(value);
		public static implicit operator Object(int value) => new Boxed(value);
		public static implicit operator Object(long value) => new Boxed(value);
		public static implicit operator Object(double value) => new Boxed(value);
		public static implicit operator Object(float value) => new Boxed(value);
		public static implicit operator Object(bool value) => new Boxed(value);

		public static implicit operator Object(byte[] value) => value == null ? null : new Boxed(value);

		public static explicit operator string(Object value) => value?.ToString();

		public static explicit operator byte[](Object value) => (byte[])value?.Value;
		public static explicit operator bool(Object value) => (bool)value.Value;
		public static explicit operator int(Object value) => (int)value.Value;
		public static explicit operator double(Object value) => System.Convert.ToDouble(value.Value);
	}

	/// <summary>A primitive value boxed as java.lang.Integer, Double and the like.</summary>
	internal sealed class Boxed : Object
	{
		readonly object _value;

		public Boxed(object value)
		{
			_value = value;
		}

		internal override object Value => _value;

		public override string ToString() => System.Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public sealed class Class : Object
	{
		internal Type Type { get; }

		internal Class(Type type)
		{
			Type = type;
		}

		public string Name => Type.FullName;

		/// <summary>A method of the class found by its Java name (lower camel case of the C# name).</summary>
		public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
		{
			var method = Type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
			                             | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
			                 .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
			                                      && m.GetParameters().Length == (parameterTypes?.Length ?? 0));
			if (method == null)
				throw new NoSuchMethodException(name);
			return new Reflect.Method(method);
		}

		public override string ToString() => "class " + Type.FullName;
	}

	public interface ICharSequence
	{
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string _value;

		public String(string value)
		{
			_value = value;
		}

		/// <summary>Java's String.format: %s, %d, %f, %n$s and %% over the arguments.</summary>
		public static string Format(string format, params Object[] args) => Android.Util.JavaFormat.Format(format, args);

		internal override object Value => _value;

		public override string ToString() => _value;
	}

	public class Throwable : System.Exception
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception()
		{
		}

		public Exception(string message) : base(message)
		{
		}
	}

	public class RuntimeException : Exception
	{
		public RuntimeException()
		{
		}

		public RuntimeException(string message) : base(message)
		{
		}
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}

	public class NoSuchMethodException : Exception
	{
		public NoSuchMethodException(string message) : base(message)
		{
		}
	}
}

namespace Java.Lang.Reflect
{
	public sealed class Method : Object
	{
		readonly System.Reflection.MethodInfo _method;

		internal Method(System.Reflection.MethodInfo method)
		{
			_method = method;
		}

		public Object Invoke(Object receiver, params Object[] args)
		{
			var result = _method.Invoke(receiver, args?.Cast<object>().ToArray());
			return result as Object ?? (result == null ? null : new String(result.ToString()));
		}
	}
}

namespace Java.IO
{
	/// <summary>Stand-in for java.io.IOException: a failed connect or a broken stream.</summary>
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}
}

namespace Java.Util
{
	/// <summary>Stand-in for java.util.Locale: the phone's language and country.</summary>
	public sealed class Locale : Java.Lang.Object
	{
		public Locale(string language, string country)
		{
			Language = language ?? "";
			Country = country ?? "";
		}

		public string Language { get; }

		public string Country { get; }

		/// <summary>The process-wide default; the phone sets it from its own locale.</summary>
		public static Locale Default { get; set; } = new Locale("en", "US");

		public override string ToString() => Country.Length > 0 ? Language + "_" + Country : Language;
	}
}
