/*
 * Pairs a BscanAction with two integer drawable ids.
 */
using A1207Shared;

namespace GaugeMonitor.Adapters
{
    public class ActionAdapterItem
    {
        public BscanAction Action;
        public int DrawableId;

        public int ModeDrawableId;
    }
}
