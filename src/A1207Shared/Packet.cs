/*
 * Wraps one decoded device frame: the raw bytes plus the BT_Parameters fields Automatic, Manual
 * and Vector. Mode comes from Manual.Sel and decides whether velocity, unit and gain are read from
 * the Automatic or the Manual block. Offset turns the device delay into a sample shift, which
 * CalcValueFromResult and GetAscanPoints use to line Vector indexes up with sample positions.
 * Results can be taken as reported or recomputed with AutoEstimator or ManualEstimator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using OxyPlot;
using A1207Shared.RALNONO;
using A1207Shared.Algorithms;
using A1207Shared.Utils;
using EVROLIN;

namespace A1207Shared
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [DataContract]
    public class Packet : BT_Parameters
    {
        /// <summary>
        /// Full-scale magnitude that MathHelper divides by, so a sample of 256 reads as 50%.
        /// </summary>
        public const double MAX_VALUE = 512;

        public Packet(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; protected set; }

        /// <summary>
        /// Задержка в мкс
        /// </summary>
        public double RawOffset
        {
            get
            {
                // A negative delay counts as none; otherwise Delay is divided by 1000, so 2500
                // gives 2.5. Offset then takes the floor plus one, giving a shift of 3.
                if (Automatic.Delay < 0)
                {
                    return 0;
                }
                return Automatic.Delay / 1000.0;
            }
        }

        /// <summary>
        /// смещение в отсчетах
        /// </summary>
        public int Offset => (int)Math.Floor(RawOffset) + 1;

        public double Velocity
        {
            get
            {
                if (Mode == TactMode.Auto)
                {
                    return Automatic.Speed;
                }
                else
                {
                    return Manual.Speed;
                }
            }
        }

        public TactMode Mode
        {
            get
            {
                // Only Sel == 1 means manual; any other value is Auto.
                return Manual.Sel == 1 ? TactMode.Manual : TactMode.Auto;
            }
        }

        public MeasureUnit Unit
        {
            get
            {
                if (Mode == TactMode.Auto)
                {
                    // Metric 0 means inches and any other value means millimetres.
                    return Automatic.Metric == 0 ? MeasureUnit.Inch : MeasureUnit.Mm;
                }
                else
                {
                    return Manual.Metric == 0 ? MeasureUnit.Inch : MeasureUnit.Mm;
                }
            }
        }

        public double Gain
        {
            get
            {
                if (Mode == TactMode.Auto)
                {
                    return Automatic.Gain;
                }
                else
                {
                    return Manual.Gain;
                }
            }
        }

        public int BatteryLevel
        {
            get { return Automatic.Battery; }
        }

        public bool HasContact { get { return Automatic.Signal == 1; } }

        public CalculateMethod Method
        {
            get
            {
                // Codes 0, 1 and 2 map to ACF, Level1 and Level2, and any other code maps to No.
                switch (Automatic.Method)
                {
                    case 0: return CalculateMethod.ACF;
                    case 1: return CalculateMethod.Level1;
                    case 2: return CalculateMethod.Level2;
                    default: return CalculateMethod.No;
                }
            }
        }

        public double AutoResultSample
        {
            get
            {
                // ResultL becomes the fractional digits of ResultH. With ResultH = 12 and ResultL
                // = 345, the digit count is floor(2.54) + 1 = 3, giving 12 + 345/1000 = 12.345. A
                // zero ResultL returns ResultH alone, since Log10(0) is negative infinity.
                // AutoResult below joins the display fields the same way.
                if (Automatic.ResultL == 0)
                {
                    return Automatic.ResultH;
                }
                return Automatic.ResultH +
                    Automatic.ResultL / Math.Pow(10, (int)Math.Floor(Math.Log10(Automatic.ResultL) + 1));
            }
        }

        public double AutoResult
        {
            get
            {
                if (Automatic.DisplayResultL == 0)
                {
                    return Automatic.DisplayResultH;
                }
                return Automatic.DisplayResultH +
                    Automatic.DisplayResultL / Math.Pow(10, (int)Math.Floor(Math.Log10(Automatic.DisplayResultL) + 1));
            }
        }

        public double ValueFromAutoResult
        {
            get
            {
                return CalcValueFromResult(Automatic.ResultH);
            }
        }

        public double CalcResult(double sample)
        {
            return MathHelper.SampleToMm(sample, Velocity);
        }

        public double CalcValueFromResult(int result)
        {
            // Maps a result sample to a Vector index by the inverse of GetAscanPoints (index =
            // sample + Offset - 2), then clamps it to the array. For example, result 100 with
            // Offset 3 reads Vector[101].
            var offset = result + Offset - 2;
            if (offset <= 0)
            {
                offset = 0;
            }
            if (offset >= Vector.Length)
            {
                offset = Vector.Length - 1;
            }

            return MathHelper.SampleValueToPercent(Math.Abs(Vector[offset]));
        }

        public EstimatorResult CalcAutoResultFromAlgorithm()
        {
            var estimator = new AutoEstimator();
            return estimator.Calculate(this, Vector);
        }

        public EstimatorResult CalcManualResultFromAlgorithm(EstimatorParams @params)
        {
            var estimator = new ManualEstimator
            {
                Params = @params
            };
            return estimator.Calculate(this, Vector);
        }

        public IList<DataPoint> GetAscanPoints(double xMin, double xMax)
        {
            var points = new List<DataPoint>();
            var vector = Vector;
            var len = vector.Length;
            var velocity = Velocity;
            for (var i = 0; i < len; i++)
            {
                // Sample position of Vector[i] once the delay shift is removed; with Offset 3,
                // index 0 is sample -1 and is skipped.
                var sample = i - Offset + 2;
                if (sample < 0)
                    continue;

                if (sample >= len)
                    break;

                // x is in millimetres or inches according to Unit, and y is the magnitude as a
                // percent of MAX_VALUE.
                var x = Unit == MeasureUnit.Mm
                    ? MathHelper.SampleToMm(sample, velocity)
                    : MathHelper.SampleToInch(sample, velocity);
                var y = MathHelper.SampleValueToPercent(Math.Abs(vector[i]));
                if (x >= xMin && x <= xMax)
                {
                    points.Add(new DataPoint(x, y));
                }

                // With a positive velocity, x grows with i, so nothing after the first x past xMax
                // can fall in range.
                if (x > xMax)
                    break;
            }
            return points;
        }

        public static Packet CreateFromBytes(byte[] data)
        {
            var parser = new A1207PacketParser();
            return parser.Decode(data);
        }

    }
}
