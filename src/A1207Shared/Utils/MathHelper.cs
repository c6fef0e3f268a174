/*
 * Unit conversions and thickness rounding, extending EVROLIN.Utils.MathHelper. Sample counts
 * become distance through velocity and EstimatorParams.SamplingFrequency, and sample values become
 * a percent of Packet.MAX_VALUE.
 */
using EVROLIN.Utils;
using EVROLIN;
using A1207Shared.Algorithms;

namespace A1207Shared.Utils
{
    public class MathHelper : EVROLIN.Utils.MathHelper
    {
        public static string FormatThicknessAuto(double value, MeasureUnit unit = MeasureUnit.Mm)
        {
            // Rounding happens in millimetres before any inch conversion, so the inch figure comes
            // from the rounded value.
            var result = RoundThickness(value);
            if (unit == MeasureUnit.Inch)
            {
                result = MmToInch(result);
            }

            return FormatNumber(result, 2);
        }

        public static double MmToSample(double value, double velocity)
        {
            value /= 1000;
            // Inverse of SampleToMm, rounded to a whole sample; both divide by twice the sampling
            // frequency.
            return System.Math.Round(value * EstimatorParams.SamplingFrequency * 2 / velocity);
        }

        public static double SampleToMm(double sample, double velocity)
        {
            return sample * velocity / (EstimatorParams.SamplingFrequency * 2) * 1000;
        }

        public static double SampleToInch(double sample, double velocity)
        {
            return MmToInch(SampleToMm(sample, velocity));
        }

         public static double SampleValueToPercent(double value)
        {
            return value / Packet.MAX_VALUE * 100;
        }

        public static double PercentToSampleValue(double value)
        {
            return value / 100 * Packet.MAX_VALUE;
        }

        /// <summary>
        /// Округляет миллиметровое число
        /// </summary>
        public static double RoundThickness(double value)
        {
            // The value is scaled by 10000, then divided by 10 in count steps, adding 5 and
            // applying Fix at each step. Below 10, two steps and divisor 100 leave multiples of
            // 0.01. From 10 up, three steps and divisor 10 leave multiples of 0.1, and an even
            // scaled result gets 0.01 added.
            double result = value * 10000;
            int count;
            int divisor;
            if (value < 10)
            {
                count = 2;
                divisor = 100;
            }
            else
            {
                count = 3;
                divisor = 10;
            }

            for (var i = 0; i < count; i++)
            {
                result += 5;
                result /= 10;
                result = Fix(result);
            }

            if (System.Math.Abs(result % 2) < double.Epsilon && value >= 10)
            {
                result = result / divisor + 0.01;
            }
            else
            {
                result = result / divisor;
            }

            return result; 
        }
    }
}
