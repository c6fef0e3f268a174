/*
 * Names five ordinal button states, numbered 0 through 4.
 */
namespace GaugeMonitor.Controls
{
    public enum StateButtonType
    { 
        One = 0,
        Two,
        Three,
        Four,
        Five
    }
}
