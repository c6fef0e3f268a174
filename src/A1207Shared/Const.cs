/*
 * Constants for this device family, extending EVROLIN.Const: file names, discovery filters,
 * defaults, and the limits read by AppSettings and the measurement code.
 */
using EVROLIN;

namespace A1207Shared
{
    public class Const : EVROLIN.Const
    {
        public const string PACKET_FILE_EXTENSION = "bin";
        public const string DATA_FILE = "data.json";

        public const string BT_FILTER_NAME = "A1207";

        public const string NFC_MIMETYPE = "a1207/device";

        public const string DEVICE_PIN = "0000";

        /// <summary>
        /// Default maximum number of samples
        /// </summary>
        public const int DEFAULT_MAX_SAMPLES = 6144;

        public const double DEFAULT_STROBE_AMPLITUDE = 50;
        public const double DEFAULT_STROBE_MAX = 5;

        public const int DEFAULT_ACF_PEAK_INTERVAL = 5;

        // settings
        public const int HARDWARE_GAIN_MAX = 40;
        public const int HARDWARE_GAIN_MIN = 0;

        public const int SOFTWARE_GAIN_MAX = 40;
        public const int SOFTWARE_GAIN_MIN = -20;

        /// <summary>
        /// Inclusive bounds enforced by the AppSettings.BscanSpeed setter.
        /// </summary>
        public const int BSCAN_SPEED_MIN = 1;
        public const int BSCAN_SPEED_MAX = 5;

        public const double BSCAN_MIN = 0;

        /// <summary>
        /// Fallback passed to the getter of AppSettings.Probe when no probe is stored.
        /// </summary>
        public static Probe DefaultProbe = new Probe
        {
            Id = "1",
            Title = "S0073",
            Frequency = 5,
        };
    }
}
