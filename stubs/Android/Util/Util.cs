// Stand-in for Android.Util: logcat written to the console, the attribute set of an inflated XML
// element, sparse arrays, and Java's string formatting that Android's getString(id, args) uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Android.Util
{
	public static class Log
	{
		static int Write(string level, string tag, string message)
		{
			Console.Error.WriteLine(level + "/" + tag + ": " + message);
			return 0;
		}

		public static int Debug(string tag, string message) => Write("D", tag, message);
		public static int Info(string tag, string message) => Write("I", tag, message);
		public static int Warn(string tag, string message) => Write("W", tag, message);
		public static int Error(string tag, string message) => Write("E", tag, message);
	}

	public interface IAttributeSet
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeValue(int index);
		/// <summary>The value of an attribute by name; a null namespace matches any.</summary>
		string GetAttributeValue(string namespaceUri, string name);
	}

	public class SparseBooleanArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, bool> _values = new SortedDictionary<int, bool>();

		public int Size() => _values.Count;

		public int KeyAt(int index) => new List<int>(_values.Keys)[index];

		public bool ValueAt(int index) => new List<bool>(_values.Values)[index];

		public bool Get(int key) => _values.TryGetValue(key, out var value) && value;

		public void Put(int key, bool value) => _values[key] = value;
	}

	/// <summary>java.util.Formatter's common conversions: %s %d %f %.Nf %x, with n$ indexes, and %%.</summary>
	internal static class JavaFormat
	{
		static readonly Regex Spec = new Regex(@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sdfxXcbn%])");

		public static string Format(string format, params object[] args)
		{
			var next = 0;
			return Spec.Replace(format, m =>
			{
				var conversion = m.Groups[5].Value;
				if (conversion == "%")
					return "%";
				if (conversion == "n")
					return "\n";
				var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
				var arg = args[index];
				var value = arg is Java.Lang.Object o ? o.Value : arg;
				string text;
				switch (conversion)
				{
					case "d":
						text = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
						break;
					case "f":
						text = Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.InvariantCulture);
						break;
					case "x":
					case "X":
						text = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(conversion, CultureInfo.InvariantCulture);
						break;
					default:
						// %b on a bool prints True or False, and %c on a number prints its digits,
						// where Java prints true, false or the character.
						text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
						break;
				}
				if (m.Groups[3].Success)
				{
					var width = int.Parse(m.Groups[3].Value);
					// Only the - and 0 flags are applied; the comma, plus, space, parenthesis and
					// # flags are matched but dropped, whereas Java applies them.
					text = m.Groups[2].Value.Contains("-") ? text.PadRight(width) : text.PadLeft(width, m.Groups[2].Value.Contains("0") ? '0' : ' ');
				}
				return text;
			});
		}
	}
}
