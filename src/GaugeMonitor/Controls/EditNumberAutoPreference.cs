/*
 * Preference that stores its value as millimetre text and shows it through MathHelper in the
 * current AppSettings unit. Unparsable text on either side becomes 0.0.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Util;

using CoreLibrary;

using GaugeMonitor.Utils;

using EVROLIN;
using EVROLIN.Utils;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Controls
{
    public class EditNumberAutoPreference : EditTextPreference
    {
        public EditNumberAutoPreference(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public EditNumberAutoPreference(Context context)
            : base(context) { }

        public EditNumberAutoPreference(Context context, IAttributeSet attrs)
            : base(context, attrs) { }

        public EditNumberAutoPreference(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) { }

        public EditNumberAutoPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes) { }

        public override string Text
        {
            // The stored millimetre text is parsed and formatted with FormatMeasureValueAuto for
            // the current unit.
            get { return MathHelper.FormatMeasureValueAuto(MathHelper.NumberFromString(base.Text, 0.0), AppSettings.Unit); }
            set
            {
                // GetBoolean defaults to false, so until SET_PREFERENCES_INIT is set, incoming
                // values pass through ToMeasureValueRevert with the current unit before being
                // stored as Mm text. After it is set, they are stored as given, only reformatted
                // as Mm.
                if (!Settings.GetBoolean(AppSettings.SET_PREFERENCES_INIT, false))
                {
                    var val = MathHelper.ToMeasureValueRevert(MathHelper.NumberFromString(value, 0.0), AppSettings.Unit);
                    base.Text = MathHelper.FormatMeasureValue(val, MeasureUnit.Mm);
                }
                else
                {
                    base.Text = MathHelper.FormatMeasureValue(MathHelper.NumberFromString(value, 0.0), MeasureUnit.Mm);
                }
            }
        }
    }
}
