/*
 * Automatic thickness estimate that runs two methods on one trace and picks one of them. The
 * autocorrelation path correlates the fixed window from BeginInterval to EndInterval.
 * EstimateByLevel finds the first and second negative echoes against a gain-dependent noise table.
 * Calculate turns each into a sample distance and prefers the level result when it is long enough,
 * or when it disagrees with the autocorrelation at low gain; otherwise it uses autocorrelation.
 * Thicknesses outside MinThickness … MaxThickness are rejected.
 */
using System;
using System.Linq;
using A1207Shared.Utils;
using EVROLIN.Utils;
using MathHelper = A1207Shared.Utils.MathHelper;

namespace A1207Shared.Algorithms
{
    public class AutoEstimator : AEstimator
    {
        public override EstimatorResult Calculate(Packet packet, short[] data)
        {
            // In exact arithmetic these are samples 76 and 276: 1.5 µs and 5.5 µs at 50 MHz, plus
            // 1 for 1-based counting.
            int sLeft = (int)(EstimatorParams.BeginInterval * EstimatorParams.SamplingFrequency) + 1;
            int sRight = (int)(EstimatorParams.EndInterval * EstimatorParams.SamplingFrequency) + 1;
            int sStart = sLeft;
            int sEnd = sRight;
            int sLeftAcf = sLeft;
            int sRightAcf = sRight;

            // acfData holds 1-based samples sLeft … sRight, while the full data array goes along
            // for SetOpt.
            short[] acfData = data.GetSubArray(sLeftAcf - 1, sRightAcf - 1);
            var acf = EstimateByACF(packet, data, acfData, sStart, sEnd);

            bool opt1Ok = false;
            double thickness1 = 0.0;
            double sOut1 = 0.0;
            if (acf.IsOk)
            {
                // Subtracting 1 turns the 1-based position into a lag before ACFMagicDelay is
                // taken off.
                sOut1 = acf.SampleInterpolated - 1 - packet.Manual.ACFMagicDelay;
                thickness1 = MathHelper.SampleToMm(sOut1, packet.Automatic.Speed);
                opt1Ok = true;
            }

            double thickness2;
            bool opt2Ok;
            double sOut2 = 0.0;
            CalculateMethod method;

            var level = EstimateByLevel(packet, data);

            // Checks that the echo spacing matches the distance from RawOffset to the first echo
            // within Delta2 samples. Example: RawOffset 50, echoes at 101 and 151 give |2·100 −
            // 150| − 50 = 0, so Level2 is used with sOut2 = 50.
            if (Math.Abs(Math.Abs((level.SampleInterpolated1 - 1) * 2 - (level.SampleInterpolated2 - 1)) - packet.RawOffset) > EstimatorParams.Delta2)
            {
                if (level.IsOk1)
                {
                    // Level1 is the distance from RawOffset to the first echo.
                    sOut2 = Math.Abs(level.SampleInterpolated1 - 1 - packet.RawOffset);
                    thickness2 = MathHelper.SampleToMm(sOut2, packet.Automatic.Speed);
                    opt2Ok = true;
                    method = CalculateMethod.Level1;
                }
                else
                {
                    thickness2 = 0.0;
                    opt2Ok = false;
                    method = CalculateMethod.No;
                }
            }
            else
            {
                if (level.IsOk1 && level.IsOk2)
                {
                    // Level2 is the spacing between the two echoes; the RawOffset terms cancel.
                    sOut2 = Math.Abs(level.SampleInterpolated1 - packet.RawOffset - (level.SampleInterpolated2 - packet.RawOffset));
                    thickness2 = MathHelper.SampleToMm(sOut2, packet.Automatic.Speed);
                    opt2Ok = true;
                    method = CalculateMethod.Level2;
                }
                else
                {
                    thickness2 = 0.0;
                    opt2Ok = false;
                    method = CalculateMethod.No;
                }
            }

            double thickness;
            bool thickOk;
            CalculateMethod method2;

            // sOut / SamplingFrequency × 10⁶ is microseconds: 2.5 µs is 125 samples and 1.7 µs is
            // 85 samples at 50 MHz. A found level distance of at least 2.5 µs wins outright.
            if (((sOut2 / EstimatorParams.SamplingFrequency) * 1000000) >= 2.5 & opt2Ok)
            {
                thickness = thickness2;
                thickOk = true;
                method2 = method;
            }
            else if (((sOut1 / EstimatorParams.SamplingFrequency) * 1000000) >= 1.7 & opt1Ok)
            {
                // Between those lengths the level result still wins if it differs from ACF by more
                // than 2 samples at gain under 40.
                if (((Math.Abs(sOut1 - sOut2) > 2) && (packet.Automatic.Gain < 40)) & opt2Ok)
                {
                    thickness = thickness2;
                    thickOk = true;
                    method2 = method;
                }
                else
                {
                    thickness = thickness1;
                    thickOk = true;
                    method2 = CalculateMethod.ACF;
                }
            }
            else
            {
                // If ACF also failed, thickness1 is 0 and the range check below clears IsOk.
                thickness = thickness1;
                thickOk = true;
                method2 = CalculateMethod.ACF;
            }

            // Bounds are exclusive, so 0.4 or 160 itself is rejected, and a thickness of 0 always
            // fails.
            if (thickness <= EstimatorParams.MinThickness || thickness >= EstimatorParams.MaxThickness)
            {
                thickness = 0;
                thickOk = false;
            }

            // The second marker always comes from the level search, even when level is not the
            // chosen method.
            var result = new EstimatorResult
            {
                Thickness = thickness,
                IsOk = thickOk,
                Method = method2,
                VisualThickness2 = MathHelper.SampleToMm(level.Sample2 - packet.Offset + 1, packet.Automatic.Speed),
                VisualOk2 = level.IsOk2,
                VisualValue2 = MathHelper.SampleValueToPercent(level.Amplitude2)
            };

            if (method2 == CalculateMethod.ACF)
            {
                // The ACF marker uses acf.Sample − Offset without the + 1 the level markers add.
                result.VisualThickness1 = MathHelper.SampleToMm(acf.Sample - packet.Offset, packet.Automatic.Speed);
                result.VisualOk1 = acf.IsOk;
                result.VisualValue1 = MathHelper.SampleValueToPercent(acf.Amplitude);
            }
            else
            {
                result.VisualThickness1 = MathHelper.SampleToMm(level.Sample1 - packet.Offset + 1, packet.Automatic.Speed);
                result.VisualOk1 = level.IsOk1;
                result.VisualValue1 = MathHelper.SampleValueToPercent(level.Amplitude1);
            }
            // Marker distances at or below 0 are shown as 0.
            if (result.VisualThickness1 <= 0)
                result.VisualThickness1 = 0;
            if (result.VisualThickness2 <= 0)
                result.VisualThickness2 = 0;

            return result;
        }

        /// <summary>
        /// Looks ±10 samples around t + 1 + Offset, clamped to 1 … data.Length, and takes MaxAbs
        /// there; sl + maxIndex is the 1-based sample. SampleInterpolated turns the chosen multiple
        /// back into the fundamental: thdt 61.4 with factor 2 gives 60.4 / 2 + 1 = 31.2. IsOk is
        /// set true here on every call.
        /// </summary>
        protected override ACFResult SetOpt(Packet packet, short[] data, double thdt, double t, int pt1, int pt2, int factor)
        {
            int len = data.Length;
            double iVal = t + 1 + packet.Offset;
            int sl = (int)Math.Max(1, iVal - 10);
            int sr = (int)Math.Min(len, iVal + 10);

            int maxIndex;
            int maxValue;
            data.GetSubArray(sl - 1, sr - 1).MaxAbs(out maxIndex, out maxValue);

            return new ACFResult
            {
                SampleInterpolated = ((thdt - 1) / factor) + 1,
                Sample = sl + (maxIndex + 1) - 1,
                Amplitude = maxValue,
                IsOk = true
            };
        }

        /// <summary>
        /// This finds the first and second negative echoes. Each is the first local minimum below
        /// the noise floor and below a fraction of the deepest sample. When none is found, the
        /// sample stays at 1 and its IsOk flag is false.
        /// </summary>
        public LevelResult EstimateByLevel(Packet packet, short[] data)
        {
            var result = new LevelResult
            {
                IsOk1 = false,
                Amplitude1 = 0,
                SampleInterpolated1 = 1,
                Sample1 = 1,
                IsOk2 = false,
                Amplitude2 = 0,
                SampleInterpolated2 = 1,
                Sample2 = 1
            };

            int len = data.Length;
            // Noise thresholds change every 50 samples.
            double frTemp = 50.0;
            // volt_i selects a row of ten thresholds in Automatic.Noise.
            int volt_i = GainSel(packet.Automatic.Gain);
            // DeadZone is 1 µs, which is 50 samples at 50 MHz.
            int sLeft = (int)EstimatorParams.DeadZone;
            int sRight = len;

            double minD = 0;
            // minD is the most negative sample below its threshold past the dead zone, or 0 if
            // none; it scales both echo tests.
            for (int i = sLeft + 1; i <= sRight - 1; i++)
            {
                // y is floor(i / 50) clamped to 1 … 10, and the threshold index is 10·(volt_i − 1)
                // + y − 1. Example: i = 260 with volt_i = 4 gives y = 5 and index 35; i = 30 gives
                // y = 1, and i = 600 gives y = 10.
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                if ((data[iData] < iTemp) && (data[iData] < minD))
                {
                    minD = data[iData];
                }
            }

            double begin = EstimatorParams.DeadZone;
            len = data.Length;
            double minData1 = 0;
            int result1Temp = 1;
            // i is a 1-based sample and iData its 0-based index; stopping before len − 1 keeps
            // data[iData + 1] in range.
            for (int i = (int)begin + 1; i < len - 1; i++)
            {
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                // A hit is a local minimum (≤ left, < right) below the threshold and below minD /
                // 8, so at least an eighth as deep as the deepest sample. The first hit ends the
                // search.
                if (data[iData] < iTemp
                    && data[iData] <= data[iData - 1]
                    && data[iData] < data[iData + 1]
                    && data[iData] < minD / 8.0
                    && data[iData] <= minData1)
                {
                    minData1 = data[iData];
                    result1Temp = i;
                    break; 
                }
            }

            int result1 = result1Temp;

            // A miss at 1 gives 1.0 here.
            double lvl1 = Interpolate(data, result1);

            result.SampleInterpolated1 = lvl1;
            result.Sample1 = result1;
            // The search starts past DeadZone, so 1 can only mean no hit.
            result.IsOk1 = result1 != 1;
            result.Amplitude1 = Math.Abs(minData1);

            // The second echo search starts at 1.5 × the first echo's lag, or at DeadZone when
            // that is larger. Example: result1 = 101 gives 150, and a miss gives 0, so 50 is used.
            double begin2 = Math.Max(Math.Round((result1 - 1) * 1.5), EstimatorParams.DeadZone);
            len = data.Length;
            double minData2 = 0;
            int result2Temp = 1;
            // This search runs to len − 1 and needs only a sixteenth of minD's depth.
            for (int i = (int)begin2; i <= len - 1; i++)
            {
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                if (data[iData] < iTemp
                    && data[iData] <= data[iData - 1]
                    && data[iData] < data[iData + 1]
                    && data[iData] < minD / 16.0
                    && data[iData] <= minData2)
                {
                    minData2 = data[iData];
                    result2Temp = i;
                    break;
                }
            }

            int result2 = result2Temp;

            double lvl2 = Interpolate(data, result2);

            result.SampleInterpolated2 = lvl2;
            result.Sample2 = result2;
            result.IsOk2 = result2 != 1;
            result.Amplitude2 = Math.Abs(minData2);

            return result;
        }
    }
}
