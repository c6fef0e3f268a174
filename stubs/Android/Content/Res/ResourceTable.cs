// Stand-in for aapt's resource table: resource ids are read from the designer `Resource` classes
// of the app and its libraries (and Android.Resource for the framework), the values from the
// Resources/values*/ XML files copied next to the app, the other resources from their files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Content.Res
{
	internal sealed class ResourceTable
	{
		internal const string AndroidNs = "http://schemas.android.com/apk/res/android";

		static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
		{
			["Attribute"] = "attr", ["Id"] = "id", ["Layout"] = "layout", ["String"] = "string", ["Drawable"] = "drawable",
			["Color"] = "color", ["Array"] = "array", ["Menu"] = "menu", ["Xml"] = "xml", ["Integer"] = "integer",
			["Mipmap"] = "mipmap", ["Style"] = "style", ["Boolean"] = "bool", ["Dimension"] = "dimen", ["Animation"] = "anim",
			["Raw"] = "raw"
		};

		readonly Dictionary<int, (string Type, string Name)> _names = new Dictionary<int, (string, string)>();
		readonly Dictionary<(string Type, string Name), int> _ids = new Dictionary<(string, string), int>();
		readonly Dictionary<(string Type, string Name), int> _framework = new Dictionary<(string, string), int>();
		readonly Dictionary<(string Type, string Name), XElement> _values = new Dictionary<(string, string), XElement>();
		readonly Dictionary<string, Dictionary<string, int>> _attrEnums = new Dictionary<string, Dictionary<string, int>>();

		public ResourceTable(string directory)
		{
			Directory = directory;
			AddResourceClass(typeof(Android.Resource), true);
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				AddAssembly(assembly);
			// Only XML files directly in a folder named exactly values are read, so qualified
			// folders such as values-fr or values-night never load, while Android picks among them
			// by the device configuration.
			if (System.IO.Directory.Exists(directory))
				foreach (var file in System.IO.Directory.GetFiles(directory, "*.xml", SearchOption.AllDirectories)
				                           .Where(f => Path.GetFileName(Path.GetDirectoryName(f)) == "values").OrderBy(f => f, StringComparer.Ordinal))
					LoadValues(XDocument.Load(file).Root);
		}

		public string Directory { get; }

		void AddAssembly(Assembly assembly)
		{
			if (assembly.IsDynamic || assembly == typeof(Android.Resource).Assembly)
				return;
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			foreach (var type in types.Where(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("String") != null))
				AddResourceClass(type, false);
		}

		void AddResourceClass(Type resource, bool framework)
		{
			foreach (var nested in resource.GetNestedTypes())
			{
				if (!Kinds.TryGetValue(nested.Name, out var kind))
					continue;
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				{
					var id = (int)field.GetValue(null);
					if (framework)
					{
						_framework[(kind, Normalize(field.Name))] = id;
						_names[id] = (kind, "android:" + System.Text.RegularExpressions.Regex.Replace(field.Name, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant());
					}
					else
					{
						_ids[(kind, field.Name)] = id;
						_names[id] = (kind, field.Name);
					}
				}
			}
		}

		static string Normalize(string name) => name.Replace("_", "").ToLowerInvariant();

		void LoadValues(XElement resources)
		{
			foreach (var element in resources.Elements())
			{
				var name = (string)element.Attribute("name");
				if (name == null)
					continue;
				var type = element.Name.LocalName;
				if (type == "string-array" || type == "integer-array")
					type = "array";
				else if (type == "item")
					type = (string)element.Attribute("type");
				else if (type == "declare-styleable")
				{
					foreach (var attr in element.Elements("attr"))
						LoadValues(new XElement("resources", attr));
					continue;
				}
				if (type == "attr")
				{
					var enums = element.Elements().Where(e => e.Name.LocalName == "enum" || e.Name.LocalName == "flag").ToList();
					if (enums.Count > 0)
						_attrEnums[name] = enums.ToDictionary(e => (string)e.Attribute("name"), e => ParseInt((string)e.Attribute("value")));
					continue;
				}
				_values[(type, FieldName(name))] = element;
			}
		}

		/// <summary>aapt turns the dots of a resource name into underscores for its field.</summary>
		internal static string FieldName(string name) => name.Replace('.', '_');

		static int ParseInt(string text) => text.StartsWith("0x") ? Convert.ToInt32(text.Substring(2), 16) : int.Parse(text, CultureInfo.InvariantCulture);

		/// <summary>The id of a resource by type and name, or 0 if it has none.</summary>
		public int GetId(string type, string name)
		{
			if (name.StartsWith("android:"))
				return _framework.TryGetValue((type, Normalize(name.Substring(8))), out var frameworkId) ? frameworkId : 0;
			return _ids.TryGetValue((type, FieldName(name)), out var id) ? id : 0;
		}

		/// <summary>The id a reference such as "@string/x", "@+id/x" or "@android:id/list" names.</summary>
		public int GetId(string reference)
		{
			var text = reference.TrimStart('@', '?').Replace("+", "");
			var slash = text.IndexOf('/');
			var type = text.Substring(0, slash);
			var name = text.Substring(slash + 1);
			if (type.StartsWith("android:"))
			{
				type = type.Substring(8);
				name = "android:" + name;
			}
			var id = GetId(type, name);
			if (id == 0)
				throw new Android.Content.Res.Resources.NotFoundException(reference);
			return id;
		}

		public (string Type, string Name) GetName(int id)
		{
			if (_names.TryGetValue(id, out var name))
				return name;
			throw new Android.Content.Res.Resources.NotFoundException("0x" + id.ToString("x8"));
		}

		XElement Value(int id, string type)
		{
			var name = GetName(id);
			if (name.Type != type || !_values.TryGetValue(name, out var element))
				throw new Android.Content.Res.Resources.NotFoundException(type + "/" + name.Name);
			return element;
		}

		/// <summary>A value's text, following @type/name references, with aapt's escapes undone.</summary>
		string Text(string text)
		{
			if (text.StartsWith("@") && text.Contains("/"))
			{
				var id = GetId(text);
				return Text(Value(id, GetName(id).Type).Value);
			}
			var trimmed = text.Trim();
			if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"')
				trimmed = trimmed.Substring(1, trimmed.Length - 2);
			var result = new StringBuilder();
			for (var i = 0; i < trimmed.Length; i++)
			{
				if (trimmed[i] == '\\' && i + 1 < trimmed.Length)
				{
					var next = trimmed[++i];
					result.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
				}
				else
					result.Append(trimmed[i]);
			}
			return result.ToString();
		}

		public string GetString(int id) => Text(Value(id, "string").Value);

		public string[] GetStringArray(int id) => Value(id, "array").Elements("item").Select(e => Text(e.Value)).ToArray();

		public int GetColor(int id) => ParseColor(Value(id, "color").Value.Trim());

		public int GetInteger(int id) => ParseInt(Text(Value(id, "integer").Value));

		public bool GetBoolean(int id) => bool.Parse(Text(Value(id, "bool").Value));

		public int ParseColor(string text)
		{
			if (text.StartsWith("@"))
				return GetColor(GetId(text));
			var hex = text.TrimStart('#');
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			var value = Convert.ToUInt32(hex, 16);
			return (int)(hex.Length == 6 ? value | 0xFF000000 : value);
		}

		/// <summary>The text of an XML attribute value as the app reads it: @string references resolved.</summary>
		public string ResolveText(string value) => value != null && value.StartsWith("@string/") ? GetString(GetId(value)) : value;

		/// <summary>The value an enum or flag attribute of this name gives the text, if it is one.</summary>
		public bool TryGetAttrEnum(string attr, string text, out int value)
		{
			value = 0;
			if (!_attrEnums.TryGetValue(attr, out var values))
				return false;
			foreach (var part in text.Split('|'))
			{
				if (!values.TryGetValue(part.Trim(), out var v))
					return false;
				value |= v;
			}
			return true;
		}

		/// <summary>The file of a file resource (layout, menu, xml, drawable...).</summary>
		public string GetFile(int id)
		{
			// Only the folder named exactly after the type is searched and the first file with a
			// matching name is taken, so alternatives such as drawable-hdpi or layout-land never
			// apply, unlike Android's choice by configuration.
			var name = GetName(id);
			var folder = Path.Combine(Directory, name.Type);
			var file = System.IO.Directory.Exists(folder)
				? System.IO.Directory.GetFiles(folder).FirstOrDefault(f => FieldName(Path.GetFileNameWithoutExtension(f)) == name.Name)
				: null;
			if (file == null)
				throw new Android.Content.Res.Resources.NotFoundException(name.Type + "/" + name.Name);
			return file;
		}

		public XElement GetXml(int id) => XDocument.Load(GetFile(id)).Root;
	}
}
