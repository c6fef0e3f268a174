/*
 * Carries the group's new CheckedId, or -1 when no button is checked.
 */
namespace GaugeMonitor.Controls
{
    public class StateButtonsGroupChangedEventArgs : System.EventArgs
    {
        public int CheckedId { get; set; }
    }
}
