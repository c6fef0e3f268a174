/*
 * Base for thickness estimators that turns a window of trace samples into a period estimate by
 * autocorrelation and passes the chosen peak to a subclass's SetOpt. EstimateByACF builds the
 * one-sided autocorrelation with Accorro and keeps up to four local maxima. It refines each
 * maximum with the three-point parabolic Interpolate, sorts them by lag, then picks one by
 * checking whether the others sit near two or three times its lag. Subclasses implement Calculate
 * and SetOpt and share Params, GainSel and the Interpolate helpers. Peak positions are 1-based, so
 * a SAMPLE value s means lag s − 1.
 */
using System;
using A1207Shared.Utils;
using EVROLIN.Utils;
using MathHelper = A1207Shared.Utils.MathHelper;

namespace A1207Shared.Algorithms
{
    public abstract class AEstimator
    {
        /// <summary>
        /// Per-instance gate, amplitude and method settings read by subclasses; the static members
        /// of EstimatorParams are read directly from the type.
        /// </summary>
        public EstimatorParams Params { get; set; }

        protected AEstimator()
        {
            Params = new EstimatorParams();
        }

        /// <summary>
        /// Gives a default gate with left fixed at 0.1 and right at the end of the ACF interval.
        /// The right edge is measured from RawOffset, converted with SampleToMm, then widened by
        /// 0.01.
        /// </summary>
        public static void DefaultAcfStrobe(Packet packet, out double left, out double right)
        {
            // In exact arithmetic EndInterval × SamplingFrequency is 275 samples, so sRight is
            // 276; the cast truncates any fraction before the + 1.
            int sRight = (int)(EstimatorParams.EndInterval * EstimatorParams.SamplingFrequency) + 1;

            left = 0.1;
            right = MathHelper.SampleToMm(sRight - packet.RawOffset, packet.Automatic.Speed) + 0.01;
        }

        public abstract EstimatorResult Calculate(Packet packet, short[] data);

        /// <summary>
        /// acfData is the window to correlate, and data is the full trace passed on to SetOpt
        /// together with the gate samples. Every path ends in SetOpt, so the returned IsOk and
        /// positions come from the subclass.
        /// </summary>
        public ACFResult EstimateByACF(Packet packet, short[] data, short[] acfData, int leftStrobeSample, int rightStrobeSample)
        {
            short[] RKK3 = acfData;
            int len = RKK3.Length;

            // Accorro returns 2·len − 1 values with lag 0 at index len − 1.
            double[] ACCORRO = Accorro(RKK3);
            int SIZEOFACCORRO = ACCORRO.Length;

            // Keeping indices len − 1 to the end leaves lags 0 … len − 1, so index k now holds lag
            // k.
            ACCORRO = ACCORRO.GetSubArray(len - 1, SIZEOFACCORRO - 1);

            // Four slots: peak holds heights (0 means empty) and SAMPLE holds 1-based positions (1
            // means empty, which Interpolate later maps to 1.0).
            int iMax = 4;
            double[] peak = ArrayHelper.InitZerosArray<double>(iMax);
            double[] SAMPLE = ArrayHelper.InitOnesArray<double>(iMax);
            int ind = 0;

            double[] PEAKIND;

            int iMin = 0;
            double vcmin = 0;

            // ind records a rise since the last recorded peak; a fall after a rise makes index i −
            // 1 a local maximum. A plateau keeps ind, so its last point is taken. Starting at
            // AcfMinSampleStart − 1 = 5 puts the first possible peak at lag 4.
            for (int i = EstimatorParams.AcfMinSampleStart - 1; i < len; i++)
            {
                if (ACCORRO[i] > ACCORRO[i - 1])
                    ind = 1;

                if (ACCORRO[i] < ACCORRO[i - 1] & ind == 1)
                {
                    ind = 0;
                    double acc = ACCORRO[i - 1], ich = i - 1;
                    // Min reports a slot iMin and value vcmin, and the new maximum overwrites that
                    // slot only when it is larger. A maximum of 0 or less never enters an empty
                    // slot. SAMPLE stores ich + 1, the 1-based position.
                    peak.Min(ref iMin, ref vcmin);
                    if (acc > vcmin)
                    {
                        peak[iMin] = acc;
                        SAMPLE[iMin] = ich + 1;
                    }
                }
            }

            // PEAKIND holds the whole-sample positions; the sort and shifts below move it in step
            // with peak and SAMPLE, and SetOpt receives them rounded.
            PEAKIND = SAMPLE.GetSubArray(0, SAMPLE.Length - 1);

            // Each position is refined by a parabola through its neighbours; an empty slot at 1
            // yields 1.0.
            SAMPLE[0] = Interpolate(ACCORRO, (int)SAMPLE[0]);
            SAMPLE[1] = Interpolate(ACCORRO, (int)SAMPLE[1]);
            SAMPLE[2] = Interpolate(ACCORRO, (int)SAMPLE[2]);
            SAMPLE[3] = Interpolate(ACCORRO, (int)SAMPLE[3]);

            // Exchange sort by interpolated position, ascending, carrying peak and PEAKIND along
            // so each slot keeps one peak. Empty slots at 1.0 move to the front.
            for (int i = 0; i < iMax; i++)
            {
                for (int k = i + 1; k < iMax; k++)
                {
                    if (SAMPLE[i] > SAMPLE[k])
                    {
                        double tPeak = peak[k], tSample = SAMPLE[k];
                        peak[k] = peak[i];
                        SAMPLE[k] = SAMPLE[i];
                        peak[i] = tPeak;
                        SAMPLE[i] = tSample;

                        double p = PEAKIND[k];
                        PEAKIND[k] = PEAKIND[i];
                        PEAKIND[i] = p;
                    }
                }
            }

            // A first peak at lag below EigenFrequency (20) survives only if another peak lies
            // within SecurityInterval (3) of twice its lag and it is not lower than any other.
            // Otherwise the list shifts left, leaving slots 2 and 3 equal. Example: lags 14, 40,
            // 60, 80 give distances 12, 32, 52, all over 3, so lag 14 is dropped.
            if (SAMPLE[0] - 1 < EstimatorParams.EigenFrequency)
            {
                double d1 = Math.Abs(2.0 * (SAMPLE[0] - 1) - (SAMPLE[1] - 1));
                double d2 = Math.Abs(2.0 * (SAMPLE[0] - 1) - (SAMPLE[2] - 1));
                double d3 = Math.Abs(2.0 * (SAMPLE[0] - 1) - (SAMPLE[3] - 1));

                if (d1 > EstimatorParams.SecurityInterval && d2 > EstimatorParams.SecurityInterval && d3 > EstimatorParams.SecurityInterval)
                {
                    peak[0] = peak[1];
                    SAMPLE[0] = SAMPLE[1];
                    peak[1] = peak[2];
                    SAMPLE[1] = SAMPLE[2];
                    peak[2] = peak[3];
                    SAMPLE[2] = SAMPLE[3];
                    PEAKIND[0] = PEAKIND[1];
                    PEAKIND[1] = PEAKIND[2];
                    PEAKIND[2] = PEAKIND[3];
                }
                else
                {
                    if (peak[0] < peak[1] || peak[0] < peak[2] || peak[0] < peak[3])
                    {
                        peak[0] = peak[1];
                        SAMPLE[0] = SAMPLE[1];
                        peak[1] = peak[2];
                        SAMPLE[1] = SAMPLE[2];
                        peak[2] = peak[3];
                        SAMPLE[2] = SAMPLE[3];
                        PEAKIND[0] = PEAKIND[1];
                        PEAKIND[1] = PEAKIND[2];
                        PEAKIND[2] = PEAKIND[3];
                    }
                }
            }

            // If the second and third peaks sit at two and three times the first lag, the highest
            // of the three wins, and factor tells SetOpt which multiple it is. Its PEAKIND is
            // divided by that factor. Example: lags 30, 61, 90 give |60 − 61| = 1 and |90 − 90| =
            // 0; if peak[1] is highest, SetOpt gets SAMPLE[1], round(PEAKIND[1] / 2) and factor 2.
            if (Math.Abs((SAMPLE[0] - 1) * 2 - (SAMPLE[1] - 1)) < EstimatorParams.SecurityInterval &&
                Math.Abs((SAMPLE[0] - 1) * 3 - (SAMPLE[2] - 1)) < EstimatorParams.SecurityInterval)
            {

                if (peak[0] > peak[1] && peak[0] > peak[2])
                {
                    return SetOpt(packet, data, SAMPLE[0], Math.Round(PEAKIND[0]), leftStrobeSample, rightStrobeSample, 1);
                }
                else
                {
                    if (peak[1] > peak[2])
                    {
                        return SetOpt(packet, data, SAMPLE[1], Math.Round(PEAKIND[1] / 2), leftStrobeSample, rightStrobeSample, 2);
                    }
                    else
                    {
                        return SetOpt(packet, data, SAMPLE[2], Math.Round(PEAKIND[2] / 3), leftStrobeSample, rightStrobeSample, 3);
                    }
                }
            }
            else if (Math.Abs((SAMPLE[0] - 1) * 2 - (SAMPLE[1] - 1)) < EstimatorParams.SecurityInterval)
            {
                if (peak[0] > peak[1])
                {
                    return SetOpt(packet, data, SAMPLE[0], Math.Round(PEAKIND[0]), leftStrobeSample, rightStrobeSample, 1);
                }
                else
                {
                    return SetOpt(packet, data, SAMPLE[1], Math.Round(PEAKIND[1] / 2), leftStrobeSample, rightStrobeSample, 2);
                }
            }
            else if (Math.Abs((SAMPLE[0] - 1) * 2 - (SAMPLE[2] - 1)) < EstimatorParams.SecurityInterval)
            {
                if (peak[0] > peak[2])
                {
                    return SetOpt(packet, data, SAMPLE[0], Math.Round(PEAKIND[0]), leftStrobeSample, rightStrobeSample, 1);
                }
                else
                {
                    return SetOpt(packet, data, SAMPLE[2], Math.Round(PEAKIND[2] / 2), leftStrobeSample, rightStrobeSample, 2);
                }
            }
            else if (Math.Abs((SAMPLE[1] - 1) * 2 - (SAMPLE[2] - 1)) < EstimatorParams.SecurityInterval)
            {
                if (peak[1] > peak[2])
                {
                    return SetOpt(packet, data, SAMPLE[1], Math.Round(PEAKIND[1]), leftStrobeSample, rightStrobeSample, 1);
                }
                else
                {
                    return SetOpt(packet, data, SAMPLE[2], Math.Round(PEAKIND[2] / 2), leftStrobeSample, rightStrobeSample, 2);
                }
            }
            else
            {
                // No harmonic pattern: the highest of the first three is taken as it stands, with
                // factor 1.
                if (peak[0] > peak[1] && peak[0] > peak[2])
                {
                    return SetOpt(packet, data, SAMPLE[0], Math.Round(PEAKIND[0]), leftStrobeSample, rightStrobeSample, 1);
                }
                else
                {
                    if (peak[1] > peak[2])
                    {
                        return SetOpt(packet, data, SAMPLE[1], Math.Round(PEAKIND[1]), leftStrobeSample, rightStrobeSample, 1);
                    }
                    else
                    {
                        return SetOpt(packet, data, SAMPLE[2], Math.Round(PEAKIND[2]), leftStrobeSample, rightStrobeSample, 1);
                    }
                }
            }
        }

        /// <summary>
        /// thdt is the chosen interpolated 1-based position, t the rounded position divided by
        /// factor, and pt1 and pt2 the gate samples.
        /// </summary>
        protected abstract ACFResult SetOpt(Packet packet, short[] data, double thdt, double t, int pt1, int pt2, int factor);

        /// <summary>
        /// Maps gain to a band 1 … 9 of width 5, clamped. Example: gain 12 gives ceil(3.4) = 4,
        /// gain 0 gives 1, gain 0.1 gives 2, and gain 50 gives 11, clamped to 9. Subclasses use the
        /// band to pick a row of ten noise thresholds.
        /// </summary>
        protected int GainSel(double gain)
        {
            int res = (int)Math.Ceiling((gain + 5) / 5);

            if (res < 1)
                res = 1;
            else if (res > 9)
                res = 9;

            return res;
        }

        /// <summary>
        /// Full autocorrelation by direct summation in O(len²) time. The first loop fills lags len
        /// − 1 down to 0 at indices 0 … len − 1, and the second fills lags 1 … len − 1 after them.
        /// Example: [1, 2, 3] gives [3, 8, 14, 8, 3].
        /// </summary>
        protected double[] Accorro(short[] array)
        {
            int len = array.Length;
            int size = 2 * len - 1;
            double[] result = ArrayHelper.InitZerosArray<double>(size);

            int k = 0;
            for (int i = 0; i < len; i++)
            {
                for (int j = i; j >= 0; j--)
                {
                    result[k] = result[k] + array[j] * array[len - 1 + j - i];
                }
                k++;
            }

            for (int i = 1; i < len; i++)
            {
                for (int j = i; j < len; j++)
                {
                    result[k] = result[k] + array[j] * array[j - i];
                }
                k++;
            }

            return result;
        }

        /// <summary>
        /// Takes a 1-based position and returns the parabolic vertex as a 1-based fractional
        /// position; positions 1 and 2 return 1.0 without reading neighbours.
        /// </summary>
        protected double Interpolate(double[] array, int result)
        {
            result--;
            return result > 1 ? Interpolate(array[result - 1], array[result], array[result + 1], result) : 1.0;
        }

        /// <summary>
        /// Same as the double overload but on raw trace samples, where it refines echo minima with
        /// the same vertex formula.
        /// </summary>
        protected double Interpolate(short[] array, int result)
        {
            result--;
            return result > 1 ? Interpolate(array[result - 1], array[result], array[result + 1], result) : 1.0;
        }

        /// <summary>
        /// With a1 = v − l and a2 = r − v, the return equals the 1-based position plus (r − l) /
        /// (2(2v − l − r)), the vertex of the parabola through the three points. Example: l = 2, v
        /// = 4, r = 3 at 1-based 10 (result 9) gives 9 + 2/3 + 1 − 0.5 ≈ 10.17.
        /// </summary>
        internal double Interpolate(double arrayLeft, double arrayVal, double arrayRight, int result)
        {
            if (result > 1)
            {
                double a1 = arrayVal - arrayLeft;
                double a2 = arrayRight - arrayVal;
                double i = a1 / (a1 - a2) + 1;
                return result + i - 0.5;
            }
            return 1.0;
        }

        /// <summary>
        /// Sample is a whole sample from SetOpt's window and SampleInterpolated the fractional
        /// position used for thickness. Amplitude is the window's value and IsOk whether the
        /// estimate counts.
        /// </summary>
        public class ACFResult
        {
            public double Sample;
            public double SampleInterpolated;
            public double Amplitude;
            public bool IsOk;
        }

        /// <summary>
        /// Two echoes, each with a whole sample, an interpolated position, an absolute amplitude
        /// and a found flag; estimators start both at sample 1, not found.
        /// </summary>
        public class LevelResult
        {
            public double Sample1;
            public double SampleInterpolated1;
            public double Amplitude1;
            public bool IsOk1;
            
            public double Sample2;
            public double SampleInterpolated2;
            public double Amplitude2;
            public bool IsOk2;
        }
    }
}
