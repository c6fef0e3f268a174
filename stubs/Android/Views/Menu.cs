// Stand-in for Android.Views' menus: options and action-mode menus inflated from the app's menu
// XML, their items (checked, visible, icon), and the framework action mode of a list's
// multi-choice mode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public interface IMenu
	{
		int Size();
		IMenuItem GetItem(int index);
		IMenuItem FindItem(int id);
		IMenuItem Add(string title);
		void Clear();
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		bool IsChecked { get; }
		bool IsCheckable { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		string TitleFormatted { get; }
		Drawable Icon { get; }
		IMenuItem SetChecked(bool @checked);
		IMenuItem SetCheckable(bool checkable);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetEnabled(bool enabled);
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetIcon(Drawable icon);
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
	}

	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		readonly Context _context;

		public Menu(Context context)
		{
			_context = context;
		}

		internal List<MenuItem> Items { get; } = new List<MenuItem>();

		public int Size() => Items.Count;

		public IMenuItem GetItem(int index) => Items[index];

		public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

		public IMenuItem Add(string title)
		{
			var item = new MenuItem(_context) { Title = title };
			Items.Add(item);
			return item;
		}

		public void Clear() => Items.Clear();
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		readonly Context _context;

		public MenuItem(Context context)
		{
			_context = context;
		}

		public int ItemId { get; set; }
		public bool IsChecked { get; private set; }
		public bool IsCheckable { get; private set; }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public string Title { get; set; }
		public string TitleFormatted => Title;
		public Drawable Icon { get; private set; }

		public IMenuItem SetChecked(bool @checked)
		{
			IsChecked = @checked;
			return this;
		}

		public IMenuItem SetCheckable(bool checkable)
		{
			IsCheckable = checkable;
			return this;
		}

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}

		public IMenuItem SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
			return this;
		}

		public IMenuItem SetIcon(int iconRes) => SetIcon(iconRes == 0 ? null : _context.Resources.GetDrawable(iconRes));

		public IMenuItem SetIcon(Drawable icon)
		{
			Icon = icon;
			return this;
		}

		public IMenuItem SetTitle(string title)
		{
			Title = title;
			return this;
		}

		public IMenuItem SetTitle(int title) => SetTitle(_context.GetString(title));
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context _context;

		public MenuInflater(Context context)
		{
			_context = context;
		}

		public void Inflate(int menuRes, IMenu menu)
		{
			var table = _context.Resources.Table;
			XNamespace android = ResourceTable.AndroidNs;
			// Only top-level item elements are read, and only their id, title, checkable, checked,
			// visible and icon. Groups, submenus and other attributes such as android:enabled are
			// skipped, so every item comes out enabled. Android's inflater also builds groups and
			// submenus and honours those attributes.
			foreach (var element in table.GetXml(menuRes).Elements("item"))
			{
				var item = new MenuItem(_context)
				{
					ItemId = element.Attribute(android + "id") != null ? table.GetId((string)element.Attribute(android + "id")) : 0,
					Title = table.ResolveText((string)element.Attribute(android + "title"))
				};
				item.SetCheckable((string)element.Attribute(android + "checkable") == "true");
				item.SetChecked((string)element.Attribute(android + "checked") == "true");
				item.SetVisible((string)element.Attribute(android + "visible") != "false");
				var icon = (string)element.Attribute(android + "icon");
				if (icon != null)
					item.SetIcon(table.GetId(icon));
				((Menu)menu).Items.Add(item);
			}
		}
	}

	/// <summary>A contextual action bar over the screen, with its own menu.</summary>
	public abstract class ActionMode : Java.Lang.Object
	{
		public abstract string Title { get; set; }
		public abstract MenuInflater MenuInflater { get; }
		public abstract IMenu Menu { get; }
		public abstract void Finish();
		public abstract void Invalidate();

		public interface ICallback
		{
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			void OnDestroyActionMode(ActionMode mode);
		}
	}

	/// <summary>The one action mode the screen shows; the phone chooses its items and Back ends it.</summary>
	internal sealed class ActionModeImpl : ActionMode
	{
		internal static ActionModeImpl Current { get; private set; }

		internal static void Reset() => Current = null;

		readonly Context _context;
		readonly Menu _menu;
		readonly Func<ActionMode, IMenu, bool> _create;
		readonly Func<ActionMode, IMenu, bool> _prepare;
		readonly Func<ActionMode, IMenuItem, bool> _clicked;
		readonly Action<ActionMode> _destroyed;
		bool _finished;

		public ActionModeImpl(Context context, Func<ActionMode, IMenu, bool> create, Func<ActionMode, IMenu, bool> prepare,
		                      Func<ActionMode, IMenuItem, bool> clicked, Action<ActionMode> destroyed)
		{
			_context = context;
			_menu = new Menu(context);
			_create = create;
			_prepare = prepare;
			_clicked = clicked;
			_destroyed = destroyed;
		}

		/// <summary>Starts the mode, ending any other first; null if the callback refuses it.</summary>
		internal static ActionModeImpl Start(ActionModeImpl mode)
		{
			Current?.Finish();
			if (!mode._create(mode, mode._menu))
				return null;
			mode._prepare(mode, mode._menu);
			Current = mode;
			return mode;
		}

		internal Context Owner => _context;

		public override string Title { get; set; }

		public override MenuInflater MenuInflater => new MenuInflater(_context);

		public override IMenu Menu => _menu;

		internal bool Click(int itemId)
		{
			var item = _menu.FindItem(itemId);
			return item != null && _clicked(this, item);
		}

		public override void Finish()
		{
			if (_finished)
				return;
			_finished = true;
			if (Current == this)
				Current = null;
			_destroyed(this);
		}

		public override void Invalidate() => _prepare(this, _menu);
	}
}
