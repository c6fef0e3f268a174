using System;
using System.Text;

namespace A1207Shared.RALNONO
{
    /// <summary>
    /// Structure of set command
    /// </summary>
    public abstract class SetCommand : IPrefix
    {
        /// <summary>
        /// Convert command to bytes
        /// </summary>
        /// <returns></returns>
        public abstract byte[] GetBytes();
        /// <summary>
        /// Return prefix of command
        /// </summary>
        public char Prefix { get { return 'S'; } }

        /// <summary>
        /// Return string of bytes array
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] ba)
        {
            // Gives hyphen-separated hex, for example "53-47-05" for SG5. It is used only by
            // ToString.
            return BitConverter.ToString(ba);
        }
    }

    /// <summary>
    /// Structure of do command
    /// </summary>
    public abstract class DoCommand : IPrefix
    {
        /// <summary>
        /// Return prefix of command
        /// </summary>
        public char Prefix { get { return 'D'; } }
    }

    /// <summary>
    /// Base class for do commands (with no parameters)
    /// </summary>
    public abstract class DoBase : DoCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // A do command is two ASCII bytes, prefix then suffix, with no payload. Example:
            // DoNoise sends "DN".
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix) };
        }

        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public abstract char Suffix { get; }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}", Prefix, Suffix);
        }
    }

    /// <summary>
    /// Command for set up speed
    /// </summary>
    public class SetSpeed : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'S'; } }

        /// <summary>
        /// Sped value
        /// </summary>
        short Speed { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="speed"></param>
        public SetSpeed(short speed)
        {
            Speed = speed;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            var ba = BitConverter.GetBytes(Speed);
            // Sent big-endian: high byte first. On a little-endian host ba[1] is the high byte, so
            // swapping the indices would reverse the value on the wire. Example: speed 1000
            // (0x03E8) gives 53 53 03 E8.
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), ba[1], ba[0] };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The order here is Suffix then Prefix with a backslash, unlike the other commands'
            // Prefix Suffix Value. This text is for display only and is not sent.
            return string.Format("{0}{1}\\{2} ({3})", Suffix, Prefix, Speed, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up gain
    /// </summary>
    public class SetGain : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'G'; } }

        /// <summary>
        /// Gain value
        /// </summary>
        sbyte Gain { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gain"></param>
        public SetGain(sbyte gain)
        {
            Gain = gain;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // The sbyte is reinterpreted as its two's-complement byte: -1 is sent as 0xFF.
            // Convert.ToByte on the sbyte itself would throw for negative gains.
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), (byte)Gain };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, Gain, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up metric
    /// (units of measurement)
    /// </summary>
    public class SetMetric : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'M'; } }

        /// <summary>
        /// Metric value: 
        /// 0 - Inch
        /// 1 - MM
        /// </summary>
        byte Metric { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="metric"></param>
        public SetMetric(byte metric)
        {
            // Values above 1 are only logged and still sent as they are.
            if (metric > 1)
                System.Diagnostics.Trace.TraceWarning(string.Format("A1207.Command.SetMetric: invalid metric ({0})", metric));
            Metric = metric;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), Metric };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, Metric, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up Event
    /// </summary>
    public class SetEvent : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'E'; } }

        /// <summary>
        /// Event value
        /// </summary>
        byte Event { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="event"></param>
        public SetEvent(byte @event)
        {
            Event = @event;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), Event };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, Event, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up Sel parameter
    /// </summary>
    public class SetSel : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'L'; } }

        /// <summary>
        /// Sel value
        /// </summary>
        byte Sel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sel"></param>
        public SetSel(byte sel)
        {
            // As with SetMetric, an out-of-range value is logged but not rejected.
            if (sel > 1)
                System.Diagnostics.Trace.TraceWarning(string.Format("A1207.Commands.SetSel: invalid value ({0})", sel));

            Sel = sel;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), Sel };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, Sel, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up PacketSize parameter
    /// </summary>
    public class SetPacketSize : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'Z'; } }

        /// <summary>
        /// PacketSize value
        /// </summary>
        short PacketSize { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="packetSize"></param>
        public SetPacketSize(short packetSize)
        {
            // The accepted window is 257 to 2156 inclusive. Values outside it still get stored and
            // sent.
            if (packetSize <= 256 || packetSize > 2156)
                System.Diagnostics.Trace.TraceWarning(string.Format("A1207.Commands.SetPacketSize: packet size ({0}) is out of valid range", packetSize));

            PacketSize = packetSize;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            var ba = BitConverter.GetBytes(PacketSize);
            // Big-endian on the wire, like SetSpeed.
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), ba[1], ba[0] };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, PacketSize, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up BScan parameter
    /// </summary>
    public class SetBScan : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'B'; } }

        /// <summary>
        /// BScan value
        /// </summary>
        byte BScan { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bscan"></param>
        public SetBScan(byte bscan)
        {
            BScan = bscan;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // BScan is already a byte, so it goes in as is; any value 0 to 255 is sent.
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), BScan };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, BScan, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Command for set up frequency
    /// </summary>
    public class SetFrequency : SetCommand, IBTCommand, ISuffix
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public char Suffix { get { return 'F'; } }

        /// <summary>
        /// Frequency value
        /// </summary>
        short Frequency { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frequency"></param>
        public SetFrequency(short frequency)
        {
            Frequency = frequency;
        }

        /// <summary>
        /// Convert command to inner format
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            var ba = BitConverter.GetBytes(Frequency);
            // Big-endian on the wire, like SetSpeed.
            return new byte[] { Convert.ToByte(Prefix), Convert.ToByte(Suffix), ba[1], ba[0] };
        }

        /// <summary>
        /// Represent command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}{1}{2} ({3})", Prefix, Suffix, Frequency, ByteArrayToString(GetBytes()));
        }
    }

    /// <summary>
    /// Auto Calibration command
    /// </summary>
    public class DoNoise : DoBase
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public override char Suffix { get { return 'N'; } }
    }

    /// <summary>
    /// Return calibration status command
    /// Send D\C to exit
    /// </summary>
    public class DoCalibration : DoBase
    { 
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public override char Suffix { get { return 'C'; } }
    }

    /// <summary>
    /// Request to receive parameters
    /// </summary>
    public class DoReceive: DoBase
    {
        /// <summary>
        /// Get single-instruction model command
        /// </summary>
        public override char Suffix { get { return 'R'; } }
    }
}
