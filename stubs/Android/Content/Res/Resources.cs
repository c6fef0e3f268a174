// Stand-in for Android.Content.Res: resources read through the ResourceTable, the configuration
// (locale, orientation), themes with their styled attributes, and the app's assets folder.
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal readonly ResourceTable Table;

		internal Resources(ResourceTable table)
		{
			Table = table;
			AppTheme = new Theme(this);
		}

		internal Theme AppTheme { get; }

		public Configuration Configuration { get; } = new Configuration();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

		public string GetString(int id) => Table.GetString(id);

		public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat.Format(Table.GetString(id), formatArgs);

		public string GetText(int id) => Table.GetString(id);

		public string[] GetStringArray(int id) => Table.GetStringArray(id);

		public int GetInteger(int id) => Table.GetInteger(id);

		public bool GetBoolean(int id) => Table.GetBoolean(id);

		public Color GetColor(int id) => new Color(Table.GetColor(id));

		/// <summary>
		/// The theme argument is ignored here, so theme-dependent colours come out as the table's
		/// plain value; on Android the theme resolves them.
		/// </summary>
		public Color GetColor(int id, Theme theme) => new Color(Table.GetColor(id));

		/// <summary>
		/// This always yields a BitmapDrawable named after the resource, whereas Android returns
		/// whatever drawable type the resource defines, such as vector or shape drawables.
		/// </summary>
		public Drawable GetDrawable(int id) => new BitmapDrawable(this, id);

		public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

		/// <summary>The id of a resource by name ("Material.Steel", or "string/x"), 0 if none.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			var slash = name.IndexOf('/');
			if (slash >= 0)
			{
				defType = name.Substring(0, slash);
				name = name.Substring(slash + 1);
			}
			var colon = name.IndexOf(':');
			if (colon >= 0)
				name = name.Substring(colon + 1);
			return Table.GetId(defType, name);
		}

		public string GetResourceEntryName(int id)
		{
			var name = Table.GetName(id).Name;
			return name.StartsWith("android:") ? name.Substring(8) : name;
		}

		public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
		{
			// Only the locale and orientation are copied and the metrics are ignored; Android
			// takes over the whole configuration and the display metrics.
			Configuration.Locale = config.Locale;
			Configuration.Orientation = config.Orientation;
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string name) : base("Resource not found: " + name)
			{
			}
		}

		public class Theme : Java.Lang.Object
		{
			readonly Resources _resources;

			internal Theme(Resources resources)
			{
				_resources = resources;
			}

			/// <summary>The values the attribute set gives the attrs of a styleable, by index.</summary>
			public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
			{
				// Only the attribute set is read: defStyleAttr, defStyleRes and the theme's styles
				// are ignored, while Android falls back to them for attributes the set leaves out.
				var values = attrs.Select(attr =>
				{
					var name = _resources.Table.GetName(attr).Name;
					return (name, set?.GetAttributeValue(null, name.StartsWith("android:") ? name.Substring(8) : name));
				}).ToArray();
				return new TypedArray(_resources, values);
			}
		}
	}

	public class TypedArray : Java.Lang.Object
	{
		readonly Resources _resources;
		readonly (string Attr, string Value)[] _values;

		internal TypedArray(Resources resources, (string, string)[] values)
		{
			_resources = resources;
			_values = values;
		}

		public int Length() => _values.Length;

		public bool HasValue(int index) => _values[index].Value != null;

		string Text(int index) => _values[index].Value;

		int? Int(int index)
		{
			var text = Text(index);
			if (text == null)
				return null;
			if (_resources.Table.TryGetAttrEnum(_values[index].Attr, text, out var value))
				return value;
			if (text.StartsWith("@integer/"))
				return _resources.GetInteger(_resources.Table.GetId(text));
			return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		public bool GetBoolean(int index, bool defValue) => Text(index) == null ? defValue : bool.Parse(Text(index));

		public int GetInteger(int index, int defValue) => Int(index) ?? defValue;

		public int GetInt(int index, int defValue) => Int(index) ?? defValue;

		public float GetFloat(int index, float defValue) => Text(index) == null ? defValue : float.Parse(Text(index), System.Globalization.CultureInfo.InvariantCulture);

		public string GetString(int index) => _resources.Table.ResolveText(Text(index));

		public int GetColor(int index, int defValue) => Text(index) == null ? defValue : _resources.Table.ParseColor(Text(index));

		/// <summary>
		/// Empty here; on Android recycling hands the array back for reuse, and it must not be
		/// touched afterwards.
		/// </summary>
		public void Recycle()
		{
		}
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}

	public class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

		public Orientation Orientation { get; set; } = Orientation.Portrait;
	}

	/// <summary>The app's Assets/ folder, copied next to it.</summary>
	public class AssetManager : Java.Lang.Object
	{
		internal static string Directory => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");

		public Stream Open(string fileName) => File.OpenRead(System.IO.Path.Combine(Directory, fileName));

		public string[] List(string path) => System.IO.Directory.GetFileSystemEntries(System.IO.Path.Combine(Directory, path)).Select(System.IO.Path.GetFileName).ToArray();
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2f;
	}
}
