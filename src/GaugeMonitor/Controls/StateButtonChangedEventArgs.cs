/*
 * Carries the new State when StateButton raises StateChanged.
 */
namespace GaugeMonitor.Controls
{
    public class StateButtonChangedEventArgs : System.EventArgs
    {
        public StateButtonType State { get; set; }
    }
}
