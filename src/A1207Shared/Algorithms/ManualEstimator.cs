/*
 * Thickness estimate driven by user gates and choices in Params. Calculate runs the
 * autocorrelation only when the first gate holds a magnitude of at least Strobe1Amplitude. Its
 * SetOpt keeps the first multiple of the period estimate that lands in that gate. EstimateByLevel
 * looks for a negative echo in each of two gates and falls back to the gate's Max position when
 * the minimum is too shallow. Params.Method then picks the ACF or level thickness.
 */
using System;
using A1207Shared.Utils;
using EVROLIN.Utils;
using MathHelper = A1207Shared.Utils.MathHelper;

namespace A1207Shared.Algorithms
{
    public class ManualEstimator : AEstimator
    {
        public override EstimatorResult Calculate(Packet packet, short[] data)
        {
            // sLeft is the 1-based sample after BeginInterval, 76 in exact arithmetic.
            int sLeft = (int)(EstimatorParams.BeginInterval * EstimatorParams.SamplingFrequency) + 1;
            // Gate edges as times: depth × 2 / Speed plus RawOffset samples turned into seconds.
            // Example: if Strobe1Min / Speed × 2 is 2 µs and RawOffset is 50, strobe1Min is 3 µs,
            // which is sample 150 in exact arithmetic.
            double strobe1Min = Params.Strobe1Min / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;
            double strobe1Max = Params.Strobe1Max / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;

            int sLeftAcf = (int)Math.Floor(strobe1Min * EstimatorParams.SamplingFrequency);
            int sRightAcf = (int)Math.Floor(strobe1Max * EstimatorParams.SamplingFrequency);
            // Clamping to 1 keeps the 0-based start sLeftAcf − 1 from going negative.
            if (sLeftAcf <= 0)
                sLeftAcf = 1;
            if (sRightAcf <= 0)
                sRightAcf = 1;

            int max;

            // If the gate's largest magnitude is below Strobe1Amplitude, the ACF is skipped and
            // the result is marked not found.
            data.GetSubArray(sLeftAcf - 1, sRightAcf - 1).MaxAbs(out int ix, out max);
            ACFResult acf;

            if (max < Params.Strobe1Amplitude)
            {
                acf = new ACFResult { SampleInterpolated = 1.0, Sample = 1.0, Amplitude = 0.0, IsOk = false };
            }
            else
            {
                // The ACF window starts at the later of BeginInterval and the gate start. When
                // that reaches the gate end, the window is extended to start + 10 so it is neither
                // empty nor reversed.
                int start = sLeft, finish = sRightAcf;
                if (sLeftAcf > start)
                    start = sLeftAcf;
                if (start >= finish)
                    finish = start + 10;

                short[] acfData = data.GetSubArray(start - 1, finish - 1);

                // The gate sLeftAcf … sRightAcf becomes pt1 and pt2 for SetOpt's multiple search.
                acf = EstimateByACF(packet, data, acfData, sLeftAcf, sRightAcf);
            }

            double result1Calc;
            double thickness1 = 0.0;

            if (acf.IsOk)
            {
                result1Calc = acf.SampleInterpolated - 1 - packet.Manual.ACFMagicDelay;
                thickness1 = MathHelper.SampleToMm(result1Calc, packet.Automatic.Speed);
            }

            double thickness2 = 0.0;
            CalculateMethod method = CalculateMethod.No;

            var level = EstimateByLevel(packet, data);
            // Single uses Level1 and Both uses Level2. Any other mode, or a missing echo, leaves
            // thickness2 at 0 and method at No.
            if (Params.StrobeMode == StrobeMode.Single)
            {
                if (level.IsOk1)
                {
                    thickness2 = Math.Abs(level.SampleInterpolated1 - 1 - packet.RawOffset);
                    thickness2 = MathHelper.SampleToMm(thickness2, packet.Automatic.Speed);
                    method = CalculateMethod.Level1;
                }
            }
            else if (Params.StrobeMode == StrobeMode.Both)
            {
                if (level.IsOk1 && level.IsOk2)
                {
                    thickness2 = Math.Abs(level.SampleInterpolated1 - packet.RawOffset - (level.SampleInterpolated2 - packet.RawOffset));
                    thickness2 = MathHelper.SampleToMm(thickness2, packet.Automatic.Speed);
                    method = CalculateMethod.Level2;
                }
            }

            double thickness = 0.0;

            bool ok = false;
            CalculateMethod calculateMethod = CalculateMethod.No;

            // ACF and MLVL set ok directly. Max, or any other value, leaves thickness 0, ok false
            // and method No.
            switch (Params.Method)
            {
                case AlgorithmType.ACF:
                    thickness = thickness1;
                    ok = true;
                    calculateMethod = CalculateMethod.ACF;
                    break;

                case AlgorithmType.MLVL:
                    thickness = thickness2;
                    ok = true;
                    calculateMethod = method;
                    break;

                case AlgorithmType.Max:
                    break;
            }

            // The second marker always comes from the level search; the first comes from ACF only
            // when ACF was chosen.
            var result = new EstimatorResult
            {
                Thickness = thickness,
                IsOk = ok,
                Method = calculateMethod,
                VisualThickness2 = MathHelper.SampleToMm(level.Sample2 - packet.Offset + 1, packet.Automatic.Speed),
                VisualOk2 = level.IsOk2,
                VisualValue2 = MathHelper.SampleValueToPercent(level.Amplitude2)
            };

            if (calculateMethod == CalculateMethod.ACF)
            {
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
            if (result.VisualThickness1 <= 0)
                result.VisualThickness1 = 0;
            if (result.VisualThickness2 <= 0)
                result.VisualThickness2 = 0;

            return result;
        }

        /// <summary>
        /// Walks the multiples i·t of the period estimate and uses the first whose sample i·t + 1 +
        /// Offset lies within pt1 … pt2. If t is near zero or no multiple falls in the gate, the
        /// result is not found.
        /// </summary>
        protected override ACFResult SetOpt(Packet packet, short[] data, double thdt, double t, int pt1, int pt2, int factor)
        {
            if (Math.Abs(t) > double.Epsilon)
            {
                int delta = Params.AcfPeakInterval;
                int len = data.Length;
                // p limits the multiples to those within the trace length.
                double p = Math.Floor(len / t);
                for (int i = 1; i <= p; i++)
                {
                    // Example: t = 30, Offset = 40 and gate 100 … 200. i = 1 gives 71, which is
                    // outside; i = 2 gives 101, so the window is 101 ± AcfPeakInterval and
                    // SampleInterpolated is 2·thdt.
                    double iVal = (i * t) + 1 + packet.Offset;
                    if (iVal >= pt1 && iVal <= pt2)
                    {
                        // The window is clamped to samples 1 … len; sl + maxIndex is the 1-based
                        // sample of the MaxAbs hit.
                        int sl = (int)Math.Max(1, iVal - delta);
                        int sr = (int)Math.Min(len, iVal + delta);
                        data.GetSubArray(sl - 1, sr - 1).MaxAbs(out int maxIndex, out int maxValue);

                        var result = new ACFResult
                        {
                            SampleInterpolated = thdt * i,
                            Sample = sl + (maxIndex + 1) - 1,
                            Amplitude = maxValue,
                            IsOk = true
                        };

                        // A hit weaker than Strobe1Amplitude becomes not found, and later
                        // multiples are not tried.
                        if (result.Amplitude < Params.Strobe1Amplitude)
                            result = new ACFResult { SampleInterpolated = 1.0, Sample = 1.0, Amplitude = 0.0, IsOk = false };

                        return result;
                    }
                }
            }

            return new ACFResult { SampleInterpolated = 1.0, Sample = 1.0, Amplitude = 0.0, IsOk = false };
        }

        /// <summary>
        /// Uses the same echo tests as the automatic search, but each echo is sought inside its own
        /// gate. The gain band comes from packet.Manual.Gain, while the thresholds still come from
        /// packet.Automatic.Noise.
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
            double frTemp = 50.0;
            int volt_i = GainSel(packet.Manual.Gain);
            int sLeft = (int)EstimatorParams.DeadZone;
            int sRight = len;
            double minD = 0;

            // minD is found over the whole trace past DeadZone, not only in the gates, and scales
            // both gate searches.
            for (int i = sLeft + 1; i <= sRight - 1; i++)
            {
                // y is floor(i / 50) clamped to 1 … 10 within row volt_i.
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                if ((data[iData] < iTemp) && (data[iData] < minD))
                {
                    minD = data[iData];
                }
            }

            double strobe1Min = Params.Strobe1Min / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;
            double strobe1Max = Params.Strobe1Max / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;
            // Gate 1 in samples, using the same formula as in Calculate, with edges clamped to at
            // least 1.
            int beginRook = (int)Math.Floor(strobe1Min * EstimatorParams.SamplingFrequency);
            int endRook = (int)Math.Floor(strobe1Max * EstimatorParams.SamplingFrequency);
            if (beginRook <= 0)
                beginRook = 1;
            if (endRook <= 0)
                endRook = 1;
            // The 1-based gate start beginRook is 0-based beginRook - 1; index1 maps it back.
            var subdata = data.GetSubArray(beginRook - 1, endRook - 1);

            double minData1 = 0;
            int resultTemp1 = 1;

            // The search needs iData - 1 >= 0, so it starts at sample 2 at the earliest.
            for (int i = Math.Max(beginRook, 2); i < endRook; i++)
            {
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                // Finds the first local minimum in the gate that is below its threshold and below
                // minD / 8. Because i stays below endRook, data[iData + 1] is at most the gate's
                // last sample.
                if (data[iData] < iTemp
                    && data[iData] <= data[iData - 1]
                    && data[iData] < data[iData + 1]
                    && data[iData] < minD / 8.0
                    && data[iData] <= minData1
                )
                {
                    minData1 = data[iData];
                    resultTemp1 = i;
                    break;
                }
            }

            int result1 = resultTemp1;

            int maxIndex1 = 0, maxValue1 = 0;
            subdata.Max(ref maxIndex1, ref maxValue1);
            int result1Val = result1;
            // Both candidates are interpolated before the choice, though only one is stored.
            double lvl1 = Interpolate(data, result1Val);
            // Example: beginRook 150 and maxIndex1 7 give sample 157.
            int index1 = maxIndex1 + 1 + beginRook - 1;
            double lvl11 = Interpolate(data, index1);
            // A deep enough minimum wins; otherwise the gate's Max value is tried, and if neither
            // reaches Strobe1Amplitude, echo 1 stays at sample 1, not found. With no minimum
            // found, minData1 is 0, so for a positive Strobe1Amplitude the Max branch decides.
            if (Math.Abs(minData1) >= Params.Strobe1Amplitude)
            {
                result.SampleInterpolated1 = lvl1;
                result.Sample1 = result1Val;
                result.IsOk1 = true;
                result.Amplitude1 = Math.Abs(minData1);
            }
            else if (Math.Abs(maxValue1) >= Params.Strobe1Amplitude)
            {
                result.SampleInterpolated1 = lvl11;
                result.Sample1 = index1;
                result.IsOk1 = true;
                result.Amplitude1 = Math.Abs(maxValue1);
            }
            
            // Gate 2 is placed independently of echo 1, unlike the automatic search, which starts
            // at 1.5 × the first lag.
            double strobe2Min = Params.Strobe2Min / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;
            double strobe2Max = Params.Strobe2Max / packet.Automatic.Speed * 2 + packet.RawOffset / EstimatorParams.SamplingFrequency;
            int beginRook2 = (int)Math.Floor(strobe2Min * EstimatorParams.SamplingFrequency);
            int endRook2 = (int)(Math.Floor(strobe2Max * EstimatorParams.SamplingFrequency));
            if (beginRook2 <= 0)
                beginRook2 = 1;
            if (endRook2 <= 0)
                endRook2 = 1;
            var subdataStrobe2 = data.GetSubArray(beginRook2 - 1, endRook2 - 1);

            double minData2 = 0;
            int result2_t = 1;

            // As for gate 1, the search needs iData - 1 >= 0 and stops before endRook2.
            for (int i = Math.Max(beginRook2, 2); i < endRook2; i++)
            {
                int y = (int)Math.Floor(i / frTemp) <= 10 ? (int)Math.Floor(i / frTemp) == 0 ? 1 : (int)Math.Floor(i / frTemp) : 10;
                int iTemp = packet.Automatic.Noise[(10 * (volt_i - 1)) + (y - 1)];
                int iData = i - 1;
                // Uses the same test as gate 1 but with minD / 16, so at least a sixteenth of the
                // deepest sample.
                if (data[iData] < iTemp
                    && data[iData] <= data[iData - 1]
                    && data[iData] < data[iData + 1]
                    && data[iData] < minD / 16.0
                    && data[iData] <= minData2
                )
                {
                    minData2 = data[iData];
                    result2_t = i;
                    break;
                }
            }

            int result2 = result2_t;
            int maxIndex2 = 0, maxValue2 = 0;
            subdataStrobe2.Max(ref maxIndex2, ref maxValue2);

            int result2Val = result2;
            double lvl2 = Interpolate(data, result2Val);
            int index2 = maxIndex2 + 1 + beginRook2 - 1;
            double lvl21 = Interpolate(data, index2);
            
            // Makes the same choice as for echo 1, against Strobe2Amplitude.
            if (Math.Abs(minData2) >= Params.Strobe2Amplitude)
            {
                result.SampleInterpolated2 = lvl2;
                result.Sample2 = result2Val;
                result.IsOk2 = true;
                result.Amplitude2 = Math.Abs(minData2);
            }
            else
            {
                if (Math.Abs(maxValue2) >= Params.Strobe2Amplitude)
                {
                    result.SampleInterpolated2 = lvl21;
                    result.Sample2 = index2;
                    result.IsOk2 = true;
                    result.Amplitude2 = Math.Abs(maxValue2);
                }
            }
            
            return result;
        }
    }
}
