/*
 * An EditNumber whose decimal count, when inflated from XML, follows the current measuring unit.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;

using GaugeMonitor.Utils;

using EVROLIN;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Controls
{
    public class EditNumberAuto : EditNumber
    {
        public EditNumberAuto(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public EditNumberAuto(Context context)
            : base(context) { }

        public EditNumberAuto(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // This runs after the base constructor, so the inch or millimetre default from Const
            // replaces any decimals attribute. Other constructors keep the base Decimals.
            Decimals = AppSettings.Unit == MeasureUnit.Inch ? Const.DEFAULT_DECIMALS_INCH : Const.DEFAULT_DECIMALS_MM;
        }

        public EditNumberAuto(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) { }
    }
}
