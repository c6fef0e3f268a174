// Stand-in for the support library's v7 preferences: preference screens inflated from the app's
// XML (defaults persisted on attach, as the support library does), the preference types the app
// uses with their click and change events, the default preference manager, and the fragment that
// shows a screen (the phone's `pref` command acts on it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Support.V7.Preferences
{
	public class Preference : Java.Lang.Object
	{
		ICharSequence _summary;
		string _missingClass;

		public Preference(Context context) : this(context, null)
		{
		}

		public Preference(Context context, IAttributeSet attrs)
		{
			Context = context;
			if (attrs == null)
				return;
			var table = context.Resources.Table;
			string Get(string name) => attrs.GetAttributeValue(ResourceTable.AndroidNs, name);
			Key = Get("key");
			Title = table.ResolveText(Get("title"));
			var summary = table.ResolveText(Get("summary"));
			_summary = summary == null ? null : new Java.Lang.String(summary);
			// The default is kept as raw attribute text, so a resource reference is not resolved,
			// unlike the support library, which reads the attribute's typed value.
			DefaultText = Get("defaultValue");
			Enabled = Get("enabled") != "false";
			Persistent = Get("persistent") != "false";
			var intent = (attrs as XmlAttributeSet)?.Element.Element("intent");
			if (intent != null)
			{
				// As in the manifest, an activity is found by the name it registers, not by its C# type.
				XNamespace android = ResourceTable.AndroidNs;
				var target = (string)intent.Attribute(android + "targetClass");
				var type = (string)intent.Attribute(android + "targetPackage") == ActivityThread.PackageName
					? ActivityThread.AppAssembly?.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.Name == target)
					: null;
				Intent = type != null ? new Intent(context, type) : new Intent((string)intent.Attribute(android + "action"));
				_missingClass = type == null ? target : null;
			}
		}

		public Preference(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		public Preference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
		{
		}

		protected Preference(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		/// <summary>The android:defaultValue text of the XML, if any.</summary>
		internal string DefaultText { get; }

		public Context Context { get; }

		public string Key { get; set; }

		public string Title { get; set; }

		public bool Enabled { get; set; } = true;

		public bool Persistent { get; set; } = true;

		public Intent Intent { get; set; }

		internal PreferenceGroup ParentGroup { get; set; }

		public PreferenceManager PreferenceManager { get; private set; }

		public ISharedPreferences SharedPreferences => PreferenceManager?.SharedPreferences;

		public virtual ICharSequence SummaryFormatted
		{
			get => _summary;
			set => _summary = value;
		}

		public string Summary
		{
			get => SummaryFormatted?.ToString();
			set => SummaryFormatted = value == null ? null : new Java.Lang.String(value);
		}

		public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

		public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

		/// <summary>Asks the change listener; false keeps the old value.</summary>
		public bool CallChangeListener(Java.Lang.Object newValue)
		{
			if (PreferenceChange == null)
				return true;
			var args = new PreferenceChangeEventArgs(true, this, newValue);
			PreferenceChange(this, args);
			return args.Handled;
		}

		/// <summary>A tap: the click listener, else the preference's own action, else its intent.</summary>
		internal void PerformClick()
		{
			if (!Enabled)
				return;
			OnClick();
			if (PreferenceClick != null)
			{
				var args = new PreferenceClickEventArgs(true, this);
				PreferenceClick(this, args);
				if (args.Handled)
					return;
			}
			if (_missingClass != null)
				throw new ActivityNotFoundException("Unable to find explicit activity class " + _missingClass);
			if (Intent != null)
				ActivityThread.StartActivity(Intent, ActivityThread.Top, -1, null);
		}

		protected virtual void OnClick()
		{
		}

		bool ShouldPersist => PreferenceManager != null && Persistent && Key != null;

		protected bool PersistString(string value)
		{
			if (!ShouldPersist)
				return false;
			if (value == GetPersistedString(null))
				return true;
			SharedPreferences.Edit().PutString(Key, value).Apply();
			return true;
		}

		protected string GetPersistedString(string defaultReturnValue) => ShouldPersist ? SharedPreferences.GetString(Key, defaultReturnValue) : defaultReturnValue;

		protected bool PersistBoolean(bool value)
		{
			if (!ShouldPersist)
				return false;
			SharedPreferences.Edit().PutBoolean(Key, value).Apply();
			return true;
		}

		protected bool GetPersistedBoolean(bool defaultReturnValue) => ShouldPersist ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue;

		/// <summary>Attached to a manager: restores the stored value, or sets and stores the default.</summary>
		internal virtual void OnAttachedToHierarchy(PreferenceManager manager)
		{
			PreferenceManager = manager;
			if (!ShouldPersist || !SharedPreferences.Contains(Key))
			{
				if (DefaultText != null)
					OnSetInitialValue(false, OnGetDefaultValue(DefaultText));
			}
			else
				OnSetInitialValue(true, null);
		}

		internal virtual Java.Lang.Object OnGetDefaultValue(string text) => text;

		protected virtual void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
		}

		/// <summary>What the screen print shows of the preference's value.</summary>
		internal virtual string Describe() => "";

		public class PreferenceClickEventArgs : EventArgs
		{
			public PreferenceClickEventArgs(bool handled, Preference preference)
			{
				Handled = handled;
				Preference = preference;
			}

			public bool Handled { get; set; }

			public Preference Preference { get; }
		}

		public class PreferenceChangeEventArgs : EventArgs
		{
			public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue)
			{
				Handled = handled;
				Preference = preference;
				NewValue = newValue;
			}

			public bool Handled { get; set; }

			public Preference Preference { get; }

			public Java.Lang.Object NewValue { get; }
		}

		public class BaseSavedState : AbsSavedState
		{
			public BaseSavedState(IParcelable superState) : base(superState)
			{
			}

			public BaseSavedState(Parcel source) : base(source)
			{
			}
		}
	}

	public abstract class DialogPreference : Preference
	{
		protected DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			// Without android:dialogTitle this stub leaves DialogTitle null, while the support
			// library falls back to the preference's title.
			DialogTitle = attrs == null ? null : context.Resources.Table.ResolveText(attrs.GetAttributeValue(ResourceTable.AndroidNs, "dialogTitle"));
		}

		protected DialogPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string DialogTitle { get; set; }

		/// <summary>The value the user enters in the dialog and confirms: it goes through the change listener.</summary>
		internal abstract void Enter(string value);
	}

	public class EditTextPreference : DialogPreference
	{
		string _text;

		public EditTextPreference(Context context) : base(context, null)
		{
		}

		public EditTextPreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public EditTextPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
		{
		}

		public EditTextPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
		{
		}

		protected EditTextPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual string Text
		{
			get => _text;
			set
			{
				_text = value;
				PersistString(value);
			}
		}

		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) =>
			Text = restorePersistedValue ? GetPersistedString(_text) : defaultValue?.ToString();

		internal override void Enter(string value)
		{
			if (CallChangeListener(value))
				Text = value;
		}

		internal override string Describe() => "text=\"" + Text + "\"";
	}

	public class ListPreference : DialogPreference
	{
		string _value;

		public ListPreference(Context context) : base(context, null)
		{
		}

		public ListPreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs == null)
				return;
			var entries = attrs.GetAttributeValue(ResourceTable.AndroidNs, "entries");
			var values = attrs.GetAttributeValue(ResourceTable.AndroidNs, "entryValues");
			var table = context.Resources.Table;
			if (entries != null)
				Entries = table.GetStringArray(table.GetId(entries));
			if (values != null)
				EntryValues = table.GetStringArray(table.GetId(values));
		}

		protected ListPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string[] Entries { get; set; } = new string[0];

		public string[] EntryValues { get; set; } = new string[0];

		public string Value
		{
			get => _value;
			set
			{
				_value = value;
				PersistString(value);
			}
		}

		public string Entry
		{
			get
			{
				var index = FindIndexOfValue(_value);
				return index >= 0 && index < Entries.Length ? Entries[index] : null;
			}
		}

		public int FindIndexOfValue(string value) => Array.IndexOf(EntryValues, value);

		/// <summary>As the support library does, a summary with %s shows the chosen entry.</summary>
		public override ICharSequence SummaryFormatted
		{
			get
			{
				var summary = base.SummaryFormatted?.ToString();
				return summary == null ? null : new Java.Lang.String(summary.Contains("%s") ? Android.Util.JavaFormat.Format(summary, Entry ?? "") : summary);
			}
			set => base.SummaryFormatted = value;
		}

		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) =>
			Value = restorePersistedValue ? GetPersistedString(_value) : defaultValue?.ToString();

		/// <summary>The user picks an entry, by its value or its text.</summary>
		internal override void Enter(string value)
		{
			var index = FindIndexOfValue(value);
			if (index < 0)
				index = Array.IndexOf(Entries, value);
			if (index < 0)
				throw new ArgumentException(Key + " has no entry " + value + " (" + string.Join(", ", EntryValues) + ")");
			if (CallChangeListener(EntryValues[index]))
				Value = EntryValues[index];
		}
	}

	public abstract class TwoStatePreference : Preference
	{
		bool _checked;

		protected TwoStatePreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool Checked
		{
			get => _checked;
			set
			{
				_checked = value;
				PersistBoolean(value);
			}
		}

		/// <summary>
		/// The default must be the text true or false, and bool.Parse throws on anything else,
		/// including a resource reference; the support library reads a typed boolean here.
		/// </summary>
		internal override Java.Lang.Object OnGetDefaultValue(string text) => bool.Parse(text);

		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) =>
			Checked = restorePersistedValue ? GetPersistedBoolean(_checked) : (bool)defaultValue;

		/// <summary>A tap toggles it, if the change listener agrees.</summary>
		protected override void OnClick()
		{
			var value = !Checked;
			if (CallChangeListener(value))
				Checked = value;
		}

		internal override string Describe() => Checked ? "checked" : "unchecked";
	}

	public class CheckBoxPreference : TwoStatePreference
	{
		public CheckBoxPreference(Context context) : base(context, null)
		{
		}

		public CheckBoxPreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class SwitchPreferenceCompat : TwoStatePreference
	{
		public SwitchPreferenceCompat(Context context) : base(context, null)
		{
		}

		public SwitchPreferenceCompat(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public abstract class PreferenceGroup : Preference
	{
		readonly List<Preference> _preferences = new List<Preference>();

		protected PreferenceGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal IReadOnlyList<Preference> Preferences => _preferences;

		public bool AddPreference(Preference preference)
		{
			if (_preferences.Contains(preference))
				return true;
			_preferences.Add(preference);
			preference.ParentGroup = this;
			if (PreferenceManager != null)
				preference.OnAttachedToHierarchy(PreferenceManager);
			return true;
		}

		public bool RemovePreference(Preference preference)
		{
			preference.ParentGroup = null;
			return _preferences.Remove(preference);
		}

		public Preference FindPreference(string key)
		{
			foreach (var preference in _preferences)
			{
				if (preference.Key == key)
					return preference;
				if (preference is PreferenceGroup group && group.FindPreference(key) is Preference found)
					return found;
			}
			return null;
		}

		internal override void OnAttachedToHierarchy(PreferenceManager manager)
		{
			base.OnAttachedToHierarchy(manager);
			foreach (var preference in _preferences)
				preference.OnAttachedToHierarchy(manager);
		}
	}

	public class PreferenceCategory : PreferenceGroup
	{
		public PreferenceCategory(Context context) : base(context, null)
		{
		}

		public PreferenceCategory(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public sealed class PreferenceScreen : PreferenceGroup
	{
		public PreferenceScreen(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class PreferenceManager : Java.Lang.Object
	{
		const string HasSetDefaultValues = "_has_set_default_values";

		readonly Context _context;

		internal PreferenceManager(Context context)
		{
			_context = context;
		}

		public ISharedPreferences SharedPreferences => GetDefaultSharedPreferences(_context);

		public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
			context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);

		/// <summary>Stores the defaults of a preference screen once (or again with readAgain).</summary>
		public static void SetDefaultValues(Context context, int resId, bool readAgain)
		{
			var marker = context.GetSharedPreferences(HasSetDefaultValues, FileCreationMode.Private);
			if (!readAgain && marker.GetBoolean(HasSetDefaultValues, false))
				return;
			new PreferenceManager(context).Inflate(resId, null);
			marker.Edit().PutBoolean(HasSetDefaultValues, true).Apply();
		}

		/// <summary>Builds the screen from XML (into an existing one) and attaches its preferences.</summary>
		internal PreferenceScreen Inflate(int resId, PreferenceScreen into)
		{
			var root = _context.Resources.Table.GetXml(resId);
			var screen = into ?? (PreferenceScreen)Create(root);
			foreach (var child in root.Elements().Where(e => e.Name.LocalName != "intent"))
				Add(screen, child);
			screen.OnAttachedToHierarchy(this);
			return screen;
		}

		void Add(PreferenceGroup group, XElement element)
		{
			var preference = Create(element);
			group.AddPreference(preference);
			if (preference is PreferenceGroup child)
				foreach (var e in element.Elements().Where(e => e.Name.LocalName != "intent"))
					Add(child, e);
		}

		Preference Create(XElement element)
		{
			var tag = element.Name.LocalName;
			var type = typeof(Preference).Assembly.GetType("Android.Support.V7.Preferences." + tag)
			           ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetType(tag)).FirstOrDefault(t => t != null)
			           ?? throw new InflateException("Error inflating preference " + tag);
			return (Preference)Activator.CreateInstance(type, _context, new XmlAttributeSet(element, _context.Resources.Table));
		}
	}

	public abstract class PreferenceFragmentCompat : Android.Support.V4.App.Fragment
	{
		PreferenceScreen _screen;

		protected PreferenceFragmentCompat()
		{
		}

		public PreferenceManager PreferenceManager { get; private set; }

		public PreferenceScreen PreferenceScreen
		{
			get => _screen;
			set => _screen = value;
		}

		public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			PreferenceManager = new PreferenceManager(Activity);
			// rootKey is always null here; the support library passes the root key from the
			// fragment's arguments.
			OnCreatePreferences(savedInstanceState, null);
		}

		/// <summary>
		/// The view is an empty view group standing for the list; the support library inflates a
		/// RecyclerView that shows the screen's preferences.
		/// </summary>
		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
			new PreferenceListView(Activity, this);

		public void AddPreferencesFromResource(int preferencesResId) => _screen = PreferenceManager.Inflate(preferencesResId, _screen);

		public Preference FindPreference(string key) => _screen?.FindPreference(key);
	}

	/// <summary>The list of a preference fragment's screen; the screen print shows its preferences.</summary>
	internal sealed class PreferenceListView : ViewGroup
	{
		public PreferenceListView(Context context, PreferenceFragmentCompat fragment) : base(context)
		{
			Fragment = fragment;
		}

		internal PreferenceFragmentCompat Fragment { get; }
	}
}
