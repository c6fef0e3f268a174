/*
 * EditTextPreference whose summary from XML acts as a format template, filled with the preference
 * text each time the summary is read. When the user changes the value, the summary is filled with
 * the new value. Only the (Context, IAttributeSet) constructor captures the template and hooks
 * PreferenceChange.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Util;

using Java.Lang;

namespace GaugeMonitor.Controls
{
    public class EditTextPreference : Android.Support.V7.Preferences.EditTextPreference
    {
        public EditTextPreference(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public EditTextPreference(Context context)
            : base(context) { }

        public EditTextPreference(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.PreferenceChange += OnPreferenceChange;
            // The template is captured once, from the summary set by the XML attributes.
            _summary = new String(Summary);
        }

        public EditTextPreference(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) { }

        public EditTextPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes) { }

        public override ICharSequence SummaryFormatted
        {
            get
            {
                // With no template the base summary is shown unchanged. Otherwise the template is
                // formatted with the Text getter, so subclasses that override Text shape what
                // appears.
                return _summary == null
                    ? base.SummaryFormatted
                    : new String(String.Format(_summary.ToString(), Text));
            }
            set
            {
                base.SummaryFormatted = value;
                // Setting a summary keeps the template in step: null clears it, and a different
                // non-null value becomes the new template.
                if (value == null && _summary != null)
                {
                    _summary = null;
                }
                else if (value != null && !value.Equals(_summary))
                {
                    _summary = value;
                }
            }
        }

        private void OnPreferenceChange(object sender, PreferenceChangeEventArgs preferenceChangeEventArgs)
        {
            // This uses the raw new value rather than the Text getter, so a subclass's Text
            // formatting is not applied to this summary.
            var text = preferenceChangeEventArgs.NewValue.ToString();
            base.SummaryFormatted = new String(String.Format(_summary.ToString(), text));
        }

        private ICharSequence _summary;
    }
}
