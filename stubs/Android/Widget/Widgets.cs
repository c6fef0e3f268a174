// Stand-in for Android.Widget's simple views and layouts: text (with its text events), images,
// buttons, compound buttons, the layout containers, and toasts (recorded for the screen print).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Top = 48,
		Bottom = 80,
		Center = 17
	}

	public interface ICheckable
	{
		bool Checked { get; set; }
		void Toggle();
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Orientation Orientation { get; set; }

		/// <summary>
		/// Empty body in this stub, so the gravity is not stored and has no effect, unlike Android,
		/// which positions the children by it.
		/// </summary>
		public void SetGravity(GravityFlags gravity)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(int width, int height, float weight) : base(width, height)
			{
				Weight = weight;
			}

			public float Weight { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Empty body in this stub, so the gravity is ignored, unlike Android, which applies it to
		/// the children's placement.
		/// </summary>
		public void SetGravity(GravityFlags gravity)
		{
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class TextView : View
	{
		string _text = "";

		public TextView(Context context) : base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>Setting the text raises the text events, as typing does.</summary>
		public virtual string Text
		{
			get => _text;
			set => SetText(value, false);
		}

		int _selection;

		/// <summary>The cursor: after typing it stands at the end of the text.</summary>
		public int SelectionStart => Math.Min(_selection, _text.Length);

		public void SetSelection(int index) => _selection = index;

		/// <summary>What the user types into the field: the whole text, with the cursor after it.</summary>
		internal void Type(string text) => SetText(text, true);

		void SetText(string value, bool typed)
		{
			var old = _text;
			value = value ?? "";
			// Setting the same text returns here without raising any text event, unlike Android,
			// which notifies its text watchers on every set.
			if (old == value)
				return;
			BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old));
			_text = value;
			_selection = typed ? value.Length : Math.Min(_selection, value.Length);
			TextChanged?.Invoke(this, new TextChangedEventArgs(_text));
			AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(_text)));
		}

		public string Hint { get; set; }

		/// <summary>The error shown on the field; cleared when the text changes on a real phone, here kept until set.</summary>
		public string Error { get; set; }

		public InputTypes InputType { get; set; } = InputTypes.ClassText;

		public void SetText(int resid) => Text = Context.GetString(resid);


		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public event EventHandler<EditorActionEventArgs> EditorAction;

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId)
			{
				Handled = handled;
				ActionId = actionId;
			}

			public bool Handled { get; set; }

			public ImeAction ActionId { get; }
		}

		internal override string Describe() => "\"" + Text + "\"" + (Error != null ? " error=\"" + Error + "\"" : "");
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public class CompoundButton : Button, ICheckable
	{
		bool _checked;

		public CompoundButton(Context context) : base(context)
		{
		}

		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public virtual bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				RefreshDrawableState();
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public virtual void Toggle() => Checked = !Checked;

		/// <summary>
		/// Always returns true here, unlike Android, which returns what the base click reports,
		/// that is, whether a click listener handled it.
		/// </summary>
		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}

		internal override string Describe() => base.Describe() + (Checked ? " checked" : " unchecked");
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context)
		{
		}

		public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}

		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Drawable Drawable { get; private set; }

		/// <summary>The image file shown, for an image set by uri.</summary>
		internal string ImageUri { get; private set; }

		public virtual void SetImageResource(int resId)
		{
			Drawable = resId == 0 ? null : Context.Resources.GetDrawable(resId);
			ImageUri = null;
		}

		public virtual void SetImageDrawable(Drawable drawable)
		{
			Drawable = drawable;
			ImageUri = null;
		}

		public void SetImageURI(Android.Net.Uri uri)
		{
			Drawable = null;
			ImageUri = uri?.Path;
		}

		/// <summary>
		/// Empty body in this stub, so no tint reaches the drawable, unlike Android, which sets a
		/// color filter on the image.
		/// </summary>
		public void SetColorFilter(Color color)
		{
		}

		internal override int[] CreateDrawableState() => OnCreateDrawableState(0);

		/// <summary>ImageView makes this public; the view's own states come from View's.</summary>
		public new virtual int[] OnCreateDrawableState(int extraSpace) => base.OnCreateDrawableState(extraSpace);

		internal override string Describe() => Drawable != null ? "[" + Drawable.Describe() + "]" : ImageUri != null ? "[" + System.IO.Path.GetFileName(ImageUri) + "]" : "[]";
	}

	/// <summary>An image button; like Android's it has a background drawable of its own.</summary>
	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
			Background = new ColorDrawable(Color.Transparent);
		}

		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Background = new ColorDrawable(Color.Transparent);
		}

		public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Background = new ColorDrawable(Color.Transparent);
		}

		protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	/// <summary>A toast; the phone shows the toasts made since its last screen print.</summary>
	public class Toast : Java.Lang.Object
	{
		readonly string _text;

		Toast(string text)
		{
			_text = text;
		}

		/// <summary>
		/// The duration argument is ignored in this stub, unlike Android, which uses it to choose
		/// how long the toast stays shown.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString());

		public void Show() => ActivityThread.RunOnMainThread(() => ActivityThread.Toasts.Add(_text));
	}
}

namespace Android.Text
{
	/// <summary>
	/// Carries only the text here, without the Start, BeforeCount and AfterCount that the Xamarin
	/// Android class gives.
	/// </summary>
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text)
		{
			Text = text;
		}

		public IEnumerable<char> Text { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable)
		{
			Editable = editable;
		}

		public IEditable Editable { get; }
	}

	/// <summary>
	/// Declares no members in this stub, unlike Android's Editable, which has methods for editing
	/// the text in place.
	/// </summary>
	public interface IEditable
	{
	}

	internal sealed class Editable : Java.Lang.Object, IEditable
	{
		readonly string _text;

		public Editable(string text)
		{
			_text = text;
		}

		public override string ToString() => _text;
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6
	}
}
