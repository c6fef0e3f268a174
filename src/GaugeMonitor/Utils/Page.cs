/*
 * Lists five page identifiers, valued 0 through 4 in declaration order.
 */
namespace GaugeMonitor.Utils
{
    public enum Page
    {
        Digit, 
        Ascan, 
        Bscan, 
        Connectivity, 
        Settings
    }
}
