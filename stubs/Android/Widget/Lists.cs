// Stand-in for Android.Widget's adapters and list views: rows are built through the adapter
// (GetView) at each layout pass; item clicks, long clicks, choice modes with checked positions,
// and the multi-choice modal mode with its action mode.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

		protected BaseAdapter()
		{
		}

		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public abstract int Count { get; }

		Java.Lang.Object IAdapter.GetItem(int position) => GetItemObject(position);

		internal abstract Java.Lang.Object GetItemObject(int position);

		/// <summary>
		/// Android's BaseAdapter leaves GetItemId abstract. Here it defaults to the position.
		/// </summary>
		public virtual long GetItemId(int position) => position;

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);

		public void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

		public virtual void NotifyDataSetChanged()
		{
			foreach (var observer in _observers.ToList())
				observer.OnChanged();
		}
	}

	public class ArrayAdapter<T> : BaseAdapter
	{
		readonly List<T> _items;

		public ArrayAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			_items = new List<T>();
		}

		public ArrayAdapter(Context context, int textViewResourceId) : this(context, 0, textViewResourceId, new List<T>())
		{
		}

		public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<T>())
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, 0, textViewResourceId, objects)
		{
		}

		public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : this(context, resource, textViewResourceId, (IList<T>)objects)
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : this(context, 0, textViewResourceId, objects)
		{
		}

		/// <summary>Like Android's, the adapter works on the list it is given (an array is copied).</summary>
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			// Anything that is not a List<T>, an array included, is copied, so Add, Insert and
			// Remove work on it. Android wraps an array as a fixed-size list over it, where adding
			// or removing throws.
			_items = objects as List<T> ?? new List<T>(objects);
		}

		public Context Context { get; }

		public override int Count => _items.Count;

		public virtual T GetItem(int position) => _items[position];

		internal override Java.Lang.Object GetItemObject(int position) => GetItem(position) as Java.Lang.Object;

		public void Add(T item)
		{
			_items.Add(item);
			NotifyDataSetChanged();
		}

		public void Insert(T item, int index)
		{
			_items.Insert(index, item);
			NotifyDataSetChanged();
		}

		public void Remove(T item)
		{
			_items.Remove(item);
			NotifyDataSetChanged();
		}

		public void Clear()
		{
			_items.Clear();
			NotifyDataSetChanged();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The layout and text view ids are ignored: each row is a bare TextView showing the
			// item's string. Android inflates the given layout and sets the text of the view with
			// that id.
			var view = convertView as TextView ?? new TextView(Context);
			view.Text = Convert.ToString(_items[position]);
			return view;
		}
	}

	public enum ChoiceMode
	{
		None = 0,
		Single = 1,
		Multiple = 2,
		MultipleModal = 3
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		internal bool RaiseItemClick(View view, int position)
		{
			if (ItemClick == null)
				return false;
			// The id passed is the position. Android passes the adapter's GetItemId for the row.
			ItemClick(this, new ItemClickEventArgs(this, view, position, position));
			return true;
		}

		internal bool RaiseItemLongClick(View view, int position)
		{
			if (ItemLongClick == null)
				return false;
			var args = new ItemLongClickEventArgs(true, this, view, position, position);
			ItemLongClick(this, args);
			return args.Handled;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
			{
				Handled = handled;
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		readonly SparseBooleanArray _checked = new SparseBooleanArray();
		readonly Observer _observer;
		IListAdapter _adapter;
		ChoiceMode _choiceMode;
		IMultiChoiceModeListener _multiChoiceListener;
		ActionModeImpl _actionMode;
		bool _rowsStale = true;

		protected AbsListView(Context context) : base(context)
		{
			_observer = new Observer(this);
		}

		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			_observer = new Observer(this);
		}

		public IListAdapter Adapter
		{
			get => _adapter;
			set
			{
				_adapter?.UnregisterDataSetObserver(_observer);
				_adapter = value;
				_adapter?.RegisterDataSetObserver(_observer);
				ClearChoices();
				Invalidated();
			}
		}

		public int Count => _adapter?.Count ?? 0;

		public int SelectedItemPosition { get; private set; } = -1;

		public void SetSelection(int position) => SelectedItemPosition = position;

		public void SmoothScrollToPosition(int position)
		{
		}

		void Invalidated()
		{
			_rowsStale = true;
			RequestLayout();
		}

		sealed class Observer : DataSetObserver
		{
			readonly AbsListView _list;

			public Observer(AbsListView list)
			{
				_list = list;
			}

			public override void OnChanged() => _list.Invalidated();
		}

		/// <summary>The rows as the adapter builds them, reusing the previous rows as convert views.</summary>
		internal IReadOnlyList<View> Rows
		{
			get
			{
				if (_rowsStale)
				{
					_rowsStale = false;
					var old = Children.ToList();
					RemoveAllViews();
					// Every row is built, not only those that fit on screen as in Android's list.
					for (var i = 0; i < Count; i++)
					{
						var row = _adapter.GetView(i, i < old.Count ? old[i] : null, this);
						if (row.Parent is ViewGroup parent)
							parent.RemoveView(row);
						AddView(row);
					}
				}
				for (var i = 0; i < ChildCount; i++)
					if (GetChildAt(i) is ICheckable checkable && _choiceMode != ChoiceMode.None)
						checkable.Checked = _checked.Get(i);
				return Children;
			}
		}

		internal override void Layout() => _ = Rows;

		#region choice

		public ChoiceMode ChoiceMode
		{
			get => _choiceMode;
			set
			{
				_choiceMode = value;
				_actionMode?.Finish();
				ClearChoices();
			}
		}

		public SparseBooleanArray CheckedItemPositions => _choiceMode == ChoiceMode.None ? null : _checked;

		public int CheckedItemCount => Enumerable.Range(0, _checked.Size()).Count(i => _checked.ValueAt(i));

		public void ClearChoices()
		{
			for (var i = 0; i < _checked.Size(); i++)
				_checked.Put(_checked.KeyAt(i), false);
			Invalidated();
		}

		public void SetMultiChoiceModeListener(IMultiChoiceModeListener listener) => _multiChoiceListener = listener;

		public void SetItemChecked(int position, bool value)
		{
			if (_choiceMode == ChoiceMode.None)
				return;
			if (_choiceMode == ChoiceMode.MultipleModal && value && _actionMode == null)
			{
				var listener = _multiChoiceListener;
				_actionMode = ActionModeImpl.Start(new ActionModeImpl(Context,
					listener.OnCreateActionMode, listener.OnPrepareActionMode, listener.OnActionItemClicked,
					mode =>
					{
						listener.OnDestroyActionMode(mode);
						_actionMode = null;
						ClearChoices();
					}));
			}
			// Here all other rows are cleared even when value is false. Android clears them only
			// when checking, or when unchecking a checked row.
			if (_choiceMode == ChoiceMode.Single)
				for (var i = 0; i < _checked.Size(); i++)
					_checked.Put(_checked.KeyAt(i), false);
			var old = _checked.Get(position);
			_checked.Put(position, value);
			Invalidated();
			if (_choiceMode == ChoiceMode.MultipleModal && _actionMode != null)
			{
				if (old != value)
					_multiChoiceListener.OnItemCheckedStateChanged(_actionMode, position, position, value);
				if (CheckedItemCount == 0)
					_actionMode?.Finish();
			}
		}

		/// <summary>A tap on row N: in a choice mode it toggles the row, otherwise it is an item click.</summary>
		internal void PerformItemClick(int position)
		{
			var row = Rows[position];
			// In Multiple mode Android also raises ItemClick after toggling; here no item click is
			// raised.
			if (_choiceMode == ChoiceMode.Multiple || _choiceMode == ChoiceMode.MultipleModal && _actionMode != null)
				SetItemChecked(position, !_checked.Get(position));
			else
			{
				if (_choiceMode == ChoiceMode.Single)
					SetItemChecked(position, true);
				RaiseItemClick(row, position);
			}
		}

		/// <summary>A long press on row N: in the modal mode it starts the action mode, otherwise an item long click.</summary>
		internal void PerformItemLongClick(int position)
		{
			var row = Rows[position];
			if (_choiceMode == ChoiceMode.MultipleModal && _actionMode == null)
				SetItemChecked(position, true);
			else
				RaiseItemLongClick(row, position);
		}

		#endregion

		public interface IMultiChoiceModeListener : ActionMode.ICallback
		{
			void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked);
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context)
		{
		}

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
		{
		}
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}

	}
}
