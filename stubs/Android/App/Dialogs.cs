// Stand-in for Android.App's dialogs: a dialog is shown over its activity (the phone prints the
// open one and answers it with `dialog ...`); alert dialogs with title, message, items, a custom
// view and their buttons; the progress dialog used as a loader.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context)
		{
			Context = context;
			Owner = context as Activity ?? (context as ContextWrapper)?.BaseContext as Activity ?? ActivityThread.Top;
		}

		public Context Context { get; }

		internal Activity Owner { get; }

		public bool IsShowing { get; private set; }

		internal bool Cancelable { get; private set; } = true;

		public event EventHandler DismissEvent;

		public event EventHandler CancelEvent;

		public void SetCancelable(bool flag) => Cancelable = flag;

		public void SetCanceledOnTouchOutside(bool cancel)
		{
		}

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			if (this is ProgressDialog)
				ActivityThread.Loading.Add(Message);
			ActivityThread.RunOnMainThread(() =>
			{
				ActivityThread.Dialogs.Remove(this);
				ActivityThread.Dialogs.Add(this);
			});
		}

		/// <summary>Hides the dialog without dismissing it.</summary>
		public void Hide()
		{
			IsShowing = false;
			ActivityThread.RunOnMainThread(() => ActivityThread.Dialogs.Remove(this));
		}

		public virtual void Dismiss()
		{
			var wasShowing = ActivityThread.Dialogs.Contains(this) || IsShowing;
			Hide();
			if (wasShowing)
				DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}

		/// <summary>What the screen print shows of the dialog, and the views it holds.</summary>
		internal virtual string Title => null;

		internal virtual string Message => null;

		internal virtual IReadOnlyList<string> Items => null;

		internal virtual View ContentView => null;

		internal virtual IReadOnlyDictionary<DialogButtonType, Button> Buttons => null;

		internal virtual void ClickItem(int which)
		{
		}
	}

	/// <summary>The alert dialog both Android.App and the support library's AlertDialog are built on.</summary>
	public class AlertDialogBase : Dialog
	{
		internal AlertDialogBase(Context context) : base(context)
		{
		}

		internal string TitleText;
		internal string MessageText;
		internal View View;
		internal IListAdapter Adapter;
		internal string[] ItemTexts;
		internal int CheckedItem = -1;
		internal EventHandler<DialogClickEventArgs> ItemHandler;
		internal readonly Dictionary<DialogButtonType, Button> ButtonViews = new Dictionary<DialogButtonType, Button>();

		internal void AddButton(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button(Context) { Text = text };
			button.SetOnClickListener(new ButtonListener(this, type, handler));
			ButtonViews[type] = button;
		}

		sealed class ButtonListener : Java.Lang.Object, View.IOnClickListener
		{
			readonly Dialog _dialog;
			readonly DialogButtonType _type;
			readonly EventHandler<DialogClickEventArgs> _handler;

			public ButtonListener(Dialog dialog, DialogButtonType type, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog = dialog;
				_type = type;
				_handler = handler;
			}

			public void OnClick(View v)
			{
				_handler?.Invoke(_dialog, new DialogClickEventArgs((int)_type));
				_dialog.Dismiss();
			}
		}

		public Button GetButton(int whichButton) => ButtonViews.TryGetValue((DialogButtonType)whichButton, out var button) ? button : null;

		internal override string Title => TitleText;

		internal override string Message => MessageText;

		internal override View ContentView => View;

		internal override IReadOnlyDictionary<DialogButtonType, Button> Buttons => ButtonViews;

		internal override IReadOnlyList<string> Items
		{
			get
			{
				if (ItemTexts != null)
					return ItemTexts;
				if (Adapter == null)
					return null;
				var items = new List<string>();
				for (var i = 0; i < Adapter.Count; i++)
				{
					var row = Adapter.GetView(i, null, null);
					items.Add((i == CheckedItem ? "(*) " : "") + ViewText.Of(row));
				}
				return items;
			}
		}

		/// <summary>A tap on item N: its handler runs; a plain list dialog then closes.</summary>
		internal override void ClickItem(int which)
		{
			if (CheckedItem >= 0)
				CheckedItem = which;
			ItemHandler?.Invoke(this, new DialogClickEventArgs(which));
			if (CheckedItem < 0)
				Dismiss();
		}
	}

	public class AlertDialog : AlertDialogBase
	{
		protected AlertDialog(Context context) : base(context)
		{
		}
	}

	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1
	}

	/// <summary>A dialog with a spinner and a message; the screen print shows it as the loader.</summary>
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}

		public bool Indeterminate { get; set; }

		public void SetProgressStyle(ProgressDialogStyle style)
		{
		}

		public void SetMessage(string message) => MessageText = message;
	}
}
