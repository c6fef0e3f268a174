/*
 * An abstract OxyPlot view draws a B-scan: each measurement item's thickness is plotted against
 * its position, and a vertical cursor line marks one item. Initialize builds the axes, the data
 * and cursor series and the plot model. AddItem appends points one at a time, while
 * InitDataSeriesFromBscanData rebuilds the series from BscanData, and both track the thickness
 * extremes that AdjustViewArea uses. Every pan and zoom saves the visible ranges to AppSettings,
 * and ApplyCursor reads its Y span from those settings, so Y changes redraw the cursor afterwards.
 * Values are kept in base units and converted to the display unit only for the axes and points.
 */
using Android.Runtime;
using Android.Util;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using EVROLIN;
using System;
using System.Collections.Generic;
using EVROLIN.Utils;
using A1207Shared.Utils;
using EVROLIN.Classes;
using MathHelper = EVROLIN.Utils.MathHelper;

namespace A1207Shared.Controls
{
    public abstract class BscanPlotView : PlotView
    {
        /// <summary>
        /// Holds the "plot", "series" and "cursor" colors from GeneratePlotColors; Initialize and
        /// InitializeSeries index all three keys.
        /// </summary>
        protected Dictionary<string, OxyColor> Colors;

        protected LineSeries DataSeries;
        protected LineSeries CursorSeries;

        /// <summary>
        /// Backing field kept in the range 0 to MaxCursor - 1, or at 0 when there are no items, by
        /// the Cursor setter.
        /// </summary>
        private int _cursorPosition;

        /// <summary>
        /// Only read through YAxisAbsoluteMax, so a new value reaches the Y axis bounds only in
        /// Initialize or UpdateLimits.
        /// </summary>
        public int MaxSamples { get; set; } = Const.DEFAULT_MAX_SAMPLES;

        /// <summary>
        /// Each constructor calls Initialize, which calls the virtual GeneratePlotColors before a
        /// derived constructor body runs, so an override can't rely on fields that body sets.
        /// </summary>
        protected BscanPlotView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        protected BscanPlotView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected BscanPlotView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public LinearAxis XAxis { get; set; }
        public LinearAxis YAxis { get; set; }

        /// <summary>
        /// The sample count minus PacketOffset is converted with the current material. For example,
        /// MaxSamples 1000 and PacketOffset 100 convert 900 samples.
        /// </summary>
        public double YAxisAbsoluteMax => A1207Shared.Utils.MathHelper.SampleToMm(MaxSamples - PacketOffset, EVROLIN.AppSettings.Material.Value);
        public double YAxisAbsoluteMin => 0;

        /// <summary>
        /// The derived class supplies the storage; null means no data, and AddItem creates it on
        /// demand.
        /// </summary>
        protected abstract MeasureBscan BscanData { get; set; }

        /// <summary>
        /// The setter clamps the value and rebuilds the cursor points but does not redraw; use
        /// UpdateCursor for that. With 5 items, 7 becomes 4, -2 becomes 0, and any value becomes 0
        /// when there are no items.
        /// </summary>
        public int Cursor
        {
            get => _cursorPosition;
            set
            {
                _cursorPosition = value;
                var max = MaxCursor;
                if (max == 0 || _cursorPosition < 0)
                {
                    _cursorPosition = 0;
                }
                else if (_cursorPosition >= max)
                {
                    _cursorPosition = max - 1;
                }

                ApplyCursor();
            }
        }

        public int MaxCursor => BscanData?.Items.Count ?? 0;

        /// <summary>
        /// Inverts the speed setting within its range: the minimum speed gives the maximum and the
        /// maximum speed gives the minimum. An item's X is index / Resolution, so at Resolution 10
        /// item 25 sits at 2.5.
        /// </summary>
        public double Resolution
        {
            get
            {
                var speed = AppSettings.BscanSpeed;
                return Const.BSCAN_SPEED_MAX - speed + Const.BSCAN_SPEED_MIN;
            }
        }

        public MeasureUnit Unit => EVROLIN.AppSettings.Unit;

        /// <summary>
        /// Compares the X just past the last item, in base units, with the visible right edge
        /// converted back from the display unit. It is true when the data runs past the view.
        /// </summary>
        public bool ShouldIncreaseVisualArea => MaxCursor / Resolution > this.XAxis.ActualMaximum.ToMeasureValueRevert(Unit);

        /// <summary>
        /// Reset to YAxisAbsoluteMax, with MaxThickness reset to YAxisAbsoluteMin, so the first
        /// item added replaces both.
        /// </summary>
        public double MinThickness { get; protected set; }

        public double MaxThickness { get; protected set; }

        /// <summary>
        /// Subtracted from MaxSamples in YAxisAbsoluteMax, and applied only by UpdateLimits.
        /// </summary>
        public double PacketOffset { get; set; }

        public void Initialize()
        {
            var colors = GeneratePlotColors();
            Colors = colors;
            var baseColor = colors["plot"];
            // A partly transparent copy of the base color for minor gridlines and ticks.
            var lightBaseColor = OxyColor.FromAColor(192, baseColor);

            MinThickness = YAxisAbsoluteMax;
            MaxThickness = YAxisAbsoluteMin;

            var unit = Unit;

            // StartPosition 1 and EndPosition 0 reverse the axis so that thickness grows downward.
            // Absolute bounds limit panning and zooming, and Minimum and Maximum restore the view
            // last saved in AppSettings.
            YAxis = new DistanceAxis {
                    Key = "y-axis",
                    AxislineColor = baseColor,
                    TicklineColor = baseColor,
                    MajorGridlineColor = baseColor,
                    MinorGridlineColor = lightBaseColor,
                    MinorTicklineColor = lightBaseColor,
                    TextColor = baseColor,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.Dash,
                    Position = AxisPosition.Left,
                    StartPosition = 1,
                    EndPosition = 0,
                    AbsoluteMaximum = MathHelper.ToMeasureValue(YAxisAbsoluteMax, unit),
                    AbsoluteMinimum = MathHelper.ToMeasureValue(YAxisAbsoluteMin, unit),
                    Maximum = MathHelper.ToMeasureValue(AppSettings.VisualBscanMaxY, unit),
                    Minimum = MathHelper.ToMeasureValue(AppSettings.VisualBscanMinY, unit),
                };

            // Only a lower absolute bound is set, so the view can scroll right as items are added.
            XAxis = new LinearAxis
            {
                Key = "x-axis",
                AxislineColor = baseColor,
                TicklineColor = baseColor,
                MajorGridlineColor = baseColor,
                MinorGridlineColor = lightBaseColor,
                MinorTicklineColor = lightBaseColor,
                TextColor = baseColor,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dash,
                Position = AxisPosition.Bottom,
                AbsoluteMinimum = MathHelper.ToMeasureValue(0, unit),
                Maximum = MathHelper.ToMeasureValue(AppSettings.VisualBscanMaxX, unit),
                Minimum = MathHelper.ToMeasureValue(AppSettings.VisualBscanMinX, unit),
            };

            var plotModel = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.Transparent,
                PlotAreaBackground = OxyColors.Transparent,
            };

            plotModel.Axes.Add(XAxis);
            plotModel.Axes.Add(YAxis);

            // Must run after Colors is assigned and before the series are added to the model.
            InitializeSeries();

            // The data series is added first so the cursor line draws over it.
            plotModel.Series.Add(DataSeries);
            plotModel.Series.Add(CursorSeries);

            var margins = plotModel.PlotMargins;
            plotModel.PlotMargins = new OxyThickness(
                margins.Right + 4.0, margins.Top,
                margins.Right + 4.0, margins.Bottom);

            var paddings = plotModel.Padding;
            plotModel.Padding = new OxyThickness(
                paddings.Left, paddings.Top,
                paddings.Right + 6.0, paddings.Bottom);

            this.Model = plotModel;
        }

        /// <summary>
        /// Re-applies bounds after the unit, material, MaxSamples or PacketOffset change, rebuilds
        /// the points from the kept BscanData, restores the saved view and puts the cursor back.
        /// </summary>
        public void UpdateLimits()
        {
            var unit = Unit;
            // Saved because ClearData resets Cursor to 0.
            var cursor = Cursor;
            XAxis.AbsoluteMinimum = MathHelper.ToMeasureValue(0, unit);
            YAxis.AbsoluteMaximum = MathHelper.ToMeasureValue(YAxisAbsoluteMax, unit);
            YAxis.AbsoluteMinimum = MathHelper.ToMeasureValue(YAxisAbsoluteMin, unit);

            // Clears the points without dropping BscanData; the rebuild below returns early if any
            // points remain.
            ClearData(false);
            InitDataSeriesFromBscanData();

            // reset axis limits
            Zoom(AppSettings.VisualBscanMinX, AppSettings.VisualBscanMaxX, AppSettings.VisualBscanMinY, AppSettings.VisualBscanMaxY);

            UpdateCursor(cursor);
            Refresh();
        }

        /// <summary>
        /// With updateData true OxyPlot re-reads series data; false only redraws.
        /// </summary>
        public void Refresh(bool updateData = true)
        {
            this.InvalidatePlot(updateData);
        }

        /// <summary>
        /// With force false the items are kept, so the series can be rebuilt from them.
        /// </summary>
        public void ClearData(bool force = true)
        {
            if (force)
            {
                BscanData = null;
            }

            Cursor = 0;

            MinThickness = YAxisAbsoluteMax;
            MaxThickness = YAxisAbsoluteMin;

            DataSeries.Points.Clear();
        }

        /// <summary>
        /// Does not redraw the plot; the caller refreshes. Cursor is set first because the new
        /// point's X is computed from it.
        /// </summary>
        public void AddItem(MeasureBscanItem item)
        {
            if (BscanData == null)
            {
                BscanData = new MeasureBscan();
            }

            BscanData.Items.Add(item);
            Cursor = BscanData.Items.Count - 1;

            var unit = Unit;

            var x = MathHelper.ToMeasureValue(Cursor / Resolution, unit);
            var y = MathHelper.ToMeasureValue(item.Thickness, unit);

            DataSeries.Points.Add(new DataPoint(x, y));

            if (item.Thickness < MinThickness)
            {
                MinThickness = item.Thickness;
            }

            if (item.Thickness > MaxThickness)
            {
                MaxThickness = item.Thickness;
            }
        }

        /// <summary>
        /// Returns null when there is no data or the index is out of range.
        /// </summary>
        public MeasureBscanItem GetItem(int cursor)
        {
            if (BscanData == null)
            {
                return null;
            }

            var count = BscanData.Items.Count;
            if (cursor < 0 || cursor >= count)
            {
                return null;
            }

            return BscanData.Items[cursor];
        }

        /// <summary>
        /// Does nothing if the series already has points, and does not reset the thickness
        /// extremes, so it relies on ClearData being called first.
        /// </summary>
        public void InitDataSeriesFromBscanData()
        {
            if (DataSeries.Points.Count > 0)
            {
                return;
            }

            if (BscanData == null || BscanData.Items.Count <= 0)
            {
                return;
            }

            var unit = Unit;
            var count = BscanData.Items.Count;
            for (var i = 0; i < count; i++)
            {
                var current = BscanData.Items[i];
                var x = MathHelper.ToMeasureValue(i / Resolution, unit);
                var y = MathHelper.ToMeasureValue(current.Thickness, unit);

                DataSeries.Points.Add(new DataPoint(x, y));

                if (current.Thickness < MinThickness)
                {
                    MinThickness = current.Thickness;
                }
                if (current.Thickness > MaxThickness)
                {
                    MaxThickness = current.Thickness;
                }
            }

            if (Cursor < 0 || Cursor >= count)
            {
                Cursor = 0;
            }
        }

        /// <summary>
        /// delta is in base X units. With Resolution 10 and Cursor 25, delta 0.34 gives 2.84, which
        /// rounds to item 28.
        /// </summary>
        public void PanCursor(double delta)
        {
            var newX = (Cursor / Resolution) + delta;

            UpdateCursorFromUnit(newX);
        }

        /// <summary>
        /// Moves by a whole number of items; the Cursor setter clamps the result.
        /// </summary>
        public void PanCursorIndex(int delta)
        {
            var newIndex = Cursor + delta;

            UpdateCursor(newIndex);
        }

        public void UpdateCursorFromUnit(double value)
        {
            UpdateCursor((int) Math.Round(value * Resolution));
        }

        /// <summary>
        /// Redraws without updating the data, since only the cursor points changed.
        /// </summary>
        public void UpdateCursor(int position)
        {
            Cursor = position;
            Refresh(false);
        }

        /// <summary>
        /// valueDelta is in base units. It is converted to the display unit, negated, added to the
        /// axis offset and mapped through Transform before panning, and the new range is then
        /// saved.
        /// </summary>
        public void PanX(double valueDelta)
        {
            var axis = this.XAxis;
            var newOffset = axis.Transform(-MathHelper.ToMeasureValue(valueDelta, Unit) + axis.Offset);
            axis.Pan(newOffset);
            StoreAndRefreshAxisTransform();
        }

        public void PanX(ScreenPoint ppt, ScreenPoint cpt)
        {
            this.XAxis.Pan(ppt, cpt);
            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// The cursor is rebuilt after saving because ApplyCursor takes its height from the saved Y
        /// range.
        /// </summary>
        public void PanY(double valueDelta)
        {
            var axis = this.YAxis;
            var newOffset = axis.Transform(-MathHelper.ToMeasureValue(valueDelta, Unit) + axis.Offset);
            axis.Pan(newOffset);
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void PanY(ScreenPoint ppt, ScreenPoint cpt)
        {
            this.YAxis.Pan(ppt, cpt);
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void Pan(double xDelta, double yDelta)
        {
            PanX(xDelta);
            PanY(yDelta);
        }

        /// <summary>
        /// The same point pair pans both axes.
        /// </summary>
        public void Pan(ScreenPoint ppt, ScreenPoint cpt)
        {
            PanX(ppt, cpt);
            PanY(ppt, cpt);
        }

        /// <summary>
        /// A positive delta moves the right edge outward and a negative one moves it inward.
        /// </summary>
        public void ZoomXMax(double maxValueDelta)
        {
            XAxis.Zoom(XAxis.ActualMinimum, XAxis.ActualMaximum + MathHelper.ToMeasureValue(maxValueDelta, Unit));
            StoreAndRefreshAxisTransform();
        }

        public void ZoomXMin(double minValueDelta)
        {
            XAxis.Zoom(XAxis.ActualMinimum + MathHelper.ToMeasureValue(minValueDelta, Unit), XAxis.ActualMaximum);
            StoreAndRefreshAxisTransform();
        }

        public void ZoomX(double minValue, double maxValue)
        {
            XAxis.Zoom(minValue.ToMeasureValue(Unit), maxValue.ToMeasureValue(Unit));
            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Unlike the other zoom methods, center is passed without conversion, so it must already
        /// be in the display unit.
        /// </summary>
        public void ZoomXAt(double zoomFactor, double center)
        {
            XAxis.ZoomAt(zoomFactor, center);
            StoreAndRefreshAxisTransform();
        }

        public void ZoomYMax(double maxValueDelta)
        {
            YAxis.Zoom(YAxis.ActualMinimum, YAxis.ActualMaximum + MathHelper.ToMeasureValue(maxValueDelta, Unit));
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void ZoomYMin(double minValueDelta)
        {
            YAxis.Zoom(YAxis.ActualMinimum + MathHelper.ToMeasureValue(minValueDelta, Unit), YAxis.ActualMaximum);
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void ZoomY(double minValue, double maxValue)
        {
            YAxis.Zoom(minValue.ToMeasureValue(Unit), maxValue.ToMeasureValue(Unit));
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void ZoomYAt(double zoomFactor, double center)
        {
            YAxis.ZoomAt(zoomFactor, center);
            StoreAndRefreshAxisTransform();
            UpdateCursor(Cursor);
        }

        public void Zoom(double minXValue, double maxXValue, double minYValue, double maxYValue)
        {
            var unit = Unit;

            XAxis.Zoom(minXValue.ToMeasureValue(unit), maxXValue.ToMeasureValue(unit));
            YAxis.Zoom(minYValue.ToMeasureValue(unit), maxYValue.ToMeasureValue(unit));

            StoreAndRefreshAxisTransform();

            UpdateCursor(Cursor);
        }

        /// <summary>
        /// Left and Up move the minimum, and Right and Down move the maximum; because the Y axis is
        /// reversed, its minimum is at the top. Unknown directions do nothing.
        /// </summary>
        public void Zoom(double delta, BscanActionDirection direction)
        {
            switch (direction)
            {
                case BscanActionDirection.Left:
                    ZoomXMin(delta);
                    break;

                case BscanActionDirection.Right:
                    ZoomXMax(delta);
                    break;
                case BscanActionDirection.Up:
                    ZoomYMin(delta);
                    break;

                case BscanActionDirection.Down:
                    ZoomYMax(delta);
                    break;
                default: return;
            }
        }

        /// <summary>
        /// Only ever widens the Y range. With a visible range of 2 to 10 and data from 1.5 to 8, it
        /// calls ZoomY(1.5, 10); all comparisons are in base units.
        /// </summary>
        public void AdjustViewArea()
        {
            var changed = false;

            var unit = Unit;
            var minValue = YAxis.ActualMinimum.ToMeasureValueRevert(unit);
            var maxValue = YAxis.ActualMaximum.ToMeasureValueRevert(unit);

            if (MinThickness < minValue)
            {
                changed = true;
                minValue = MinThickness;
            }
            if (MaxThickness > maxValue)
            {
                changed = true;
                maxValue = MaxThickness;
            }

            if (changed)
            {
                ZoomY(minValue, maxValue);
            }
        }

        /// <summary>
        /// An override must return all three keys, or the dictionary lookups in Initialize and
        /// InitializeSeries throw.
        /// </summary>
        protected virtual Dictionary<string, OxyColor> GeneratePlotColors()
        {
            var colors = new Dictionary<string, OxyColor>
            {
                {"plot", OxyColors.Blue },
                {"series", OxyColors.Green },
                { "cursor", OxyColors.Red },
            };

            return colors;
        }

        protected void InitializeSeries()
        {
            var seriesColor = Colors["series"];
            var cursorColor = Colors["cursor"];

            // AreaSeries derives from LineSeries, so the filled style fits the same field. The
            // type is chosen once, when the view is initialized.
            DataSeries = AppSettings.BscanType == EVROLIN.PlotType.Filled ? new AreaSeries() : new LineSeries();
            
            DataSeries.MarkerType = MarkerType.None;
            DataSeries.Color = seriesColor;
            DataSeries.StrokeThickness = 1;

            CursorSeries = new LineSeries
            {
                MarkerType = MarkerType.None,
                Color = cursorColor,
                StrokeThickness = 2
            };
        }

        /// <summary>
        /// Saves the visible ranges in base units, which Initialize, UpdateLimits and ApplyCursor
        /// read back.
        /// </summary>
        protected void StoreAndRefreshAxisTransform()
        {
            var unit = Unit;

            AppSettings.VisualBscanMinX = XAxis.ActualMinimum.ToMeasureValueRevert(unit);
            AppSettings.VisualBscanMaxX = XAxis.ActualMaximum.ToMeasureValueRevert(unit);
            AppSettings.VisualBscanMinY = YAxis.ActualMinimum.ToMeasureValueRevert(unit);
            AppSettings.VisualBscanMaxY = YAxis.ActualMaximum.ToMeasureValueRevert(unit);

            Refresh(false);
        }

        /// <summary>
        /// Builds a vertical line at the cursor's X, extended one display unit past the saved Y
        /// range so it spans the whole visible height.
        /// </summary>
        protected void ApplyCursor()
        {
            var unit = Unit;
            var x = MathHelper.ToMeasureValue(Cursor / Resolution, unit);

            var yMin = MathHelper.ToMeasureValue(AppSettings.VisualBscanMinY, unit);
            var yMax = MathHelper.ToMeasureValue(AppSettings.VisualBscanMaxY, unit);

            CursorSeries.Points.Clear();
            CursorSeries.Points.Add(new DataPoint(x, yMin - 1));
            CursorSeries.Points.Add(new DataPoint(x, yMax + 1));
        }
    }
}
