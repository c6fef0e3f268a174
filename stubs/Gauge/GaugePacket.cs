// Stand-in for the A1207 ultrasonic thickness gauge on Bluetooth: builds the packets the simulated
// device sends (PROTOCOL.md §5, §6, §11, §12).
using System;
using System.Buffers.Binary;

namespace Gauge
{
    /// <summary>
    /// Packet layout, A-scan echo train and 10-bit packing of the gauge.
    /// </summary>
    internal static class GaugePacket
    {
        /// <summary>
        /// Samples per packet (the app's DEFAULT_MAX_SAMPLES).
        /// </summary>
        public const int Samples = 6144;

        /// <summary>
        /// Offset of the sample vector: start flag, size, auto block (212), manual block (20).
        /// </summary>
        public const int VectorOffset = 240;

        /// <summary>
        /// Total packet length, header included: 7920 for 6144 samples.
        /// </summary>
        public const int Size = VectorOffset + Samples / 8 * 10;

        /// <summary>
        /// Sampling rate, Hz.
        /// </summary>
        public const double Fs = 50e6;

        const int AutoOffset = 8;
        const int ManualOffset = 220;
        const int NoiseThreshold = -30;
        const int ProtocolVersion = 100;

        static readonly byte[] StartFlag = { 0x42, 0x5C, 0x54, 0x5C, 0xFF, 0xFF };

        /// <summary>
        /// Values of one packet, as the device reports them.
        /// </summary>
        public struct Fields
        {
            public int Speed;
            public int Gain;
            public int Metric;
            public int Event;
            public int Sel;
            public int Frequency;
            public int PepDelay;
            public int Battery;
            public bool Contact;
            public double Thickness;
            public double Velocity;
        }

        /// <summary>
        /// Builds one whole packet.
        /// </summary>
        public static byte[] Build(Fields f)
        {
            var p = new byte[Size];
            Buffer.BlockCopy(StartFlag, 0, p, 0, StartFlag.Length);
            Put(p, 6, Size);

            // Auto block; resultH/L, iStart, iEnd, the FM results and acf stay 0.
            Put(p, AutoOffset + 0, f.Speed);
            Put(p, AutoOffset + 2, f.Gain);
            Put(p, AutoOffset + 4, f.Metric);
            Put(p, AutoOffset + 6, f.Contact ? 1 : 0);
            Put(p, AutoOffset + 8, 0);  // method: ACF
            Put(p, AutoOffset + 18, f.PepDelay);
            for (int i = 0; i < 90; i++)
            {
                Put(p, AutoOffset + 20 + 2 * i, NoiseThreshold);
            }
            Put(p, AutoOffset + 200, Math.Max(0, Math.Min(100, f.Battery)));
            int h = 0, l = 0;
            if (f.Contact && f.Velocity > 0 && f.Thickness > 0)
            {
                // The device measures with the set speed: d * v_set / v_true, in mm.
                DisplayParts(f.Thickness * f.Speed / f.Velocity, out h, out l);
            }
            Put(p, AutoOffset + 202, h);
            Put(p, AutoOffset + 204, l);

            // Manual block; bscan, ACF_magic_delay and reserved2 stay 0.
            Put(p, ManualOffset + 0, f.Speed);
            Put(p, ManualOffset + 2, f.Gain);
            Put(p, ManualOffset + 4, f.Metric);
            Put(p, ManualOffset + 6, f.Event);
            Put(p, ManualOffset + 8, f.Sel);
            Put(p, ManualOffset + 12, f.Frequency);
            Put(p, ManualOffset + 18, ProtocolVersion);

            if (f.Contact)
            {
                var samples = EchoTrain(Samples, Math.Max(0, f.PepDelay) / 1000.0, f.Thickness, f.Velocity);
                Pack10Bit(samples, p, VectorOffset);
            }
            return p;
        }

        /// <summary>
        /// Splits a thickness in mm into display_resultH (integer part) and display_resultL (two
        /// decimals): 12.34 gives 12 and 34. As on the device, .01 to .09 read back as .1 to .9.
        /// </summary>
        public static void DisplayParts(double mm, out int h, out int l)
        {
            var hundredths = (long)Math.Round(Math.Max(0, mm) * 100, MidpointRounding.AwayFromZero);
            hundredths = Math.Min(hundredths, short.MaxValue * 100L + 99);
            h = (int)(hundredths / 100);
            l = (int)(hundredths % 100);
        }

        /// <summary>
        /// A-scan of PROTOCOL.md §12: echo k (1..39) at c_k = R + k·T, T = 2·d·Fs/v, amplitude
        /// −400·0.6^(k−1), rounded and clamped to −512..511.
        /// </summary>
        /// <param name="n">number of samples</param>
        /// <param name="r">probe delay in samples (PEPDelay / 1000)</param>
        /// <param name="thicknessMm">material thickness, mm</param>
        /// <param name="velocity">true velocity of the material, m/s</param>
        public static short[] EchoTrain(int n, double r, double thicknessMm, double velocity)
        {
            var y = new double[n];
            if (thicknessMm > 0 && velocity > 0)
            {
                double t = 2 * thicknessMm / 1000 * Fs / velocity;
                const int halfWidth = 20;  // exp(−(20/3)²) is below 1e−19
                for (int k = 1; k <= 39; k++)
                {
                    double c = r + k * t;
                    if (c > n + 20)
                    {
                        break;
                    }
                    double a = -400 * Math.Pow(0.6, k - 1);
                    int from = Math.Max(0, (int)Math.Ceiling(c - halfWidth));
                    int to = Math.Min(n - 1, (int)Math.Floor(c + halfWidth));
                    for (int i = from; i <= to; i++)
                    {
                        double x = i - c;
                        y[i] += a * Math.Exp(-(x / 3) * (x / 3)) * Math.Cos(2 * Math.PI * 0.1 * x);
                    }
                }
            }
            var s = new short[n];
            for (int i = 0; i < n; i++)
            {
                var v = Math.Round(y[i], MidpointRounding.AwayFromZero);
                s[i] = (short)Math.Max(-512, Math.Min(511, v));
            }
            return s;
        }

        /// <summary>
        /// Packs samples 10 bits each, 8 samples into 5 little-endian words, most significant bits
        /// first (PROTOCOL.md §6). A trailing group of fewer than 8 samples is padded with zeros.
        /// </summary>
        public static void Pack10Bit(short[] samples, byte[] dest, int offset)
        {
            for (int g = 0; g * 8 < samples.Length; g++)
            {
                UInt128 b = 0;
                for (int k = 0; k < 8; k++)
                {
                    int i = g * 8 + k;
                    int s = i < samples.Length ? samples[i] : 0;
                    b = (b << 10) | (uint)(s & 0x3FF);
                }
                int o = offset + g * 10;
                for (int j = 0; j < 5; j++)
                {
                    var w = (ushort)((b >> (64 - 16 * j)) & 0xFFFF);
                    BinaryPrimitives.WriteUInt16LittleEndian(dest.AsSpan(o + 2 * j), w);
                }
            }
        }

        /// <summary>
        /// Writes an int16 LE field, clamped to the int16 range.
        /// </summary>
        static void Put(byte[] p, int offset, int value)
        {
            var v = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
            BinaryPrimitives.WriteInt16LittleEndian(p.AsSpan(offset), v);
        }
    }
}
