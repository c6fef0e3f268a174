/*
 * Estimator settings: static constants for sampling and search rules, plus per-instance gate,
 * amplitude and method choices read by the manual estimator.
 */
using System;

namespace A1207Shared.Algorithms
{
    public class EstimatorParams
    {
        public static double SamplingFrequency => 50000000.0;
        /// <summary>
        /// In seconds; times SamplingFrequency these are 75 and 275 samples.
        /// </summary>
        public static double BeginInterval => 0.0000015;
        public static double EndInterval => 0.0000055;
        public static double EigenFrequency => Math.Round(20.0d);
        public static int SecurityInterval => 3;
        /// <summary>
        /// 1 µs of samples, which is 50 at 50 MHz.
        /// </summary>
        public static double DeadZone => 1.0 * SamplingFrequency * 0.000001;

        public AlgorithmType Method;
        public StrobeMode StrobeMode;

        public double Strobe1Min { get; set; }
        public double Strobe1Max { get; set; }
        public double Strobe1Amplitude { get; set; }

        public double Strobe2Min { get; set; }
        public double Strobe2Max { get; set; }
        public double Strobe2Amplitude { get; set; }

        /// <summary>
        /// Half-width in samples of the peak window in the manual SetOpt.
        /// </summary>
        public int AcfPeakInterval { get; set; } = Const.DEFAULT_ACF_PEAK_INTERVAL;

        public static double MinThickness => 0.4;
        public static double MaxThickness => 160;
        public static int AcfMinSampleStart => 6;
        public static double Delta2 => 5;
    }
}
