/*
 * Android binding of the shared A-scan plot view. It forwards gain changes to the connected device
 * service and maps color resources onto plot roles. It also keeps the view's state across
 * recreation: only software gain, selected strobe and strobe visibility go into the parcel.
 * Hardware gain, strobe amplitudes, limits and zoom are reloaded from AppSettings on restore.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using A1207Shared.Controls;
using System;
using System.Collections.Generic;
using A1207Shared;
using CoreLibrary;
using Java.Interop;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Controls
{
  public class AndroidAscanPlot : AscanPlotView
  {
    public AndroidAscanPlot(Context context) : base(context)
    { }

    public AndroidAscanPlot(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public AndroidAscanPlot(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    /// <summary>
    /// Does nothing while no service is bound, so gain edits made offline never reach the device.
    /// The sbyte cast drops the fraction, so 12.7 is sent as 12.
    /// </summary>
    protected override void SendHardwareGain(double value)
    {
      if (!MainApplication.IsServiceConnected) return;
      MainApplication.Service.SetGain((sbyte)value);
    }

    /// <summary>
    /// ContextCompat returns a signed ARGB int; reinterpreting it as uint keeps the alpha byte on
    /// top, as OxyColor.FromUInt32 expects.
    /// </summary>
    protected override Dictionary<string, OxyPlot.OxyColor> GeneratePlotColors()
    {
      var colors = new Dictionary<string, OxyPlot.OxyColor>();
      colors.Add("axis", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.light_background)));
      colors.Add("series", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.midline_green)));
      colors.Add("markers", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.midline_red)));
      colors.Add("labels", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.label)));
      colors.Add("strobe", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.strobe_line)));
      colors.Add("strobe-selected", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.strobe_selected_line)));
      return colors;
    }

    /// <summary>
    /// Wraps the base state so the parent view chain still restores its own part; values not listed
    /// here are rebuilt from AppSettings instead.
    /// </summary>
    protected override IParcelable OnSaveInstanceState()
    {
      return new AscanPlotSavedState(base.OnSaveInstanceState())
      {
        SoftwareGain = SoftwareGain,
        SelectedStrobe = SelectedStrobe,
        Strobe1Visible = Strobe1Visible,
        Strobe2Visible = Strobe2Visible
      };
    }

    protected override void OnRestoreInstanceState(IParcelable state)
    {
      // A bundle not written by this view is passed straight to the base, which then restores
      // nothing extra.
      if (!(state is AscanPlotSavedState ss))
      {
        base.OnRestoreInstanceState(state);
        return;
      }

      // The base gets only the wrapped inner state, since it cannot read the subclass fields.
      base.OnRestoreInstanceState(ss.SuperState);

      // base states
      SoftwareGain = ss.SoftwareGain;
      // These values come from persisted settings rather than the parcel, so the settings at
      // restore time take effect.
      HardwareGain = AppSettings.Gain;
      Strobe1Value = AppSettings.AscanStrobe1Amplitude;
      Strobe1Min = AppSettings.AscanStrobe1Min;
      Strobe1Max = AppSettings.AscanStrobe1Max;
      Strobe1Visible = ss.Strobe1Visible;
      Strobe2Value = AppSettings.AscanStrobe2Amplitude;
      Strobe2Min = AppSettings.AscanStrobe2Min;
      Strobe2Max = AppSettings.AscanStrobe2Max;
      Strobe2Visible = ss.Strobe2Visible;
      SelectedStrobe = ss.SelectedStrobe;
      // Runs after every strobe value, limit, visibility flag and the selection are set, so it
      // acts on the complete restored strobe configuration.
      ApplyStrobe();
      Zoom(AppSettings.VisualAscanMin, AppSettings.VisualAscanMax);
    }

    /// <summary>
    /// Parcelable holder for the four per-view values; fields are written and read in one fixed
    /// order.
    /// </summary>
    internal class AscanPlotSavedState : Android.Support.V7.Preferences.Preference.BaseSavedState
    {
      public int SelectedStrobe { get; set; }

      public double SoftwareGain { get; set; }

      public bool Strobe1Visible { get; set; }
      public bool Strobe2Visible { get; set; }

      public AscanPlotSavedState(IParcelable superState) : base(superState)
      { }

      /// <summary>
      /// Reads fields in exactly the order WriteToParcel wrote them; any reordering on one side
      /// corrupts every later value.
      /// </summary>
      private AscanPlotSavedState(Parcel parcel) : base(parcel)
      {
        SoftwareGain = parcel.ReadDouble();
        SelectedStrobe = parcel.ReadInt();
        // Each flag is one byte: 0 reads back as false and any other value as true.
        Strobe1Visible = Convert.ToBoolean(parcel.ReadByte());
        Strobe2Visible = Convert.ToBoolean(parcel.ReadByte());
      }

      public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
      {
        base.WriteToParcel(dest, flags);
        dest.WriteDouble(SoftwareGain);
        dest.WriteInt(SelectedStrobe);
        dest.WriteByte(Convert.ToSByte(Strobe1Visible));
        dest.WriteByte(Convert.ToSByte(Strobe2Visible));
      }

      /// <summary>
      /// Exposes the static CREATOR field Android looks up by reflection to rebuild the state from
      /// a parcel.
      /// </summary>
      [ExportField("CREATOR")]
      public static AscanPlotSavedStateCreator InitializeCreator()
      {
        return new AscanPlotSavedStateCreator();
      }

      public class AscanPlotSavedStateCreator : Java.Lang.Object, IParcelableCreator
      {
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
          return new AscanPlotSavedState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
          return new AscanPlotSavedState[size];
        }
      }
    }
  }
}
