/*
 * Android binding of the shared B-scan plot view. Its scan data lives in
 * MainApplication.CurrentBscan, so the data outlives any single view instance. On save only the
 * cursor position is parcelled. On restore the zoom comes from AppSettings, then the cursor is
 * set, then the plot series are rebuilt from the shared scan data.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using A1207Shared.Controls;
using A1207Shared;
using System;
using System.Collections.Generic;
using CoreLibrary;
using Java.Interop;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Controls
{
  public class AndroidBscanPlot : BscanPlotView
  {
    public AndroidBscanPlot(Context context) : base(context)
    { }

    public AndroidBscanPlot(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public AndroidBscanPlot(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    /// <summary>
    /// Backed by the application-wide CurrentBscan, so every B-scan view reads and replaces the
    /// same measurement, and a recreated view finds its data without parcelling it.
    /// </summary>
    protected override MeasureBscan BscanData
    {
      get => MainApplication.CurrentBscan;
      set => MainApplication.CurrentBscan = value;
    }

    /// <summary>
    /// Maps three plot roles to theme colors; the signed ARGB int is reinterpreted as uint for
    /// OxyColor.FromUInt32.
    /// </summary>
    protected override Dictionary<string, OxyPlot.OxyColor> GeneratePlotColors()
    {
      var colors = new Dictionary<string, OxyPlot.OxyColor>();
      colors.Add("plot", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.light_background)));
      colors.Add("series", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.midline_green)));
      colors.Add("cursor", OxyPlot.OxyColor.FromUInt32((uint)ContextCompat.GetColor(Context, Resource.Color.bscan_cursor)));
      return colors;
    }

    /// <summary>
    /// Only the cursor is saved; the zoom and the data are restored from settings and shared state.
    /// </summary>
    protected override IParcelable OnSaveInstanceState()
    {
      return new BscanPlotSavedState(base.OnSaveInstanceState())
      {
        Cursor = Cursor
      };
    }

    protected override void OnRestoreInstanceState(IParcelable state)
    {
      // Foreign state goes unchanged to the base and nothing of this view is restored.
      if (!(state is BscanPlotSavedState ss))
      {
        base.OnRestoreInstanceState(state);
        return;
      }

      base.OnRestoreInstanceState(ss.SuperState);

      // base states
      Zoom(AppSettings.VisualBscanMinX, AppSettings.VisualBscanMaxX, AppSettings.VisualBscanMinY, AppSettings.VisualBscanMaxY);
      // Placed after the zoom is applied and before the series are rebuilt from the shared scan
      // data.
      UpdateCursor(ss.Cursor);
      InitDataSeriesFromBscanData();
    }

    internal class BscanPlotSavedState : Android.Support.V7.Preferences.Preference.BaseSavedState
    {
      public int Cursor { get; set; }

      public BscanPlotSavedState(IParcelable superState) : base(superState)
      { }

      /// <summary>
      /// Reads the single int written by WriteToParcel.
      /// </summary>
      private BscanPlotSavedState(Parcel parcel) : base(parcel)
      {
        Cursor = parcel.ReadInt();
      }

      public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
      {
        base.WriteToParcel(dest, flags);
        dest.WriteInt(Cursor);
      }

      /// <summary>
      /// Supplies the static CREATOR field that Android finds by reflection to rebuild this state
      /// from a parcel.
      /// </summary>
      [ExportField("CREATOR")]
      public static BscanPlotSavedStateCreator InitializeCreator()
      {
        return new BscanPlotSavedStateCreator();
      }

      public class BscanPlotSavedStateCreator : Java.Lang.Object, IParcelableCreator
      {
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
          return new BscanPlotSavedState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
          return new BscanPlotSavedState[size];
        }
      }
    }
  }
}
