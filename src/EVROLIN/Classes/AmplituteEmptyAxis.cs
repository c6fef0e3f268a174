using System.Collections.Generic;
using OxyPlot.Axes;

namespace EVROLIN.Classes
{
/// <summary>
	/// class axis for amplitude  with empty labels 
	/// </summary>
	public class AmplituteEmptyAxis : AmplituteAxis
    {

        #region IAxis implementation - calc markers
        /// <summary>
        /// Calculate major and minor tick values
        /// </summary>
        /// <param name="majorLabelValues"></param>
        /// <param name="majorTickValues"></param>
        /// <param name="minorTickValues"></param>
        public override void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            const int maxTickCount = 1000;
            // Keeps the grid lines at fifths of the visible range but returns no labels, so the
            // axis draws lines without text.
            majorTickValues = CreateTickValues(ActualMinimum, ActualMaximum, (ActualMaximum - ActualMinimum) / 5, maxTickCount);
            minorTickValues = new List<double>();
            majorLabelValues = new List<double>();
        }
        #endregion
    }
}
