/*
 * Preference that stores its value as text formatted for Mm and converts it by the current
 * AppSettings unit in the opposite direction from the stored form. With the Inch unit, reading
 * applies InchToMm and writing applies MmToInch. Unparsable text becomes 0.0.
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
    public class EditReverseNumberAutoPreference : EditTextPreference
    {
        public EditReverseNumberAutoPreference(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public EditReverseNumberAutoPreference(Context context)
            : base(context) { }

        public EditReverseNumberAutoPreference(Context context, IAttributeSet attrs)
            : base(context, attrs) { }

        public EditReverseNumberAutoPreference(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) { }

        public EditReverseNumberAutoPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes) { }

        public override string Text
        {
            get
            {
                var val = MathHelper.NumberFromString(base.Text, 0.0);
                // Only the Inch unit converts. For any other unit the parsed value is formatted
                // unchanged in that unit.
                if (AppSettings.Unit == MeasureUnit.Inch)
                    val = MathHelper.InchToMm(val);
                return MathHelper.FormatMeasureValue(val, AppSettings.Unit);
            }
            set
            {
                // GetBoolean defaults to false, so the inch conversion applies until
                // SET_PREFERENCES_INIT is set. After that, values are stored as given, only
                // reformatted as Mm.
                if (!Settings.GetBoolean(AppSettings.SET_PREFERENCES_INIT, false))
                {
                    var val = MathHelper.NumberFromString(value, 0.0);
                    if (AppSettings.Unit == MeasureUnit.Inch)
                        val = MathHelper.MmToInch(val);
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
