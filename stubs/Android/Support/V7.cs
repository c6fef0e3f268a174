// Stand-in for the support library v7 (AppCompat): the activity with its support toolbar as the
// action bar, the toolbar and AppCompat widgets, and AppCompat's alert dialog.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public AppCompatActivity()
		{
		}

		protected AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public ActionBar SupportActionBar { get; private set; }

		/// <summary>The toolbar becomes the action bar: it shows the activity's label and options menu.</summary>
		public void SetSupportActionBar(V7.Widget.Toolbar toolbar)
		{
			SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
			if (toolbar != null && toolbar.Title == null)
			{
				var label = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? "@string/App.Name";
				toolbar.Title = Resources.Table.ResolveText(label);
			}
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		readonly V7.Widget.Toolbar _toolbar;

		internal ActionBar(V7.Widget.Toolbar toolbar)
		{
			_toolbar = toolbar;
		}

		public string Title
		{
			get => _toolbar.Title;
			set => _toolbar.Title = value;
		}

		public string Subtitle
		{
			get => _toolbar.Subtitle;
			set => _toolbar.Subtitle = value;
		}

	}

	public class AlertDialog : AlertDialogBase
	{
		internal AlertDialog(Context context) : base(context)
		{
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _dialog;

			public Builder(Context context)
			{
				_dialog = new AlertDialog(context);
			}

			public Context Context => _dialog.Context;

			string Text(int resId) => _dialog.Context.GetString(resId);

			public Builder SetTitle(string title)
			{
				_dialog.TitleText = title;
				return this;
			}

			public Builder SetTitle(int titleId) => SetTitle(Text(titleId));

			public Builder SetMessage(string message)
			{
				_dialog.MessageText = message;
				return this;
			}

			public Builder SetMessage(int messageId) => SetMessage(Text(messageId));

			public Builder SetCancelable(bool cancelable)
			{
				_dialog.SetCancelable(cancelable);
				return this;
			}

			public Builder SetView(Android.Views.View view)
			{
				_dialog.View = view;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.AddButton(DialogButtonType.Positive, text, handler);
				return this;
			}

			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.AddButton(DialogButtonType.Negative, text, handler);
				return this;
			}

			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.AddButton(DialogButtonType.Neutral, text, handler);
				return this;
			}

			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);

			/// <summary>A list with one item checked; a tap checks the item and calls the handler.</summary>
			public Builder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.Adapter = adapter;
				// A checkedItem of -1 checks the first item here, whereas in Android -1 leaves
				// every item unchecked.
				_dialog.CheckedItem = Math.Max(checkedItem, 0);
				_dialog.ItemHandler = handler;
				return this;
			}

			/// <summary>
			/// Create returns the one dialog made in the constructor, so every call gives the same
			/// object, whereas AppCompat's Builder makes a new dialog on each call.
			/// </summary>
			public AlertDialog Create() => _dialog;

			public AlertDialog Show()
			{
				_dialog.Show();
				return _dialog;
			}
		}
	}
}

namespace Android.Support.V7.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context)
		{
		}

		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public event EventHandler<NavigationClickEventArgs> NavigationClick;

		public class NavigationClickEventArgs : EventArgs
		{
		}

		internal override string Describe() => "\"" + Title + "\"" + (string.IsNullOrEmpty(Subtitle) ? "" : " \"" + Subtitle + "\"");
	}

	public class AppCompatEditText : EditText
	{
		public AppCompatEditText(Context context) : base(context)
		{
		}

		public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public class AppCompatImageButton : ImageButton
	{
		public AppCompatImageButton(Context context) : base(context)
		{
		}

		public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public AppCompatImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected AppCompatImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}

namespace Android.Support.Design.Widget
{
	/// <summary>A message bar with an action; shown like a toast, its action runs when the phone answers it.</summary>
	public class Snackbar : Java.Lang.Object
	{
		public const int LengthIndefinite = -2;

		readonly string _text;
		Action<Android.Views.View> _action;

		Snackbar(string text)
		{
			_text = text;
		}

		public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(text);

		/// <summary>
		/// The action text is dropped here, though Snackbar shows it as a button beside the
		/// message.
		/// </summary>
		public Snackbar SetAction(string text, Action<Android.Views.View> action)
		{
			_action = action;
			return this;
		}

		/// <summary>
		/// The message is only added to the toast list on the main thread instead of showing a bar
		/// in the view's layout, and the duration given to Make is ignored.
		/// </summary>
		public void Show() => ActivityThread.RunOnMainThread(() => ActivityThread.Toasts.Add(_text));
	}

	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton(Context context) : base(context)
		{
		}

		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}
