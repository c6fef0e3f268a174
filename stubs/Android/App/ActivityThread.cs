// Stand-in for Android's ActivityThread and the system services around it: the app's process on
// the phone. It holds the package (from the manifest), the resources, the main thread, the
// activity stack with its lifecycle and results, permissions, broadcasts, toasts and dialogs.
// The phone (stubs/Phone) starts it and drives it; the app reaches it through Context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.App
{
	internal static class ActivityThread
	{
		internal static string StorageDir { get; private set; }
		internal static string PackageName { get; private set; } = "app";
		internal static string VersionName { get; private set; } = "1.0";
		internal static Resources Resources { get; private set; }
		internal static Application Application { get; private set; }
		internal static ContextImpl SystemContext { get; private set; }
		internal static Assembly AppAssembly { get; private set; }
		internal static readonly BroadcastRegistry Broadcasts = new BroadcastRegistry();
		internal static readonly List<Activity> Stack = new List<Activity>();
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		internal static readonly List<string> Toasts = new List<string>();
		internal static readonly List<string> Loading = new List<string>();
		internal static readonly List<string> Declared = new List<string>();
		internal static readonly HashSet<string> Granted = new HashSet<string>();
		internal static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

		/// <summary>What the phone answers an activity it has no screen for (document picker, Bluetooth enable): the result, or null to leave it open.</summary>
		internal static Func<Intent, (Result Code, Intent Data)?> ExternalActivity;

		/// <summary>Sets up the process: storage, the main thread, manifest, resources and the application context.</summary>
		internal static void Init(string storageDir, Assembly app = null)
		{
			StorageDir = Path.GetFullPath(storageDir);
			Directory.CreateDirectory(StorageDir);
			AppAssembly = app;
			ResetStatics(app);
			Bluetooth.BluetoothAdapter.Instance.Reset();
			Nfc.NfcAdapter.Reset();
			Views.ActionModeImpl.Reset();
			Java.Util.Locale.Default = new Java.Util.Locale("en", "US");
			Looper.PrepareMainLooper();
			MainHandler = new Handler(Looper.MainLooper);
			Stack.Clear();
			Dialogs.Clear();
			Pending.Clear();
			Toasts.Clear();
			Loading.Clear();
			Broadcasts.Clear();
			Services.Clear();
			ContextImpl.ClearPreferences();
			Granted.Clear();
			if (File.Exists(PermissionsFile))
				Granted.UnionWith(File.ReadAllLines(PermissionsFile));
			ReadManifest(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
			Resources = new Resources(new ResourceTable(Path.Combine(AppContext.BaseDirectory, "Resources")));
			SystemContext = new ContextImpl();
			var type = app?.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			Application = type != null
				? (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
				: new Application();
			Application.Attach(SystemContext);
			Application.OnCreate();
		}

		static Dictionary<FieldInfo, object> _statics;

		/// <summary>
		/// A new process starts with the static fields of the app's code as their initializers set
		/// them: they are recorded once and put back at each start.
		/// </summary>
		static void ResetStatics(Assembly app)
		{
			if (app == null)
				return;
			if (_statics != null)
			{
				foreach (var field in _statics)
					field.Key.SetValue(null, field.Value);
				return;
			}
			_statics = new Dictionary<FieldInfo, object>();
			var android = typeof(ActivityThread).Assembly.GetName().Name;
			var code = new[] { app }.Concat(app.GetReferencedAssemblies().Select(Assembly.Load))
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == android) || a == app).Distinct();
			foreach (var type in code.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				                         .Where(f => !f.IsLiteral && !f.IsInitOnly))
					_statics[field] = field.GetValue(null);
			}
		}

		static void ReadManifest(string file)
		{
			Declared.Clear();
			if (!File.Exists(file))
				return;
			var manifest = XDocument.Load(file).Root;
			XNamespace android = ResourceTable.AndroidNs;
			PackageName = (string)manifest.Attribute("package") ?? PackageName;
			VersionName = (string)manifest.Attribute(android + "versionName") ?? VersionName;
			Declared.AddRange(manifest.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")));
		}

		internal static bool IsMainThread => Looper.MainLooper == null || Looper.MainLooper.Thread == Thread.CurrentThread;

		/// <summary>Runs the action now on the main thread, or posts it there from another thread.</summary>
		internal static void RunOnMainThread(Action action)
		{
			if (IsMainThread)
				action();
			else
				Post(action);
		}

		/// <summary>The main thread's handler, for what the system posts to it.</summary>
		internal static Handler MainHandler { get; private set; }

		internal static void Post(Action action, long delay = 0) => MainHandler.PostDelayed(action, delay);

		internal static Java.Lang.Object GetSystemService(string name)
		{
			lock (Services)
			{
				if (!Services.TryGetValue(name, out var service))
				{
					switch (name)
					{
						case Context.VibratorService:
							service = new Vibrator();
							break;
						default:
							return null;
					}
					Services[name] = service;
				}
				return service;
			}
		}

		#region permissions

		static string PermissionsFile => Path.Combine(StorageDir, "permissions");

		/// <summary>Whether the app holds the permission: granted once asked for, and kept, as Android keeps it.</summary>
		internal static bool IsGranted(string permission) => Granted.Contains(permission);

		/// <summary>A permission the manifest declares is granted when requested.</summary>
		internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			foreach (var permission in permissions.Where(Declared.Contains))
				Granted.Add(permission);
			File.WriteAllLines(PermissionsFile, Granted);
			var results = permissions.Select(p => IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray();
			Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
		}

		#endregion

		#region activities

		internal static Activity Top => Stack.LastOrDefault(a => !a.IsFinishing) ?? Stack.LastOrDefault();

		internal static Type FindActivity(Intent intent)
		{
			if (intent.Component != null)
				return intent.Component;
			if (intent.Action == null || AppAssembly == null)
				return null;
			return AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
		}

		/// <summary>Launches the app: its MainLauncher activity on an empty stack.</summary>
		internal static Activity LaunchMain(Intent intent = null)
		{
			var main = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			intent = intent ?? new Intent(Intent.ActionMain);
			intent.Component = main;
			StartActivity(intent, null, -1, null);
			return Top;
		}

		/// <summary>Starts the activity an intent names, or hands the intent to the phone when the app has none.</summary>
		internal static void StartActivity(Intent intent, Activity caller, int requestCode, Java.Lang.Object fragment)
		{
			var type = FindActivity(intent);
			if (type == null)
			{
				var answer = ExternalActivity?.Invoke(intent);
				if (caller != null && requestCode >= 0 && answer.HasValue)
				{
					var result = answer.Value;
					Post(() => caller.DispatchActivityResult(fragment, requestCode, result.Code, result.Data));
				}
				else if (answer == null && caller != null && requestCode >= 0)
				{
					// The system's screen covers the app: a dialog (Bluetooth) pauses it, a picker stops it.
					Pending.Add((intent, caller, requestCode, fragment));
					if (caller.State == Activity.Resumed)
						caller.PerformPause();
					if (intent.Action != Bluetooth.BluetoothAdapter.ActionRequestEnable && caller.State == Activity.Paused)
						caller.PerformStop();
				}
				return;
			}

			var launchMode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
			var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
			var clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0;
			if (existing != null && (launchMode == LaunchMode.SingleTask || launchMode == LaunchMode.SingleInstance || clearTop
			                         || (launchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0) && existing == Top))
			{
				// The instance is brought to the front with the new intent; those above it finish.
				foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList())
					Destroy(above, true);
				var resumed = existing.State == Activity.Resumed;
				if (resumed)
					existing.PerformPause();
				if (existing.State < Activity.Started)
					existing.PerformRestart();
				existing.PerformNewIntent(intent);
				existing.PerformResume();
				return;
			}

			var previous = Top;
			if (previous != null && previous.State == Activity.Resumed)
				previous.PerformPause();
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Setup(Application, intent, caller, requestCode, fragment);
			Stack.Add(activity);
			activity.PerformCreate(null);
			if (activity.IsFinishing)
			{
				Destroy(activity, false);
				previous?.PerformResume();
				return;
			}
			activity.PerformStart();
			activity.PerformResume();
			if (previous != null && previous.State == Activity.Paused)
				previous.PerformStop();
		}

		static readonly List<(Intent Intent, Activity Caller, int RequestCode, Java.Lang.Object Fragment)> Pending =
			new List<(Intent, Activity, int, Java.Lang.Object)>();

		/// <summary>The activities the phone has yet to answer, e.g. a document picker.</summary>
		internal static IReadOnlyList<Intent> PendingExternal => Pending.Select(p => p.Intent).ToList();

		/// <summary>The phone answers the oldest activity it was asked for.</summary>
		internal static bool AnswerExternal(Func<Intent, bool> match, Result code, Intent data)
		{
			var index = Pending.FindIndex(p => match(p.Intent));
			if (index < 0)
				return false;
			var pending = Pending[index];
			Pending.RemoveAt(index);
			var caller = pending.Caller;
			caller.DispatchActivityResult(pending.Fragment, pending.RequestCode, code, data);
			if (caller == Top && !caller.IsFinishing && Pending.All(p => p.Caller != caller))
			{
				if (caller.State < Activity.Started)
					caller.PerformRestart();
				if (caller.State != Activity.Resumed)
					caller.PerformResume();
			}
			return true;
		}

		/// <summary>Removes a finishing activity: the one below resumes with its result first.</summary>
		internal static void Finish(Activity activity)
		{
			if (!Stack.Contains(activity))
				return;
			var wasTop = activity == Stack.Last();
			if (activity.State == Activity.Resumed)
				activity.PerformPause();
			Stack.Remove(activity);
			var below = wasTop ? Stack.LastOrDefault() : null;
			if (activity.Caller != null && activity.RequestCode >= 0 && Stack.Contains(activity.Caller))
				activity.Caller.DispatchActivityResult(activity.CallerFragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
			if (below != null)
			{
				if (below.State < Activity.Started)
					below.PerformRestart();
				below.PerformResume();
			}
			if (activity.State >= Activity.Started)
				activity.PerformStop();
			activity.PerformDestroy();
			Dialogs.RemoveAll(d => d.Owner == activity);
		}

		static void Destroy(Activity activity, bool finish)
		{
			if (finish)
				activity.MarkFinishing();
			if (activity.State == Activity.Resumed)
				activity.PerformPause();
			if (activity.State >= Activity.Started)
				activity.PerformStop();
			activity.PerformDestroy();
			Stack.Remove(activity);
			Dialogs.RemoveAll(d => d.Owner == activity);
		}

		/// <summary>The app closes: every activity finishes, top first.</summary>
		internal static void DestroyAll()
		{
			foreach (var activity in Stack.AsEnumerable().Reverse().ToList())
				Destroy(activity, true);
		}

		#endregion
	}

	/// <summary>Receivers registered by context, with sticky broadcasts (battery) answered at once.</summary>
	internal sealed class BroadcastRegistry
	{
		readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> _receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
		readonly Dictionary<string, Intent> _sticky = new Dictionary<string, Intent>();

		internal void Clear()
		{
			lock (_receivers)
			{
				_receivers.Clear();
				_sticky.Clear();
			}
		}

		internal void SetSticky(Intent intent)
		{
			lock (_receivers)
				_sticky[intent.Action] = intent;
		}

		public Intent Register(BroadcastReceiver receiver, IntentFilter filter, Context context)
		{
			lock (_receivers)
			{
				if (receiver != null)
					_receivers.Add((receiver, filter, context));
				return filter.Actions.Select(a => _sticky.TryGetValue(a, out var intent) ? intent : null).FirstOrDefault(i => i != null);
			}
		}

		public void Unregister(BroadcastReceiver receiver)
		{
			lock (_receivers)
			{
				if (_receivers.RemoveAll(r => r.Receiver == receiver) == 0)
					throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
			}
		}

		/// <summary>Delivers the intent on the main thread to every receiver whose filter matches.</summary>
		public void Send(Intent intent)
		{
			List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers;
			lock (_receivers)
				receivers = _receivers.Where(r => r.Filter.Actions.Contains(intent.Action)).ToList();
			foreach (var r in receivers)
				ActivityThread.Post(() =>
				{
					lock (_receivers)
						if (!_receivers.Contains(r))
							return;
					r.Receiver.OnReceive(r.Context, intent);
				});
		}
	}
}
