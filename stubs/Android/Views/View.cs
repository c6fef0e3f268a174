// Stand-in for Android.Views.View and ViewGroup: a tree of views that keep their state (id, tag,
// visibility, enabled, drawable state) and raise the click, long-click and touch events the phone
// sends them. Nothing is drawn; layout is the views' order in the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public interface IViewParent
	{
		IViewParent Parent { get; }
		void RequestLayout();
	}

	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;

		IOnClickListener _clickListener;
		int[] _drawableState;
		ViewStates _visibility;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			Inflated = attrs;
		}

		/// <summary>
		/// defStyleAttr is ignored, so no default style applies; Android takes default attribute
		/// values from it.
		/// </summary>
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		/// <summary>The XML attributes the view was inflated from, if any.</summary>
		internal IAttributeSet Inflated { get; }

		public Context Context { get; }

		public int Id { get; set; } = NoId;

		public Java.Lang.Object Tag { get; set; }

		public IViewParent Parent { get; internal set; }

		public View RootView
		{
			get
			{
				View view = this;
				while (view.Parent is View parent)
					view = parent;
				return view;
			}
		}

		public virtual ViewStates Visibility
		{
			get => _visibility;
			set => _visibility = value;
		}

		/// <summary>
		/// Setting Enabled, Selected or Pressed does not refresh the drawable state here. Android's
		/// setters call RefreshDrawableState themselves.
		/// </summary>
		public virtual bool Enabled { get; set; } = true;

		public virtual bool Selected { get; set; }

		public bool Pressed { get; set; }

		public bool Clickable { get; set; }

		public bool LongClickable { get; set; }

		public bool Focusable { get; set; }

		/// <summary>
		/// The size is fixed whatever the layout. Android reports the size measured in the last
		/// layout pass, which is 0 before any layout.
		/// </summary>
		public virtual int Width => 720;

		public virtual int Height => 480;

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public Drawable Background { get; set; }

		public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Context.Resources.GetDrawable(resid);

		public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

		/// <summary>Whether the view and all its parents are visible.</summary>
		internal bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View parent) || parent.IsShown);

		#region events

		public interface IOnClickListener
		{
			void OnClick(View v);
		}

		EventHandler _click;

		/// <summary>As in Xamarin, subscribing sets the view's click listener, replacing one set before.</summary>
		public event EventHandler Click
		{
			add
			{
				_click += value;
				_clickListener = null;
				Clickable = true;
			}
			remove => _click -= value;
		}

		public event EventHandler<LongClickEventArgs> LongClick;

		public event EventHandler<TouchEventArgs> Touch;

		public void SetOnClickListener(IOnClickListener listener)
		{
			_clickListener = listener;
			_click = null;
			Clickable = true;
		}

		public virtual bool PerformClick()
		{
			if (_click == null && _clickListener == null)
				return false;
			_click?.Invoke(this, EventArgs.Empty);
			_clickListener?.OnClick(this);
			return true;
		}

		/// <summary>Calls the click listener directly, as a click without its sound.</summary>
		public bool CallOnClick() => PerformClick();

		public virtual bool PerformLongClick()
		{
			if (LongClick == null)
				return false;
			var args = new LongClickEventArgs(true);
			LongClick(this, args);
			return args.Handled;
		}

		internal bool HasClickHandler => _click != null || _clickListener != null;

		internal bool HasLongClickHandler => LongClick != null;

		/// <summary>A touch: the Touch event's subscribers first, then the view's own handling.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null && Enabled)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled)
					return true;
			}
			return OnTouchEvent(e);
		}

		/// <summary>By default a release of a press on a clickable, enabled view is a click.</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return Clickable || HasClickHandler;
			// This runs for any enabled view, clickable or not, and Move is not handled (it
			// returns false). Android's OnTouchEvent consumes every action only for clickable
			// views and returns false for the others.
			switch (e.Action)
			{
				case MotionEventActions.Down:
					Pressed = true;
					_longPressed = false;
					if (LongClickable || HasLongClickHandler)
						ActivityThread.Post(_checkLongPress = CheckLongPress, LongPressTimeout);
					return true;
				case MotionEventActions.Up:
					var wasPressed = Pressed;
					Pressed = false;
					CancelLongPress();
					if (wasPressed && !_longPressed)
						PerformClick();
					return true;
				case MotionEventActions.Cancel:
					Pressed = false;
					CancelLongPress();
					return true;
			}
			return false;
		}

		internal const int LongPressTimeout = 500;

		Action _checkLongPress;
		bool _longPressed;

		/// <summary>Held down long enough: a long click, and the release is then no click.</summary>
		void CheckLongPress()
		{
			_checkLongPress = null;
			if (Pressed)
				_longPressed = PerformLongClick();
		}

		void CancelLongPress()
		{
			if (_checkLongPress != null)
				ActivityThread.MainHandler.RemoveCallbacks(_checkLongPress);
			_checkLongPress = null;
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }

			public MotionEvent Event { get; }
		}

		#endregion

		#region tree

		public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

		internal virtual IEnumerable<View> Descendants()
		{
			yield return this;
		}

		public bool Post(Action action) => PostDelayed(action, 0);

		public bool PostDelayed(Action action, long delayMillis)
		{
			ActivityThread.Post(action, delayMillis);
			return true;
		}

		public void Invalidate()
		{
		}

		public virtual void RequestLayout() => Parent?.RequestLayout();

		protected virtual void OnFinishInflate()
		{
		}

		/// <summary>The layout pass after a layout request (a pager fills its pages here).</summary>
		internal virtual void Layout()
		{
		}

		internal void FinishInflate() => OnFinishInflate();

		protected virtual IParcelable OnSaveInstanceState() => null;

		protected virtual void OnRestoreInstanceState(IParcelable state)
		{
		}

		#endregion

		#region drawable state

		public virtual void RefreshDrawableState()
		{
			_drawableState = CreateDrawableState();
			DrawableStateChanged();
		}

		protected virtual void DrawableStateChanged()
		{
		}

		internal virtual int[] CreateDrawableState() => OnCreateDrawableState(0);

		/// <summary>The view's states (enabled, pressed, selected) with room for extraSpace more.</summary>
		protected virtual int[] OnCreateDrawableState(int extraSpace)
		{
			// Only enabled, pressed and selected are added. Android also adds states such as
			// focused, window-focused and activated.
			var states = new List<int>();
			if (Enabled)
				states.Add(Android.Resource.Attribute.StateEnabled);
			if (Pressed)
				states.Add(Android.Resource.Attribute.StatePressed);
			if (Selected)
				states.Add(Android.Resource.Attribute.StateSelected);
			return states.Concat(new int[extraSpace]).ToArray();
		}

		/// <summary>Copies the additional states into the free (zero) tail of the base states.</summary>
		protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
		{
			var i = baseState.Length - 1;
			while (i >= 0 && baseState[i] == 0)
				i--;
			Array.Copy(additionalState, 0, baseState, i + 1, additionalState.Length);
			return baseState;
		}

		#endregion

		#region screenshot

		public bool DrawingCacheEnabled { get; set; }

		/// <summary>The view's picture: nothing is drawn here, so a blank bitmap of its size.</summary>
		public Bitmap DrawingCache => DrawingCacheEnabled ? Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888) : null;

		#endregion

		/// <summary>What the screen print shows of the view's state.</summary>
		internal virtual string Describe() => "";
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
		{
		}

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		IViewParent IViewParent.Parent => Parent;

		public int ChildCount => _children.Count;

		public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

		internal IReadOnlyList<View> Children => _children;

		public void AddView(View child) => AddView(child, -1);

		public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

		public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

		public void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = @params;
			child.Parent = this;
			// An index past the end appends the child here. Android throws an index-out-of-bounds
			// error for an index above ChildCount.
			if (index < 0 || index > _children.Count)
				_children.Add(child);
			else
				_children.Insert(index, child);
			RequestLayout();
		}

		public virtual void RemoveView(View view)
		{
			if (_children.Remove(view))
				view.Parent = null;
			RequestLayout();
		}

		public virtual void RemoveViewAt(int index) => RemoveView(_children[index]);

		public virtual void RemoveAllViews()
		{
			foreach (var child in _children)
				child.Parent = null;
			_children.Clear();
			RequestLayout();
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in _children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}

		internal override IEnumerable<View> Descendants() => new[] { this }.Concat(_children.SelectMany(c => c.Descendants()));

		/// <summary>The children the screen shows, in order (a pager shows its current page only).</summary>
		internal virtual IEnumerable<View> ShownChildren => _children;

		public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
			{
			}

			public int Width { get; set; }

			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public MarginLayoutParams(LayoutParams source) : base(source)
			{
			}

		}
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3
	}

	public class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action, float x, float y)
		{
			Action = action;
			ActionMasked = action;
			x_ = x;
			y_ = y;
			EventTime = System.Environment.TickCount64;
		}

		readonly float x_, y_;

		public MotionEventActions Action { get; }

		public MotionEventActions ActionMasked { get; }

		public long EventTime { get; }

		public float GetX() => x_;

		public float GetY() => y_;

		/// <summary>
		/// Every event here has a single pointer, so any index gives its coordinates. Android
		/// throws for an index outside the event's pointers.
		/// </summary>
		public float GetX(int pointerIndex) => x_;

		public float GetY(int pointerIndex) => y_;

		/// <summary>
		/// downTime, eventTime and metaState are ignored. EventTime is taken from the clock when
		/// the event is created.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 0x80,
		Fullscreen = 0x400
	}

	/// <summary>An activity's window: its decor view holding the content view.</summary>
	public class Window : Java.Lang.Object
	{
		internal Window(Context context)
		{
			DecorView = new DecorViewImpl(context);
		}

		public View DecorView { get; }

		public WindowManagerFlags Attributes { get; private set; }

		public void AddFlags(WindowManagerFlags flags) => Attributes |= flags;

		internal void SetContentView(View view)
		{
			var decor = (ViewGroup)DecorView;
			decor.RemoveAllViews();
			decor.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>The root of the window; a layout request schedules one layout pass on the main thread.</summary>
		internal sealed class DecorViewImpl : ViewGroup
		{
			bool _layoutRequested;

			public DecorViewImpl(Context context) : base(context)
			{
			}

			public override void RequestLayout()
			{
				if (_layoutRequested)
					return;
				_layoutRequested = true;
				ActivityThread.Post(() =>
				{
					_layoutRequested = false;
					foreach (var view in Descendants().ToList())
						view.Layout();
				});
			}
		}
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper()
		{
		}

		/// <summary>
		/// The theme id is ignored, so no theme applies. Android's wrapper uses it as the context's
		/// theme.
		/// </summary>
		public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
		{
		}

		protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}
	}
}
