using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;

namespace EVROLIN.Classes
{
	/// <summary>
	/// class axis for distance 
	/// </summary>
	public class DistanceAxis : LinearAxis
    {
        /// <summary>
        /// init method
        /// </summary>
        public DistanceAxis()
        {
            // Formats in the unit read at render time, so a changed setting applies without
            // rebuilding the axis.
            LabelFormatter = (d => Utils.MathHelper.FormatMeasureValue(d, AppSettings.Unit));
            // Indexed by the magnitude of ActualMaximum (below 10, 100, 1000, 10000, and above).
            // Five entries are required.
            Factors = new double[] { 0.24, 0.38, 0.52, 0.66, 1.00 };
        }

        /// <summary>
        /// factors for short last decimal value before minimal and after maximal 
        /// </summary>
        public double[] Factors { get; set; }
        /// <summary>
        /// calc tick values
        /// </summary>
        /// <param name="majorLabelValues"></param>
        /// <param name="majorTickValues"></param>
        /// <param name="minorTickValues"></param>
        public override void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            double step = this.CalcScaleStep(ActualMaximum - ActualMinimum);
            const int maxTickCount = 1000;
            majorTickValues = CreateTickValues(this.ActualMinimum, this.ActualMaximum, step, maxTickCount);
            minorTickValues = CreateTickValues(this.ActualMinimum, this.ActualMaximum, step * 0.5, maxTickCount);

            // For example, a maximum of 50 with a step of 10 gives delta 3.8. A boundary closer
            // than that to the nearest tick replaces the tick, so labels do not overlap.
            double delta = (ActualMaximum < 10 ? Factors[0] : ActualMaximum < 100 ? Factors[1] : ActualMaximum < 1000 ? Factors[2] : ActualMaximum < 10000 ? Factors[3] : Factors[4]) * step;
            // append boundaries to labels
            if (!majorTickValues.Contains(this.ActualMinimum))
            {
                // in some cases add boundary to all labels
                if (Math.Abs(majorTickValues[0] - ActualMinimum) > delta)
                {
                    // Index 0 is read before this, so an empty tick list would throw.
                    majorTickValues.Insert(0, ActualMinimum);
                }
                else // or replace first label
                {
                    majorTickValues.RemoveAt(0);
                    majorTickValues.Insert(0, ActualMinimum);
                }
            }
            if (!majorTickValues.Contains(this.ActualMaximum))
            {
                // in some cases add boundary to all labels
                if (Math.Abs(ActualMaximum - majorTickValues[majorTickValues.Count - 1]) > delta)
                {
                    majorTickValues.Add(ActualMaximum);
                }
                else // or replace last label
                {
                    majorTickValues.RemoveAt(majorTickValues.Count - 1);
                    majorTickValues.Add(ActualMaximum);
                }
            }

            // The labels share the same list instance as the major ticks.
            majorLabelValues = majorTickValues;
        }

        /// <summary>
        /// calculates proper factor for displaying ticks on scale
        /// </summary>
        /// <param name="dRange"></param>
        /// <returns></returns>
        protected double CalcScaleStep(double dRange)
        {
            double[] TicksTableMetric = { 1.0, 2.0, 3.0, 5.0, 10.0, 20.0, 25.0, 50.0, 100.0, 150.0 };
            double[] TicksTableAmerican = { 0.02, 0.08, 0.12, 0.20, 0.40, 0.80, 1.0, 2.0, 4.0, 6.0 };

            // The search starts at the middle of the table: 20 for metric, 0.80 for inch.
            int nStartIndex = 5;

            int MIN_TICK_LABELS = 3;
            int MAX_TICK_LABELS = 7;
            double DefaultScaleInterval = 0.0;


            // choose interval value table
            double[] TicksTable = (AppSettings.Unit == MeasureUnit.Inch) ? TicksTableAmerican : TicksTableMetric;

            // calculate default interval value
            DefaultScaleInterval = TicksTable[nStartIndex];

            // For example, a range of 100 with an interval of 20 gives 5 ticks, which falls within
            // 3..7, so 20 is kept.
            int nTickCounter = (int)(dRange / DefaultScaleInterval);

            // check interval value is proper for current scale range value - if not - change interval value
            while ((nTickCounter < MIN_TICK_LABELS) || (nTickCounter > MAX_TICK_LABELS))
            {
                if (nTickCounter > MAX_TICK_LABELS)
                {
                    if (++nStartIndex >= TicksTable.Length)
                        return DefaultScaleInterval;
                    DefaultScaleInterval = TicksTable[nStartIndex];
                }
                else if (nTickCounter < MIN_TICK_LABELS)
                {
                    // A smaller interval that gives too many ticks would bounce back here, so
                    // the current one is kept.
                    if (--nStartIndex < 0 || (int)(dRange / TicksTable[nStartIndex]) > MAX_TICK_LABELS)
                        return DefaultScaleInterval;
                    DefaultScaleInterval = TicksTable[nStartIndex];
                }
                nTickCounter = (int)(dRange / DefaultScaleInterval);
            }

            return DefaultScaleInterval;
        }

    }
}
