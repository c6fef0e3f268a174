using OxyPlot.Axes;

namespace EVROLIN.Classes
{
/// <summary>
	/// class axis for amplitude  
	/// </summary>
	public class AmplituteAxis : LinearAxis
    {
        public const double Y_MAX = 100.0;
        public const double Y_MIN = 0.0;


        /// <summary>
        /// init method
        /// </summary>
        public AmplituteAxis()
        {
            // Locks zoom and pan to the 0..100 range as well as setting the initial view.
            AbsoluteMaximum = Y_MAX;
            AbsoluteMinimum = Y_MIN;

            Minimum = AbsoluteMinimum;
            Maximum = AbsoluteMaximum;
        }
	}
}
