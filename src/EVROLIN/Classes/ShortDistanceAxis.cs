using OxyPlot;
using OxyPlot.Axes;

namespace EVROLIN.Classes
{
/// <summary>
	/// class axis for short distance 
	/// </summary>
	public class ShortDistanceAxis : DistanceAxis
    {
        /// <summary>
        /// init method
        /// </summary>
        public ShortDistanceAxis():base()
        {
            Factors = new double[] { 0.30, 0.50, 0.70, 0.90, 1.10 };
        }
	}
}
