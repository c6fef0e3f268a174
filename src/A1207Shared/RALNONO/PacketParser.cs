using System;
using System.Linq;

namespace A1207Shared.RALNONO
{
    /// <summary>
    /// Parser of part of Packet
    /// </summary>
    public abstract class ParserBase
    {  
        /// <summary>
        /// Extract piece from array of bytes
        /// </summary>
        /// <param name="bytes"> source </param>
        /// <param name="from"> position for sub extraction </param>
        /// <param name="to"> position of last element </param>
        /// <returns></returns>
        protected byte[] GetSub(byte[] bytes, int from, int to)
        {
            int len = to - from;
            byte[] sub = new byte[len];
            // Throws if to < from or the range runs past the source array.
            Buffer.BlockCopy(bytes, from, sub, 0, len);
            return sub;
        }
    }

    /// <summary>
    /// Basic class for part parser from the Packet
    /// </summary>
    public abstract class PacketPartParser : ParserBase
    {
        /// <summary>
        /// Length of data
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// Position of start data
        /// </summary>
        public int StartPosition { get; set; }
        /// <summary>
        /// Position of end data ( StartPosition + Length )
        /// </summary>
        public int EndPosition { get { return StartPosition + Length; } }
    }

    /// <summary>
    /// Packet part parser class for Packet start flag
    /// </summary>
    public class StartFlagParser : PacketPartParser
    {
        /// <summary>
        /// Extract start flag array
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public byte[] Parse(byte[] packet)
        {
            return GetSub(packet, StartPosition, EndPosition);
        }
    }

    /// <summary>
    /// Packet part parser class for Packet size
    /// </summary>
    public class PacketSizeParser : PacketPartParser
    {
        /// <summary>
        /// Convert bytes into size of Packet
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public short Parse(byte[] packet)
        {
            // Read in the host's byte order, two bytes at StartPosition.
            return BitConverter.ToInt16(packet, StartPosition);
        }
    }

    /// <summary>
    /// Packet part parser class for auto parameters
    /// </summary>
    public class AutoParametersParser : PacketPartParser
    {
        /// <summary>
        /// Convert array of bytes to auto parameters structure
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public BT_AutoParameters Parse(byte[] packet)
        {
            return BinarySerializer<BT_AutoParameters>.FromByteArray(GetSub(packet, StartPosition, EndPosition));
        }
    }

    /// <summary>
    /// Packet part parser class for manual parameters
    /// </summary>
    public class ManualParametersParser : PacketPartParser
    {
        /// <summary>
        /// Convert array of bytes to manual parameters structure
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public BT_ManualParameters Parse(byte[] packet)
        {
            return BinarySerializer<BT_ManualParameters>.FromByteArray(GetSub(packet, StartPosition, EndPosition));
        }
    }

    /// <summary>
    /// Packet part parser class for wave manual
    /// </summary>
    public class Vector10BitParser : PacketPartParser
    {
        /// <summary>
        /// Convert bytes of wave where each 10 bits presented in 5 bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public Int16[] Parse(byte[] bytes)
        {
            // Clamps the wanted length to the bytes actually present, so a short or truncated
            // packet gives fewer samples instead of throwing.
            var available = Math.Max(0, bytes.Length - StartPosition);
            var len = Math.Max(0, Math.Min(EndPosition - StartPosition, available));
            var short_data = new Int16[len / 2];
            if (short_data.Length > 0)
                Buffer.BlockCopy(bytes, StartPosition, short_data, 0, short_data.Length * 2);

            // Every 16 bits hold 1.6 ten-bit samples. Example: 10 bytes are 5 shorts, 80 bits, 8
            // samples.
            var sampleCount = (len / 2) * 16 / 10;
            var data = new Int16[sampleCount];
            // 16bit BYTE converting a 10bit to be WORD
            int sampleIndex;
            int j = 0;
            // Each pass unpacks 5 shorts into 8 samples. A trailing remainder of under 5 shorts is
            // left as zeros in data.
            for (sampleIndex = 0; sampleIndex + 8 <= sampleCount && j + 5 <= short_data.Length; sampleIndex += 8)
            {
                // The shorts are taken in host order, then split most-significant bits first.
                data[sampleIndex] = (Int16)(((UInt16)short_data[j]) >> 6);
                data[sampleIndex + 1] = (Int16)((((UInt16)short_data[j] & 0x03F) << 4) | (((UInt16)short_data[j + 1]) >> 12));
                data[sampleIndex + 2] = (Int16)((((UInt16)short_data[j + 1]) >> 2 & 0x03ff));
                data[sampleIndex + 3] = (Int16)((((UInt16)short_data[j + 1] & 0x03) << 8) | (((UInt16)short_data[j + 2]) >> 8));
                data[sampleIndex + 4] = (Int16)((((UInt16)short_data[j + 2] & 0x00ff) << 2) | (((UInt16)short_data[j + 3]) >> 14));
                data[sampleIndex + 5] = (Int16)((((UInt16)short_data[j + 3]) >> 4) & 0x3ff);
                data[sampleIndex + 6] = (Int16)((((UInt16)short_data[j + 3] & 0xf) << 6) | (((UInt16)short_data[j + 4]) >> 10));
                data[sampleIndex + 7] = (Int16)((UInt16)short_data[j + 4] & 0x3ff);

                // 音压成上方异常数值处理
                for (int x = 0; x < 8; x++)
                {
                    // Sign-extend: values 512 to 1023 are 10-bit negatives. Example: 1023 becomes
                    // -1.
                    if (data[sampleIndex + x] > 511)
                    {
                        data[sampleIndex + x] = (Int16)(data[sampleIndex + x] | 0xFC00);
                    }
                }
                j += 5;
            }
            return data;
        }
    }

    /// <summary>
    /// Packet layout in order: start flag, size, auto block, manual block, then the wave. Each
    /// position follows from the previous one plus its length.
    /// </summary>
    public class A1207PacketParser : ParserBase
    {
        /// <summary>
        /// Generaly start flag is 0x42 0x5c 0x54 0x5c 0xff 0xff
        /// </summary>
        public int StartFlag_len { get; private set; } = 6;
        /// <summary>
        /// Generaly size flag is 2 bytes
        /// </summary>
        public int SizeSize_len { get; private set; } = 2;
        /// <summary>
        /// Generaly size of auto parameters strucrure 106
        /// </summary>
        public int AutoBytes_len { get; private set; } = 212;
        /// <summary>
        /// Generaly size of manual parameters strucrure 10
        /// </summary>
        public int ManualBytes_len { get; private set; } = 20;

        public A1207PacketParser()
        {
            _StartFlagParser = new StartFlagParser();
            _PacketSizeParser = new PacketSizeParser();
            _AutoParametersParser = new AutoParametersParser();
            _ManualParametersParser = new ManualParametersParser();
            _Vector10BitParser = new Vector10BitParser();

            // Must run after all parsers exist and whenever a length changes, since the parsers
            // keep their own copies of positions.
            UpdateParameters();
        }

        StartFlagParser _StartFlagParser;
        PacketSizeParser _PacketSizeParser;
        AutoParametersParser _AutoParametersParser;
        ManualParametersParser _ManualParametersParser;
        Vector10BitParser _Vector10BitParser;

        /// <summary>
        /// Update parameters of current packet
        /// </summary>
        public void UpdateParameters()
        {
            _StartFlagParser.StartPosition = StartFlag_pos;
            _StartFlagParser.Length = StartFlag_len;
            _PacketSizeParser.StartPosition = SizeSize_pos;
            _PacketSizeParser.Length = SizeSize_len;
            _AutoParametersParser.StartPosition = AutoBytes_pos;
            _AutoParametersParser.Length = AutoBytes_len;
            _ManualParametersParser.StartPosition = ManualBytes_pos;
            _ManualParametersParser.Length = ManualBytes_len;
            _Vector10BitParser.StartPosition = VectorBytes_pos;
            _Vector10BitParser.Length = VectorBytes_len;
        }

        /// <summary>
        /// Position of start flag
        /// </summary>
        public int StartFlag_pos { get; private set; }
        /// <summary>
        /// Position of size
        /// </summary>
        public int SizeSize_pos { get { return StartFlag_pos + StartFlag_len; } }
        /// <summary>
        /// Position of auto parameters
        /// </summary>
        public int AutoBytes_pos { get { return SizeSize_pos + SizeSize_len; } }
        /// <summary>
        /// Position of manual parameters
        /// </summary>
        public int ManualBytes_pos { get { return AutoBytes_pos + AutoBytes_len; } }
        /// <summary>
        /// Position of wave
        /// </summary>
        public int VectorBytes_pos { get { return ManualBytes_pos + ManualBytes_len; } }
        /// <summary>
        /// Length of wave
        /// </summary>
        public int VectorBytes_len { get; private set; }

        /// <summary>
        /// Decode array of bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public Packet Decode(byte[] bytes)
        {
            var newPacket = new Packet(bytes);

            var packetLen = newPacket.Size = _PacketSizeParser.Parse(bytes);
            // The size field is treated as the total packet length, so the wave length is what
            // remains after the header and both blocks.
            var vecLen = packetLen - VectorBytes_pos;
            newPacket.Automatic = _AutoParametersParser.Parse(bytes);
            newPacket.Manual = _ManualParametersParser.Parse(bytes);

            // The wave is decoded only when B-Scan is off. With B-Scan on, Vector stays unset.
            if (newPacket.Manual.BScan != 1)//If the received packet has no BScan mode, then wave vector preesnt
            {
                // This changes the shared parser, so the length carries over to the next Decode
                // until it is set again.
                _Vector10BitParser.Length = vecLen;
                newPacket.Vector = _Vector10BitParser.Parse(bytes);
            }
            else
            {
                System.Diagnostics.Trace.TraceError("B-Scan is not supported");
            }

            // Packet is built from the raw bytes first, then its fields are filled in.
            newPacket.SetStartFlag(_StartFlagParser.Parse(bytes));

            return newPacket;
        }
    }
}
