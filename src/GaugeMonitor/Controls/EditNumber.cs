/*
 * Numeric text box that, after every edit, reparses its text with the invariant culture, clamps
 * the number to [MinValue, MaxValue], stores it in Value, and rewrites the text formatted to
 * Decimals places while keeping the cursor in place. BeforeTextChanged saves the previous text so
 * that unparsable input can be reverted to it. Rewrites go through SetTextInternal, which unhooks
 * both handlers so the programmatic change does not re-enter them. Only the XML constructor reads
 * the attributes and hooks the handlers. With the other constructors the control does no checking,
 * and the limits and Decimals stay 0.
 */
using System;
using System.Globalization;

using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;

namespace GaugeMonitor.Controls
{
    public class EditNumber : AppCompatEditText
    {
        public EditNumber(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public EditNumber(Context context)
            : base(context) { }

        public EditNumber(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            var ta = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.EditNumber, 0, 0);
            try
            {
                // Missing attributes default to the whole float range. A Decimals of -1 means no
                // fixed number of places.
                MinValue = ta.GetFloat(Resource.Styleable.EditNumber_minVal, DEFAULT_MIN);
                MaxValue = ta.GetFloat(Resource.Styleable.EditNumber_maxVal, DEFAULT_MAX);
                Decimals = ta.GetInt(Resource.Styleable.EditNumber_decimals, -1);

                _oldText = Text;
            }
            finally
            {
                ta.Recycle();
            }

            AfterTextChanged += OnAfterTextChanged;
            BeforeTextChanged += OnBeforeTextChanged;
        }

        public EditNumber(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) { }

        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public float Value { get; protected set; }
        public int Decimals { get; set; }

        protected void SetTextInternal(string text)
        {
            AfterTextChanged -= OnAfterTextChanged;
            BeforeTextChanged -= OnBeforeTextChanged;
            Text = text;
            // The cursor is clamped because formatting can make the text shorter than where the
            // cursor was.
            SetSelection(_selectionPos > text.Length ? text.Length : _selectionPos);
            AfterTextChanged += OnAfterTextChanged;
            BeforeTextChanged += OnBeforeTextChanged;
        }

        private void OnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            var str = afterTextChangedEventArgs.Editable.ToString();
            // Empty text is treated as "0".
            str = str.Length > 0 ? str : "0";

            var pos = str.LastIndexOf('.');
            // Typing a second dot moves the decimal point. For example, with "12.5" and a dot
            // typed after the 1, the text is "1.2.5" with the cursor at 2. The last dot is at 3,
            // which is at least 2, so it is removed, giving "1.25".
            if (SelectionStart > 0 && str[SelectionStart - 1] == '.' && pos >= SelectionStart)
                str = str.Remove(pos, 1);

            // Deleting the dot puts it back at the cursor. For example, "1.25" becomes "125" with
            // the cursor at 1, and the insert gives "1.25" again.
            if (Decimals > 0 && !str.Contains("."))
                str = str.Insert(SelectionStart, ".");

            var substr = str.Substring(SelectionStart);
            // A lone "0" after the cursor is dropped. Typing 5 in front of "0" gives "50" with the
            // cursor at 1, and the text becomes "5".
            if (SelectionStart > 0 && substr == "0")
                str = str.Remove(SelectionStart);

            _selectionPos = SelectionStart;

            if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                if (value > MaxValue)
                    value = MaxValue;
                if (value < MinValue)
                    value = MinValue;

                Value = value;

                // For example, with Decimals 2, a value of 3.14159 becomes "3.14".
                var s = Decimals >= 0
                    ? value.ToString("F" + Decimals, CultureInfo.InvariantCulture).Replace(",", ".")
                    : value.ToString(CultureInfo.InvariantCulture).Replace(",", ".");

                // A trailing dot typed by the user is kept when formatting produced none. For
                // example, "3." parses to 3, formats as "3", and is shown as "3." so a fraction
                // can follow.
                SetTextInternal(s + (!s.Contains(".") && str[str.Length - 1] == '.' ? "." : ""));
            }
            else
            {
                // Unparsable text restores the previous text, with the cursor one place back.
                _selectionPos--;
                SetTextInternal(_oldText);
            }
        }

        private string _oldText = "";

        private void OnBeforeTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _oldText = textChangedEventArgs.Text.ToString();
        }

        private int _selectionPos;

        private const float DEFAULT_MIN = float.MinValue;
        private const float DEFAULT_MAX = float.MaxValue;
    }
}
