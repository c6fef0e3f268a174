/*
 * Typed static accessors over the Settings store: each property converts between a domain type and
 * the value kept under one of the key constants declared here. The enum properties AppletLayout,
 * AscanType, BscanType and Mode are saved as their integer in string form and cast back on read.
 * Algorithm and StrobeMode go through GetInteger/SetInteger instead. Numeric ranges, strobes and
 * gain use GetStringAsNumber/SetStringFromNumber. Nothing is cached, so every read goes to
 * Settings.
 */
using EVROLIN;
using EVROLIN.Utils;
using CoreLibrary;

namespace A1207Shared
{
    public class AppSettings : CoreLibrary.AppSettings
    {
        /// <summary>
        /// Key names read by the accessors below; PREF_ and SET_ keys live in the same Settings
        /// store. Changing a key's text makes entries saved under the old text unreachable.
        /// </summary>
        public const string PREF_SECTION_ASCAN = "pref_section_ascan";
        public const string PREF_SECTION_BSCAN = "pref_section_bscan";

        public const string PREF_PROBE = "pref_probe";
        public const string PREF_GAIN = "pref_gain";
        public const string PREF_APPLET_LAYOUT = "pref_applet_layout";
        public const string PREF_TACT_MODE = "pref_tact_mode";

        public const string PREF_ASCAN_TYPE = "pref_ascan_type";
        public const string PREF_ASCAN_MIN = "pref_ascan_min";
        public const string PREF_ASCAN_MAX = "pref_ascan_max";

        public const string PREF_BSCAN_MIN_X = "pref_bscan_min_x";
        public const string PREF_BSCAN_MAX_X = "pref_bscan_max_x";
        public const string PREF_BSCAN_MIN_Y = "pref_bscan_min_y";
        public const string PREF_BSCAN_MAX_Y = "pref_bscan_max_y";
        public const string PREF_BSCAN_TYPE = "pref_bscan_type";
        public const string PREF_BSCAN_SPEED = "pref_bscan_speed";

        public const string PREF_DEBUG_ENABLED = "pref_debug_enabled";
        public const string PREF_DEBUG_DATA = "pref_debug_data";

        public const string PREF_ACF_PEAK_INTERVAL = "pref_acf_peak_interval";

        public const string PREF_SHOW_DEVICE_RESULT = "pref_show_device_result";

        public const string SET_DEFAULT_DEVICE = "set_default_device";
        public const string SET_CONNECTED_DEVICE = "set_connected_device";

        public const string SET_STROBE1_MIN = "set_strobe1_min";
        public const string SET_STROBE1_MAX = "set_strobe1_max";
        public const string SET_STROBE1_AMPLITUDE = "set_strobe1_amplitude";

        public const string SET_STROBE2_MIN = "set_strobe2_min";
        public const string SET_STROBE2_MAX = "set_strobe2_max";
        public const string SET_STROBE2_AMPLITUDE = "set_strobe2_amplitude";

        public const string SET_STROBE_MODE = "set_strobe_mode";

        public const string SET_ALGORITHM_TYPE = "set_algorithm_type";

        public const string SET_CELL_EDIT_MODE = "set_cell_edit_mode";

        public static Probe Probe
        {
            // The getter converts the stored text back through GetStringAs<Probe> and falls back
            // to Const.DefaultProbe. The setter hands over the Probe itself, whose ToString
            // returns its JSON.
            get { return Settings.GetStringAs<Probe>(PREF_PROBE, Const.DefaultProbe); }
            set { Settings.SetString(PREF_PROBE, value); }
        }

        public static double Gain
        {
            // Gain passes no fallback of its own, and its setter omits the third argument that the
            // range setters below pass as 1.
            get { return Settings.GetStringAsNumber(PREF_GAIN); }
            set { Settings.SetStringFromNumber(PREF_GAIN, value); }
        }

        public static LayoutPosition AppletLayout
        {
            // Saved as the enum's integer in string form, so a member with value 1 is stored as
            // "1"; the fallback is LayoutPosition.LeftHand. This holds for every enum accessor
            // here, so reordering enum members would change what saved numbers mean.
            get { return (LayoutPosition)Settings.GetStringAsInteger(PREF_APPLET_LAYOUT, (int)LayoutPosition.LeftHand); }
            set { Settings.SetString(PREF_APPLET_LAYOUT, ((int)value).ToString()); }
        }

        public static PlotType AscanType
        {
            get { return (PlotType)Settings.GetStringAsInteger(PREF_ASCAN_TYPE, (int)PlotType.Empty); }
            set { Settings.SetString(PREF_ASCAN_TYPE, ((int)value).ToString()); }
        }

        public static PlotType BscanType
        {
            get { return (PlotType)Settings.GetStringAsInteger(PREF_BSCAN_TYPE, (int)PlotType.Empty); }
            set { Settings.SetString(PREF_BSCAN_TYPE, ((int)value).ToString()); }
        }

        /// <summary>
        /// Read-only; nothing in this class writes PREF_DEBUG_ENABLED.
        /// </summary>
        public static bool IsDebugEnabled => Settings.GetBoolean(PREF_DEBUG_ENABLED);

        public static TactMode Mode
        {
            get { return (TactMode)Settings.GetStringAsInteger(PREF_TACT_MODE, (int)TactMode.Auto); }
            set { Settings.SetString(PREF_TACT_MODE, ((int)value).ToString()); }
        }

        public static AlgorithmType Algorithm
        {
            // Unlike the other enums, this one uses GetInteger/SetInteger, so its getter and
            // setter must stay on the same pair of calls. The defaults are AlgorithmType.ACF here
            // and StrobeMode.Single below.
            get { return (AlgorithmType)Settings.GetInteger(SET_ALGORITHM_TYPE, (int)AlgorithmType.ACF); }
            set { Settings.SetInteger(SET_ALGORITHM_TYPE, (int)value); }
        }

        public static StrobeMode StrobeMode
        {
            get { return (StrobeMode)Settings.GetInteger(SET_STROBE_MODE, (int)StrobeMode.Single); }
            set { Settings.SetInteger(SET_STROBE_MODE, (int)value); }
        }

        public static double VisualAscanMin
        {
            get { return Settings.GetStringAsNumber(PREF_ASCAN_MIN); }
            set { Settings.SetStringFromNumber(PREF_ASCAN_MIN, value, 1); }
        }

        /// <summary>
        /// Max getters fall back to 10 here, 100 for the B-scan X axis and 10 for its Y axis, while
        /// the min getters pass no fallback.
        /// </summary>
        public static double VisualAscanMax
        {
            get { return Settings.GetStringAsNumber(PREF_ASCAN_MAX, 10); }
            set { Settings.SetStringFromNumber(PREF_ASCAN_MAX, value, 1); }
        }

        public static double VisualBscanMinX
        {
            get { return Settings.GetStringAsNumber(PREF_BSCAN_MIN_X); }
            set { Settings.SetStringFromNumber(PREF_BSCAN_MIN_X, value, 1); }
        }

        public static double VisualBscanMaxX
        {
            get { return Settings.GetStringAsNumber(PREF_BSCAN_MAX_X, 100); }
            set { Settings.SetStringFromNumber(PREF_BSCAN_MAX_X, value, 1); }
        }

        public static double VisualBscanMinY
        {
            get { return Settings.GetStringAsNumber(PREF_BSCAN_MIN_Y); }
            set { Settings.SetStringFromNumber(PREF_BSCAN_MIN_Y, value, 1); }
        }

        public static double VisualBscanMaxY
        {
            get { return Settings.GetStringAsNumber(PREF_BSCAN_MAX_Y, 10); }
            set { Settings.SetStringFromNumber(PREF_BSCAN_MAX_Y, value, 1); }
        }

        public static int BscanSpeed
        {
            // Only the setter clamps, so a value stored outside 1..5 by other means is returned
            // unchanged. A missing entry reads as 4.
            get { return Settings.GetStringAsInteger(PREF_BSCAN_SPEED, 4); }
            set
            {
                // Clamps to Const.BSCAN_SPEED_MIN..BSCAN_SPEED_MAX (1..5), so 7 is saved as 5 and 0
                // as 1.
                var temp = value;
                if (temp > Const.BSCAN_SPEED_MAX)
                {
                    temp = Const.BSCAN_SPEED_MAX;
                }
                else if (temp < Const.BSCAN_SPEED_MIN)
                {
                    temp = Const.BSCAN_SPEED_MIN;
                }
                Settings.SetString(PREF_BSCAN_SPEED, temp);
            }
        }

        /// <summary>
        /// Both strobes fall back to Const.DEFAULT_STROBE_AMPLITUDE and Const.DEFAULT_STROBE_MAX,
        /// so strobe 1 and strobe 2 start out identical until one is set.
        /// </summary>
        public static double AscanStrobe1Amplitude
        {
            get { return Settings.GetStringAsNumber(SET_STROBE1_AMPLITUDE, Const.DEFAULT_STROBE_AMPLITUDE); }
            set { Settings.SetStringFromNumber(SET_STROBE1_AMPLITUDE, value, 1); }
        }

        public static double AscanStrobe1Min
        {
            get { return Settings.GetStringAsNumber(SET_STROBE1_MIN); }
            set { Settings.SetStringFromNumber(SET_STROBE1_MIN, value, 1); }
        }

        public static double AscanStrobe1Max
        {
            get { return Settings.GetStringAsNumber(SET_STROBE1_MAX, Const.DEFAULT_STROBE_MAX); }
            set { Settings.SetStringFromNumber(SET_STROBE1_MAX, value, 1); }
        }

        public static double AscanStrobe2Amplitude
        {
            get { return Settings.GetStringAsNumber(SET_STROBE2_AMPLITUDE, Const.DEFAULT_STROBE_AMPLITUDE); }
            set { Settings.SetStringFromNumber(SET_STROBE2_AMPLITUDE, value, 1); }
        }

        public static double AscanStrobe2Min
        {
            get { return Settings.GetStringAsNumber(SET_STROBE2_MIN); }
            set { Settings.SetStringFromNumber(SET_STROBE2_MIN, value, 1); }
        }

        public static double AscanStrobe2Max
        {
            get { return Settings.GetStringAsNumber(SET_STROBE2_MAX, Const.DEFAULT_STROBE_MAX); }
            set { Settings.SetStringFromNumber(SET_STROBE2_MAX, value, 1); }
        }
    }
}
