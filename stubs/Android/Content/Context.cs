// Stand-in for Android.Content's Context family: the app's view of its process (resources,
// preferences, broadcasts, system services, activities), backed by ActivityThread and the phone.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string VibratorService = "vibrator";
		public const string LayoutInflaterService = "layout_inflater";

		protected Context()
		{
		}

		protected Context(IntPtr handle, JniHandleOwnership transfer)
		{
		}

		public abstract Resources Resources { get; }
		public abstract string PackageName { get; }
		public abstract Context ApplicationContext { get; }
		public abstract Resources.Theme Theme { get; }
		public abstract PackageManager PackageManager { get; }
		public abstract Res.AssetManager Assets { get; }
		public abstract ContentResolver ContentResolver { get; }
		public abstract Java.Lang.Object GetSystemService(string name);
		public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
		public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);
		public abstract void UnregisterReceiver(BroadcastReceiver receiver);
		public abstract void SendBroadcast(Intent intent);
		public abstract void StartActivity(Intent intent);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public string GetString(int resId) => Resources.GetString(resId);

		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

		public string GetText(int resId) => Resources.GetString(resId);

		public Android.Graphics.Color GetColor(int resId) => Resources.GetColor(resId, Theme);

		/// <summary>
		/// Android returns a new context whose resources follow the given configuration; this stub
		/// ignores the configuration and returns the same context, so its resources do not change.
		/// </summary>
		public Context CreateConfigurationContext(Configuration configuration) => this;

		public Res.TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs) => Theme.ObtainStyledAttributes(set, attrs, 0, 0);
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper()
		{
		}

		public ContextWrapper(Context baseContext)
		{
			BaseContext = baseContext;
		}

		protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public Context BaseContext { get; private set; }

		/// <summary>Sets the context this one delegates to; wrappers (Calligraphy) come in here.</summary>
		protected virtual void AttachBaseContext(Context @base)
		{
			// Android's ContextWrapper throws IllegalStateException when a base context is already
			// set; this stub just replaces it, so a second attach swaps the delegate.
			BaseContext = @base;
		}

		internal void Attach(Context @base) => AttachBaseContext(@base);

		public override Resources Resources => BaseContext.Resources;
		public override string PackageName => BaseContext.PackageName;
		public override Context ApplicationContext => BaseContext.ApplicationContext;
		public override Resources.Theme Theme => BaseContext.Theme;
		public override PackageManager PackageManager => BaseContext.PackageManager;
		public override Res.AssetManager Assets => BaseContext.Assets;
		public override ContentResolver ContentResolver => BaseContext.ContentResolver;
		public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);
		public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);
		public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BaseContext.RegisterReceiver(receiver, filter);
		public override void UnregisterReceiver(BroadcastReceiver receiver) => BaseContext.UnregisterReceiver(receiver);
		public override void SendBroadcast(Intent intent) => BaseContext.SendBroadcast(intent);
		public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);
	}

	/// <summary>The process's own context, under every application and activity context.</summary>
	internal sealed class ContextImpl : Context
	{
		/// <summary>Preference files are shared by every context of the process.</summary>
		internal static void ClearPreferences()
		{
			lock (_preferences)
				_preferences.Clear();
		}

		static readonly Dictionary<string, SharedPreferencesImpl> _preferences = new Dictionary<string, SharedPreferencesImpl>();

		public override Resources Resources => ActivityThread.Resources;
		public override string PackageName => ActivityThread.PackageName;
		public override Context ApplicationContext => (Context)ActivityThread.Application ?? this;
		public override Resources.Theme Theme => ActivityThread.Resources.AppTheme;
		public override PackageManager PackageManager { get; } = new PackageManager();
		public override Res.AssetManager Assets { get; } = new Res.AssetManager();
		public override ContentResolver ContentResolver { get; } = new ContentResolver();

		public override Java.Lang.Object GetSystemService(string name) => ActivityThread.GetSystemService(name);

		public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			lock (_preferences)
			{
				if (!_preferences.TryGetValue(name, out var preferences))
					_preferences[name] = preferences = new SharedPreferencesImpl(System.IO.Path.Combine(ActivityThread.StorageDir, "shared_prefs", name + ".xml"));
				return preferences;
			}
		}

		public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => ActivityThread.Broadcasts.Register(receiver, filter, this);

		public override void UnregisterReceiver(BroadcastReceiver receiver) => ActivityThread.Broadcasts.Unregister(receiver);

		public override void SendBroadcast(Intent intent) => ActivityThread.Broadcasts.Send(intent);

		public override void StartActivity(Intent intent) => ActivityThread.StartActivity(intent, null, -1, null);
	}
}
