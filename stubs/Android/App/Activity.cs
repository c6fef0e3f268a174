// Stand-in for Android.App's Application and Activity: the lifecycle that ActivityThread drives,
// the content view and window, options menu, results and permission requests.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public class Application : ContextWrapper
	{
		public Application()
		{
		}

		public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>The application's context, valid from the process start.</summary>
		public static Context Context => ActivityThread.Application;

		public virtual void OnCreate()
		{
		}
	}

	/// <summary>The framework's own fragment; the app names it but uses the support library's.</summary>
	public class Fragment : Java.Lang.Object
	{
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1,
		FirstUser = 1
	}

	public class Activity : ContextThemeWrapper
	{
		internal const int Initial = 0, Created = 1, Started = 2, Paused = 3, Resumed = 4, Stopped = 1, Destroyed = -1;

		Window _window;
		IMenu _menu;
		ScreenOrientation _requestedOrientation = ScreenOrientation.Unspecified;

		public Activity()
		{
		}

		protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal int State { get; private set; } = Initial;
		internal Activity Caller { get; private set; }
		internal Java.Lang.Object CallerFragment { get; private set; }
		internal int RequestCode { get; private set; } = -1;
		internal Result ResultCode { get; private set; } = Result.Canceled;
		internal Intent ResultData { get; private set; }
		internal IMenu OptionsMenu => _menu;

		internal void Setup(Application application, Intent intent, Activity caller, int requestCode, Java.Lang.Object fragment)
		{
			Application = application;
			Intent = intent;
			Caller = caller;
			RequestCode = requestCode;
			CallerFragment = fragment;
			Attach(new ContextImpl());
		}

		public Application Application { get; private set; }

		public Intent Intent { get; set; }

		public bool IsFinishing { get; private set; }

		internal void MarkFinishing() => IsFinishing = true;

		public Window Window => _window ?? (_window = new Window(this));

		public virtual MenuInflater MenuInflater => new MenuInflater(this);

		public LayoutInflater LayoutInflater => LayoutInflater.From(this);

		public string Title { get; set; }

		public void SetTitle(int titleId) => Title = GetString(titleId);

		/// <summary>An orientation change reconfigures the screen (the phone turns).</summary>
		public ScreenOrientation RequestedOrientation
		{
			get => _requestedOrientation;
			set
			{
				// Setting this only rewrites the stored configuration's orientation, and values
				// other than the landscape and portrait ones keep the current orientation. Android
				// instead restarts the activity when the orientation actually changes, unless
				// ConfigurationChanges lists Orientation.
				_requestedOrientation = value;
				var orientation = value == ScreenOrientation.SensorLandscape || value == ScreenOrientation.Landscape ? Orientation.Landscape
					: value == ScreenOrientation.SensorPortrait || value == ScreenOrientation.Portrait ? Orientation.Portrait
					: Resources.Configuration.Orientation;
				Resources.Configuration.Orientation = orientation;
			}
		}

		#region lifecycle

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnPostCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}

		internal void PerformCreate(Bundle state)
		{
			State = Created;
			OnCreate(state);
			if (!IsFinishing)
				OnPostCreate(state);
		}

		internal void PerformStart()
		{
			State = Started;
			OnStart();
		}

		internal void PerformRestart()
		{
			OnRestart();
			PerformStart();
		}

		internal void PerformResume()
		{
			State = Resumed;
			OnResume();
			OnPostResume();
			if (_menu == null)
				InvalidateOptionsMenu();
			Window.DecorView.RequestLayout();
		}

		internal void PerformPause()
		{
			State = Paused;
			OnPause();
		}

		internal void PerformStop()
		{
			State = Stopped;
			OnStop();
		}

		internal void PerformDestroy()
		{
			State = Destroyed;
			OnDestroy();
		}

		internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

		/// <summary>Hands a result to the activity, or to the fragment that asked for it.</summary>
		internal virtual void DispatchActivityResult(Java.Lang.Object fragment, int requestCode, Result resultCode, Intent data) =>
			OnActivityResult(requestCode, resultCode, data);

		#endregion

		#region content

		public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

		public virtual void SetContentView(View view) => Window.SetContentView(view);

		public View FindViewById(int id) => Window.DecorView.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public void RunOnUiThread(Action action) => ActivityThread.RunOnMainThread(action);

		public override Java.Lang.Object GetSystemService(string name) =>
			name == LayoutInflaterService ? LayoutInflater.From(this) : base.GetSystemService(name);

		#endregion

		#region options menu

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		/// <summary>Builds the options menu again, as the action bar does after a change.</summary>
		public virtual void InvalidateOptionsMenu()
		{
			var menu = new Menu(this);
			if (OnCreateOptionsMenu(menu))
			{
				_menu = menu;
				OnPrepareOptionsMenu(menu);
			}
		}

		internal virtual bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);

		#endregion

		#region navigation

		public virtual void OnBackPressed() => Finish();

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityThread.RunOnMainThread(() => ActivityThread.Finish(this));
		}

		public void SetResult(Result resultCode) => SetResult(resultCode, null);

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public override void StartActivity(Intent intent) => ActivityThread.StartActivity(intent, this, -1, null);

		public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.StartActivity(intent, this, requestCode, null);

		public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);

		internal void StartActivityFromFragment(Java.Lang.Object fragment, Intent intent, int requestCode) =>
			ActivityThread.StartActivity(intent, this, requestCode, fragment);

		public void RequestPermissions(string[] permissions, int requestCode) => ActivityThread.RequestPermissions(this, permissions, requestCode);

		/// <summary>
		/// This stub always gives false. Android gives true once the user has denied the permission
		/// but has not asked never to be asked again.
		/// </summary>
		public bool ShouldShowRequestPermissionRationale(string permission) => false;

		/// <summary>
		/// In this stub a permission counts as granted only after RequestPermissions has asked for
		/// one the manifest declares. Android grants normal permissions such as Bluetooth and
		/// Vibrate at install, without any request.
		/// </summary>
		public Permission CheckSelfPermission(string permission) => ActivityThread.IsGranted(permission) ? Permission.Granted : Permission.Denied;

		#endregion
	}
}
