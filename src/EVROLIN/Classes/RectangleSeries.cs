using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;

namespace EVROLIN.Classes
{
	/// <summary>
	/// class series for displaying persist information
	/// </summary>
	public class RectangleSeries : RectangleBarSeries
    {

        #region init

        public RectangleSeries()
        {
            // Automatic resolves to the series' own fill color, so the selected items differ only
            // in stroke.
            SelectedItemFillColor = OxyColors.Automatic;
            SelectedItemStrokeColor = OxyColors.White;
        }

        /// <summary>
        /// Fill color of selected rectangles by user (by touch)
        /// </summary>
        public OxyColor SelectedItemFillColor { get; set; }

        /// <summary>
        /// Stroke color of selected rectangles by user (by touch)
        /// </summary>
        public OxyColor SelectedItemStrokeColor { get; set; }

        /// <summary>
        /// Bar rectangles, that are actually displayed
        /// </summary>
        protected IList<OxyRect> ActualBarRectangles { get; set; }

        /// <summary>
        /// Index in Items of each rectangle in ActualBarRectangles
        /// </summary>
        protected IList<int> ActualBarItemIndexes { get; set; }

        #endregion
        

        #region rendering
        /// <summary>
        /// For displaying only actual rectangles on screen
        /// </summary>
        /// <param name="rc"></param>
        public override void Render(IRenderContext rc)
        {
            if (Items.Count == 0)
            {
                return;
            }

            // get actual area 
            OxyRect clippingRect = GetClippingRect();


            int startIdx = 0;
            double maxX = Double.MaxValue;
            // Rebuilt on every render, and read by GetNearestPoint to hit-test touches.
            ActualBarRectangles = new List<OxyRect>();
            ActualBarItemIndexes = new List<int>();
            if (IsXMonotonic)
            {
                // optimization in case of visible series window
                double minX = this.XAxis.ActualMinimum;
                maxX = this.XAxis.ActualMaximum;
                // Only valid when X0 values are ascending. It skips the items that lie left of the
                // view.
                WindowStartIndex = this.UpdateWindowStartIndex(this.Items, rect => rect.X0, minX, WindowStartIndex);
                startIdx = WindowStartIndex;
            }
            // extension - optimization - to prevent displaying rectangles on others area in right direction (preprocessing reduces count of verifying in after cycle) 
            int countOut = 0;
            // render actual rectangles on screen
            for (int i = startIdx; i < Items.Count; i++)
            {
                RectangleBarItem rectItem = Items[i];
                // do not render rectangles outside the clipping rectangle (only within the series window)
                if (IsValid(rectItem.X0) && IsValid(rectItem.X1) && IsValid(rectItem.Y0) && IsValid(rectItem.Y1))
                {
                    ScreenPoint pt0 = Transform(rectItem.X0, rectItem.Y0);
                    ScreenPoint pt1 = Transform(rectItem.X1, rectItem.Y1);

                    bool isItemSelected = this.IsItemSelected(i);
                    OxyRect rect = OxyRect.Create(pt0.X, pt0.Y, pt1.X, pt1.Y);
                    // Only items with valid coordinates are added, so each one keeps its Items index.
                    ActualBarRectangles.Add(rect);
                    ActualBarItemIndexes.Add(i);
                    rc.DrawClippedRectangleAsPolygon(clippingRect, rect, isItemSelected ? SelectedItemFillColor.GetActualColor(rectItem.Color.GetActualColor(ActualFillColor)) : rectItem.Color.GetActualColor(ActualFillColor), isItemSelected ? SelectedItemStrokeColor : StrokeColor, StrokeThickness);

                    if (LabelFormatString != null)
                    {
                        string text = StringHelper.Format(ActualCulture, LabelFormatString, this.GetItem(i), rectItem.X0, rectItem.X1, rectItem.Y0, rectItem.Y1, rectItem.Title);

                        var middlePoint = new ScreenPoint((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
                        rc.DrawClippedText(
                            clippingRect,
                            middlePoint,
                            text,
                            this.ActualTextColor,
                            this.ActualFont,
                            this.ActualFontSize,
                            this.ActualFontWeight,
                            0, HorizontalAlignment.Center, VerticalAlignment.Middle, null);
                    }

                    // compare the actual rectangles start point with boundary coordinates
                    countOut += rectItem.X0 > maxX ? 1 : 0;
                    // set exit if enought rectangles outrange 
                    if (countOut > 1)
                        break;
                }
            }
        }
        #endregion

        #region tracker
        /// <summary>
        /// Gets the rectangle nearest to the specified point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="interpolate"></param>
        /// <returns></returns>
        public override TrackerHitResult GetNearestPoint(ScreenPoint point, bool interpolate)
        {
            // find first rectangle, that contains the point
            if (ActualBarRectangles == null)
            {
                return null;
            }

            for (int i = 0; i < ActualBarRectangles.Count; i++)
            {
                var rect = this.ActualBarRectangles[i];
                // return drag point if point is within marker
                if (rect.Contains(point))
                {
                    // The drawn rectangle is mapped back to its item in Items.
                    int idx = ActualBarItemIndexes[i];
                    double y = (Items[idx].Y0 + Items[idx].Y1) / 2;
                    object item = this.GetItem(idx); 

                    return new TrackerHitResult
                    {
                        Series = this,
                        DataPoint = new DataPoint(idx, y),
                        Position = point,
                        Item = item,
                        Index = idx,
                        Text = StringHelper.Format(
                        this.ActualCulture,
                        this.TrackerFormatString,
                        item,
                        this.Title,
                        this.XAxis.Title ?? "X",
                        this.XAxis.GetValue(this.Items[idx].X0),
                        this.XAxis.GetValue(this.Items[idx].X1),
                        this.YAxis.Title ?? "Y",
                        this.YAxis.GetValue(this.Items[idx].Y0),
                        this.YAxis.GetValue(this.Items[idx].Y1),
                        this.Items[idx].Title),
                    };
                }
            }

            return null;
        }
        #endregion
    }
}
