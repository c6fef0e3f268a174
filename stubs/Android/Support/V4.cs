// Stand-in for the Android support library v4: fragments with their manager and lifecycle (moved
// with the activity's), the view pager with its fragment pager adapter, swipe-to-refresh, and the
// compat helpers for permissions and colours.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		internal int State { get; set; }
		internal int ContainerId { get; set; }
		internal ViewGroup Container { get; set; }
		internal FragmentManagerImpl Manager { get; set; }

		public FragmentActivity Activity { get; internal set; }

		public Context Context => Activity;

		public Android.Views.View View { get; internal set; }

		public string Tag { get; internal set; }

		public int Id => ContainerId;

		public bool UserVisibleHint { get; set; } = true;

		public bool IsAdded => Activity != null && Manager != null && Manager.Added.Contains(this);

		public bool IsVisible => IsAdded && View != null && View.IsShown;

		public FragmentManager FragmentManager => Manager;

		public Resources Resources => RequireContext().Resources;

		public LayoutInflater LayoutInflater => LayoutInflater.From(RequireContext());

		Context RequireContext() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to a context.");

		public string GetString(int resId) => Resources.GetString(resId);

		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

		public string GetText(int resId) => Resources.GetString(resId);

		public virtual void SetMenuVisibility(bool menuVisible)
		{
		}

		public virtual void OnAttach(Context context)
		{
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnActivityCreated(Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnDetach()
		{
		}

		public virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}

		public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

		public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityFromFragment(this, intent, requestCode);

		FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to Activity");
	}

	public abstract class FragmentManager : Java.Lang.Object
	{
		public abstract FragmentTransaction BeginTransaction();
		public abstract Fragment FindFragmentByTag(string tag);
		public abstract Fragment FindFragmentById(int id);
		public abstract bool ExecutePendingTransactions();
		public abstract IList<Fragment> Fragments { get; }
	}

	/// <summary>The activity's fragments, moved through their lifecycle to the activity's state.</summary>
	internal sealed class FragmentManagerImpl : FragmentManager
	{
		readonly FragmentActivity _host;
		readonly List<Action> _pending = new List<Action>();
		int _state;

		public FragmentManagerImpl(FragmentActivity host)
		{
			_host = host;
		}

		internal List<Fragment> Added { get; } = new List<Fragment>();

		public override IList<Fragment> Fragments => Added.ToList();

		public override FragmentTransaction BeginTransaction() => new Transaction(this);

		public override Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);

		public override Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.ContainerId == id);

		public override bool ExecutePendingTransactions()
		{
			var ran = false;
			while (_pending.Count > 0)
			{
				var next = _pending[0];
				_pending.RemoveAt(0);
				next();
				ran = true;
			}
			return ran;
		}

		internal void Enqueue(Action operations, bool now)
		{
			if (now)
			{
				operations();
				return;
			}
			_pending.Add(operations);
			ActivityThread.Post(() => ExecutePendingTransactions());
		}

		internal void Add(Fragment fragment, int containerId, string tag)
		{
			if (Added.Contains(fragment))
				throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment.GetType().Name);
			fragment.Manager = this;
			fragment.ContainerId = containerId;
			fragment.Tag = tag ?? fragment.Tag;
			Added.Add(fragment);
			MoveToState(fragment, _state);
		}

		internal void Remove(Fragment fragment)
		{
			MoveToState(fragment, Fragment.Initializing);
			Added.Remove(fragment);
		}

		internal void Dispatch(int state)
		{
			_state = state;
			foreach (var fragment in Added.ToList())
				MoveToState(fragment, state);
		}

		void MoveToState(Fragment f, int target)
		{
			while (f.State < target)
			{
				switch (f.State)
				{
					case Fragment.Initializing:
						f.Activity = _host;
						f.OnAttach(_host);
						// Saved state is always null here, so fragments are never restored from a
						// bundle, unlike the support library, which passes the saved state on.
						f.OnCreate(null);
						break;
					case Fragment.Created:
						// A container id that matches no view leaves the container null, and the
						// view is then never added; the support library throws
						// IllegalArgumentException for a missing container view.
						f.Container = f.ContainerId != 0 ? _host.FindViewById(f.ContainerId) as ViewGroup : null;
						f.View = f.OnCreateView(LayoutInflater.From(_host), f.Container, null);
						if (f.View != null)
						{
							f.Container?.AddView(f.View);
							f.OnViewCreated(f.View, null);
						}
						f.OnActivityCreated(null);
						break;
					case Fragment.ActivityCreated:
						f.OnStart();
						break;
					case Fragment.Started:
						f.OnResume();
						break;
				}
				f.State++;
			}
			while (f.State > target)
			{
				switch (f.State)
				{
					case Fragment.Resumed:
						f.OnPause();
						break;
					case Fragment.Started:
						f.OnStop();
						break;
					case Fragment.ActivityCreated:
						f.OnDestroyView();
						if (f.View != null)
							f.Container?.RemoveView(f.View);
						f.View = null;
						break;
					case Fragment.Created:
						f.OnDestroy();
						f.OnDetach();
						f.Activity = null;
						break;
				}
				f.State--;
			}
		}

		sealed class Transaction : FragmentTransaction
		{
			readonly FragmentManagerImpl _manager;
			readonly List<Action> _operations = new List<Action>();

			public Transaction(FragmentManagerImpl manager)
			{
				_manager = manager;
			}

			public override FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

			public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
			{
				_operations.Add(() => _manager.Add(fragment, containerViewId, tag));
				return this;
			}

			public override FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

			public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

			public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
			{
				_operations.Add(() =>
				{
					foreach (var old in _manager.Added.Where(f => f.ContainerId == containerViewId).ToList())
						_manager.Remove(old);
					_manager.Add(fragment, containerViewId, tag);
				});
				return this;
			}

			public override FragmentTransaction Remove(Fragment fragment)
			{
				_operations.Add(() => _manager.Remove(fragment));
				return this;
			}

			void Run()
			{
				foreach (var operation in _operations)
					operation();
			}

			public override int Commit()
			{
				_manager.Enqueue(Run, false);
				// This returns 0, whereas the support library returns a negative number for a
				// transaction that was not added to the back stack.
				return 0;
			}

			/// <summary>
			/// Commit does no state check in this stub, so both are the same; the support Commit
			/// throws IllegalStateException after the activity has saved its state.
			/// </summary>
			public override int CommitAllowingStateLoss() => Commit();

			public override void CommitNow() => _manager.Enqueue(Run, true);

			public override void CommitNowAllowingStateLoss() => CommitNow();
		}
	}

	public abstract class FragmentTransaction : Java.Lang.Object
	{
		public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
		public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
		public abstract FragmentTransaction Add(Fragment fragment, string tag);
		public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
		public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
		public abstract FragmentTransaction Remove(Fragment fragment);
		public abstract int Commit();
		public abstract int CommitAllowingStateLoss();
		public abstract void CommitNow();
		public abstract void CommitNowAllowingStateLoss();
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManagerImpl _fragments;
		bool _activityCreated;

		public FragmentActivity()
		{
		}

		protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public FragmentManager SupportFragmentManager => Fragments;

		internal FragmentManagerImpl Fragments => _fragments ?? (_fragments = new FragmentManagerImpl(this));

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Fragments.Dispatch(Fragment.Created);
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (!_activityCreated)
			{
				_activityCreated = true;
				Fragments.ExecutePendingTransactions();
				Fragments.Dispatch(Fragment.ActivityCreated);
			}
			Fragments.ExecutePendingTransactions();
			Fragments.Dispatch(Fragment.Started);
		}

		protected override void OnPostResume()
		{
			base.OnPostResume();
			Fragments.ExecutePendingTransactions();
			Fragments.Dispatch(Fragment.Resumed);
		}

		protected override void OnPause()
		{
			base.OnPause();
			Fragments.Dispatch(Fragment.Started);
		}

		protected override void OnStop()
		{
			base.OnStop();
			Fragments.Dispatch(Fragment.ActivityCreated);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Fragments.Dispatch(Fragment.Initializing);
		}

		internal override void DispatchActivityResult(Java.Lang.Object fragment, int requestCode, Result resultCode, Intent data)
		{
			if (fragment is Fragment f)
				f.OnActivityResult(requestCode, (int)resultCode, data);
			else
				base.DispatchActivityResult(fragment, requestCode, resultCode, data);
		}
	}

	public abstract class FragmentPagerAdapter : V4.View.PagerAdapter
	{
		readonly FragmentManager _manager;
		FragmentTransaction _transaction;
		Fragment _primary;

		protected FragmentPagerAdapter(FragmentManager fm)
		{
			_manager = fm;
		}

		protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public abstract Fragment GetItem(int position);

		public virtual long GetItemId(int position) => position;

		static string MakeFragmentName(int viewId, long id) => "android:switcher:" + viewId + ":" + id;

		/// <summary>The page's fragment: the one the manager holds under the pager's tag, or a new one added under it.</summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			_transaction = _transaction ?? _manager.BeginTransaction();
			var name = MakeFragmentName(container.Id, GetItemId(position));
			// A fragment already held under the tag is returned as it is; the support adapter
			// attaches it again, since its destroyItem detaches pages, and this stub has no
			// destroyItem.
			var fragment = _manager.FindFragmentByTag(name);
			if (fragment == null)
			{
				fragment = GetItem(position);
				_transaction.Add(container.Id, fragment, name);
			}
			if (fragment != _primary)
			{
				fragment.SetMenuVisibility(false);
				fragment.UserVisibleHint = false;
			}
			return fragment;
		}

		public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			var fragment = (Fragment)@object;
			if (fragment == _primary)
				return;
			if (_primary != null)
			{
				_primary.SetMenuVisibility(false);
				_primary.UserVisibleHint = false;
			}
			fragment?.SetMenuVisibility(true);
			if (fragment != null)
				fragment.UserVisibleHint = true;
			_primary = fragment;
		}

		public override void FinishUpdate(ViewGroup container)
		{
			_transaction?.CommitNowAllowingStateLoss();
			_transaction = null;
		}

		public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
	}

	public static class ActivityCompat
	{
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

		public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
	}
}

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		/// <summary>
		/// The context is ignored here, and ActivityThread.IsGranted gives the same answer for
		/// every context.
		/// </summary>
		public static Permission CheckSelfPermission(Context context, string permission) =>
			ActivityThread.IsGranted(permission) ? Permission.Granted : Permission.Denied;

		public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);

		public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }

		public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

		public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
		}

		public virtual void FinishUpdate(ViewGroup container)
		{
		}

		public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
	}

	/// <summary>Pages from an adapter; the pages within the offscreen limit are built at the layout pass, and the screen shows the current one.</summary>
	public class ViewPager : ViewGroup
	{
		readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
		PagerAdapter _adapter;
		int _current;

		public ViewPager(Context context) : base(context)
		{
		}

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public PagerAdapter Adapter
		{
			get => _adapter;
			set
			{
				_adapter = value;
				_items.Clear();
				RequestLayout();
			}
		}

		/// <summary>
		/// Any value is taken here, and 0 builds only the current page; the support ViewPager
		/// raises a limit below 1 to 1.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;

		public int CurrentItem
		{
			get => _current;
			set => SetCurrentItem(value, false);
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		/// <summary>
		/// smoothScroll is ignored, and the page changes at once.
		/// </summary>
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (_adapter == null || _adapter.Count <= 0)
				return;
			item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
			if (item == _current && _items.Count != 0)
				return;
			var changed = item != _current;
			_current = item;
			if (changed)
				PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
			// Before its first layout the pager only records the page; the layout pass builds it.
			if (_laidOut)
				Populate();
			else
				RequestLayout();
		}

		bool _laidOut;

		internal override void Layout()
		{
			_laidOut = true;
			Populate();
		}

		/// <summary>Builds the pages within the offscreen limit of the current one and makes it primary.</summary>
		void Populate()
		{
			if (_adapter == null)
				return;
			for (var i = Math.Max(0, _current - OffscreenPageLimit); i <= Math.Min(_adapter.Count - 1, _current + OffscreenPageLimit); i++)
				if (!_items.ContainsKey(i))
					_items[i] = _adapter.InstantiateItem(this, i);
			_adapter.SetPrimaryItem(this, _current, _items[_current]);
			_adapter.FinishUpdate(this);
		}

		internal override IEnumerable<Android.Views.View> ShownChildren =>
			_adapter != null && _items.TryGetValue(_current, out var item)
				? Children.Where(c => _adapter.IsViewFromObject(c, item))
				: Enumerable.Empty<Android.Views.View>();

		/// <summary>
		/// This is always true in this stub, while the support ViewPager returns false at the first
		/// or last page in that direction.
		/// </summary>
		public virtual bool CanScrollHorizontally(int direction) => true;

		public virtual bool ExecuteKeyEvent(KeyEvent @event) => false;

		/// <summary>
		/// Every touch is consumed without paging, unlike the support ViewPager, which swipes
		/// between pages.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e) => true;

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>Pull to refresh; the phone's `pull ID` raises Refresh.</summary>
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context) : base(context)
		{
		}

		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool Refreshing { get; set; }

		public event EventHandler Refresh;

		internal void PerformRefresh()
		{
			Refreshing = true;
			Refresh?.Invoke(this, EventArgs.Empty);
		}

		internal override string Describe() => Refreshing ? "refreshing" : "";
	}
}

namespace Android.Views
{
	public class KeyEvent : Java.Lang.Object
	{
	}
}
