// Stand-in for Android's SharedPreferences: key/value pairs kept in memory and persisted to an XML
// file in the phone's storage folder (as Android keeps shared_prefs/<name>.xml), with listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
	public interface ISharedPreferences
	{
		bool GetBoolean(string key, bool defValue);
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		float GetFloat(string key, float defValue);
		bool Contains(string key);
		IDictionary<string, object> All { get; }
		ISharedPreferencesEditor Edit();
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	public interface ISharedPreferencesOnSharedPreferenceChangeListener
	{
		void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
	}

	internal sealed class SharedPreferencesImpl : ISharedPreferences
	{
		readonly string _file;
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		/// <summary>
		/// Listeners are held by strong references here, while Android holds them weakly, so an
		/// unregistered listener stays alive here as long as these preferences do.
		/// </summary>
		readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		public SharedPreferencesImpl(string file)
		{
			_file = file;
			if (File.Exists(file))
				foreach (var element in XDocument.Load(file).Root.Elements())
					_values[(string)element.Attribute("name")] = Read(element);
		}

		static object Read(XElement element)
		{
			var value = (string)element.Attribute("value");
			switch (element.Name.LocalName)
			{
				case "boolean": return bool.Parse(value);
				case "int": return int.Parse(value, CultureInfo.InvariantCulture);
				case "long": return long.Parse(value, CultureInfo.InvariantCulture);
				case "float": return float.Parse(value, CultureInfo.InvariantCulture);
				default: return element.Value;
			}
		}

		T Get<T>(string key, T defValue)
		{
			lock (_values)
			{
				if (!_values.TryGetValue(key, out var value))
					return defValue;
				if (value is T typed)
					return typed;
			}
			throw new InvalidCastException(key + " is not a " + typeof(T).Name);
		}

		public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
		public string GetString(string key, string defValue) => Get(key, defValue);
		public int GetInt(string key, int defValue) => Get(key, defValue);
		public long GetLong(string key, long defValue) => Get(key, defValue);
		public float GetFloat(string key, float defValue) => Get(key, defValue);

		public bool Contains(string key)
		{
			lock (_values)
				return _values.ContainsKey(key);
		}

		public IDictionary<string, object> All
		{
			get
			{
				lock (_values)
					return new Dictionary<string, object>(_values);
			}
		}

		public ISharedPreferencesEditor Edit() => new Editor(this);

		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (_listeners)
				if (!_listeners.Contains(listener))
					_listeners.Add(listener);
		}

		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (_listeners)
				_listeners.Remove(listener);
		}

		void Write(bool clear, Dictionary<string, object> changes)
		{
			var changed = new List<string>();
			lock (_values)
			{
				if (clear)
					_values.Clear();
				foreach (var change in changes)
				{
					if (change.Value == null)
					{
						if (_values.Remove(change.Key))
							changed.Add(change.Key);
					}
					else if (!_values.TryGetValue(change.Key, out var old) || !old.Equals(change.Value))
					{
						_values[change.Key] = change.Value;
						changed.Add(change.Key);
					}
				}
				Save();
			}
			ISharedPreferencesOnSharedPreferenceChangeListener[] listeners;
			lock (_listeners)
				listeners = _listeners.ToArray();
			// Android calls the listeners on the main thread.
			foreach (var key in changed)
				foreach (var listener in listeners)
					Android.App.ActivityThread.RunOnMainThread(() => listener.OnSharedPreferenceChanged(this, key));
		}

		void Save()
		{
			var map = new XElement("map", _values.OrderBy(v => v.Key, StringComparer.Ordinal).Select(v => v.Value is string s
				? new XElement("string", new XAttribute("name", v.Key), s)
				: new XElement(TypeName(v.Value), new XAttribute("name", v.Key), new XAttribute("value", Convert.ToString(v.Value, CultureInfo.InvariantCulture).ToLowerInvariant()))));
			Directory.CreateDirectory(Path.GetDirectoryName(_file));
			new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(_file);
		}

		static string TypeName(object value) => value is bool ? "boolean" : value is int ? "int" : value is long ? "long" : "float";

		sealed class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferencesImpl _preferences;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
			bool _clear;

			public Editor(SharedPreferencesImpl preferences)
			{
				_preferences = preferences;
			}

			ISharedPreferencesEditor Put(string key, object value)
			{
				_changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
			public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
			public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
			public ISharedPreferencesEditor Remove(string key) => Put(key, null);

			public ISharedPreferencesEditor Clear()
			{
				_clear = true;
				return this;
			}

			/// <summary>
			/// Always returns true: a failed save in Save throws out of Write instead, whereas
			/// Android's commit returns false when the write fails.
			/// </summary>
			public bool Commit()
			{
				_preferences.Write(_clear, _changes);
				return true;
			}

			/// <summary>
			/// Writes to the file at once on the calling thread, unlike Android, where apply
			/// updates memory at once and writes to disk in the background.
			/// </summary>
			public void Apply() => Commit();
		}
	}
}
