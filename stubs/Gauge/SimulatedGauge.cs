// Stand-in for the A1207 ultrasonic thickness gauge on Bluetooth: simulates the device that speaks
// PROTOCOL.md (commands in, one packet per DR out).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Gauge
{
    /// <summary>
    /// Simulated A1207 gauge. It parses the app's commands, keeps the state they set and answers
    /// each DR with one packet computed from that state and the simulated material.
    /// </summary>
    public class SimulatedGauge
    {
        /// <summary>
        /// Packets with PEPDelay 0 (calibration waiting) sent after a DC.
        /// </summary>
        const int CalibrationPackets = 5;

        readonly object _sync = new object();
        readonly object _sendGate = new object();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly List<string> _received = new List<string>();
        readonly List<byte> _input = new List<byte>();
        readonly Queue<long> _due = new Queue<long>();

        string _pin = "0000";
        bool _isOn = true;
        bool _calibrates = true;
        double _thickness = 10.0;
        double _velocity = 5920;
        bool _contact = true;
        int _battery = 80;
        int _interval = 100;

        int _speed = 5920;
        int _gain = 10;
        int _metric = 1;
        int _sel;
        int _event;
        int _packetSize = GaugePacket.Size;
        int _bscan;
        int _frequency = 500;
        int _delay = 2500;
        int _calibrationLeft;

        bool _connected;
        int _generation;
        Action<byte[]> _send;

        /// <param name="name">Bluetooth name, e.g. "A1207:12345"</param>
        /// <param name="address">MAC address, e.g. "00:11:22:AA:BB:CC"</param>
        public SimulatedGauge(string name, string address)
        {
            Name = name;
            Address = address;
        }

        /// <summary>
        /// Raised when the gauge is switched off while connected, so the link can be broken.
        /// </summary>
        public event Action Dropped;

        public string Name { get; }

        public string Address { get; }

        /// <summary>
        /// Pairing PIN.
        /// </summary>
        public string Pin
        {
            get { lock (_sync) return _pin; }
            set { lock (_sync) _pin = value; }
        }

        /// <summary>
        /// An off gauge refuses connections; switching it off while connected drops the link.
        /// </summary>
        public bool IsOn
        {
            get { lock (_sync) return _isOn; }
            set
            {
                bool dropped;
                lock (_sync)
                {
                    _isOn = value;
                    dropped = !value && DisconnectLocked();
                }
                if (dropped)
                {
                    WaitForSend();
                    Dropped?.Invoke();
                }
            }
        }

        /// <summary>
        /// Whether the gauge answers a DC; a faulty one ignores it and keeps measuring.
        /// </summary>
        public bool Calibrates
        {
            get { lock (_sync) return _calibrates; }
            set { lock (_sync) _calibrates = value; }
        }

        /// <summary>
        /// Thickness of the simulated material, mm.
        /// </summary>
        public double Thickness
        {
            get { lock (_sync) return _thickness; }
            set { lock (_sync) _thickness = value; }
        }

        /// <summary>
        /// True sound velocity of the material, m/s; it places the echoes.
        /// </summary>
        public double Velocity
        {
            get { lock (_sync) return _velocity; }
            set { lock (_sync) _velocity = value; }
        }

        /// <summary>
        /// Probe on the material. Without contact packets carry signal 0 and an all-zero vector.
        /// </summary>
        public bool Contact
        {
            get { lock (_sync) return _contact; }
            set { lock (_sync) _contact = value; }
        }

        /// <summary>
        /// Battery level, percent 0..100.
        /// </summary>
        public int Battery
        {
            get { lock (_sync) return _battery; }
            set { lock (_sync) _battery = value; }
        }

        /// <summary>
        /// Milliseconds between a DR (or the connection) and the packet that answers it.
        /// </summary>
        public int Interval
        {
            get { lock (_sync) return _interval; }
            set { lock (_sync) _interval = value; }
        }

        /// <summary>
        /// Sound velocity set by SS, m/s.
        /// </summary>
        public int Speed { get { lock (_sync) return _speed; } }

        /// <summary>
        /// Gain set by SG, dB.
        /// </summary>
        public int Gain { get { lock (_sync) return _gain; } }

        /// <summary>
        /// Unit set by SM: 0 inch, 1 mm.
        /// </summary>
        public int Metric { get { lock (_sync) return _metric; } }

        /// <summary>
        /// Mode set by SL: 1 manual, 0 auto.
        /// </summary>
        public int Sel { get { lock (_sync) return _sel; } }

        /// <summary>
        /// Event set by SE: 0 front edge, 1 max, 2 peak.
        /// </summary>
        public int Event { get { lock (_sync) return _event; } }

        /// <summary>
        /// Value of the last SZ; recorded only, packets stay 7920 bytes.
        /// </summary>
        public int PacketSize { get { lock (_sync) return _packetSize; } }

        /// <summary>
        /// Value of the last SB; recorded only, packets always carry bscan 0.
        /// </summary>
        public int BScan { get { lock (_sync) return _bscan; } }

        /// <summary>
        /// Frequency set by SF (100 = 1 MHz).
        /// </summary>
        public int Frequency { get { lock (_sync) return _frequency; } }

        /// <summary>
        /// Probe delay × 1000 in samples, reported as PEPDelay outside calibration.
        /// </summary>
        public int Delay { get { lock (_sync) return _delay; } }

        public bool IsConnected { get { lock (_sync) return _connected; } }

        /// <summary>
        /// Commands parsed so far, e.g. "SS 5920", "SG 10", "DR", "DC".
        /// </summary>
        public IReadOnlyList<string> Received { get { lock (_sync) return _received.ToArray(); } }

        /// <summary>
        /// The app's socket connects. Returns false when the gauge is off; otherwise the first
        /// packet follows unprompted after Interval ms.
        /// </summary>
        /// <param name="send">delivers bytes to the app</param>
        public bool Connect(Action<byte[]> send)
        {
            if (send == null)
            {
                throw new ArgumentNullException(nameof(send));
            }
            lock (_sync)
            {
                if (!_isOn)
                {
                    return false;
                }
                DisconnectLocked();
                _connected = true;
                _send = send;
                int generation = ++_generation;
                _due.Enqueue(_clock.ElapsedMilliseconds + _interval);
                var thread = new Thread(() => Run(generation))
                {
                    IsBackground = true,
                    Name = "Gauge " + Name
                };
                thread.Start();
            }
            return true;
        }

        /// <summary>
        /// The link is closed; nothing more is sent.
        /// </summary>
        public void Disconnect()
        {
            lock (_sync)
            {
                DisconnectLocked();
            }
            WaitForSend();
        }

        /// <summary>
        /// Bytes the app wrote. They may hold several commands or part of one; the rest is kept
        /// for the next call.
        /// </summary>
        public void Receive(byte[] data, int offset, int count)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (offset < 0 || count < 0 || offset + count > data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
            lock (_sync)
            {
                for (int i = 0; i < count; i++)
                {
                    _input.Add(data[offset + i]);
                }
                ParseLocked();
            }
        }

        /// <summary>
        /// One whole packet from the current state.
        /// </summary>
        public byte[] BuildPacket()
        {
            lock (_sync)
            {
                return BuildPacketLocked();
            }
        }

        /// <summary>
        /// Takes whole commands from the input: byte 0 is 'S' or 'D', byte 1 the suffix, which
        /// fixes the payload length (2 bytes for S/Z/F, 1 for G/M/E/L/B, none after 'D').
        /// </summary>
        void ParseLocked()
        {
            int pos = 0;
            while (pos < _input.Count)
            {
                byte prefix = _input[pos];
                if (prefix != 'S' && prefix != 'D')
                {
                    pos++;  // not a command start: skip
                    continue;
                }
                if (pos + 1 >= _input.Count)
                {
                    break;
                }
                char suffix = (char)_input[pos + 1];
                if (prefix == 'D')
                {
                    DoLocked(suffix);
                    pos += 2;
                    continue;
                }
                int length = PayloadLength(suffix);
                if (length < 0)
                {
                    pos++;  // unknown set command: its length is unknown, skip the 'S'
                    continue;
                }
                if (pos + 2 + length > _input.Count)
                {
                    break;
                }
                int value = length == 2
                    ? (short)(_input[pos + 2] << 8 | _input[pos + 3])
                    : _input[pos + 2];
                SetLocked(suffix, value);
                pos += 2 + length;
            }
            _input.RemoveRange(0, pos);
        }

        static int PayloadLength(char suffix)
        {
            switch (suffix)
            {
                case 'S':
                case 'Z':
                case 'F':
                    return 2;
                case 'G':
                case 'M':
                case 'E':
                case 'L':
                case 'B':
                    return 1;
                default:
                    return -1;
            }
        }

        void SetLocked(char suffix, int value)
        {
            switch (suffix)
            {
                case 'S': _speed = value; break;
                case 'G': value = (sbyte)value; _gain = value; break;
                case 'M': _metric = value; break;
                case 'E': _event = value; break;
                case 'L': _sel = value; break;
                case 'Z': _packetSize = value; break;
                case 'B': _bscan = value; break;
                case 'F': _frequency = value; break;
            }
            _received.Add("S" + suffix + " " + value);
        }

        void DoLocked(char suffix)
        {
            _received.Add("D" + suffix);
            if (suffix == 'C' && _calibrates)
            {
                _calibrationLeft = CalibrationPackets;
            }
            else if (suffix == 'R' && _connected)
            {
                _due.Enqueue(_clock.ElapsedMilliseconds + _interval);
                Monitor.PulseAll(_sync);
            }
        }

        byte[] BuildPacketLocked()
        {
            return GaugePacket.Build(new GaugePacket.Fields
            {
                Speed = _speed,
                Gain = _gain,
                Metric = _metric,
                Event = _event,
                Sel = _sel,
                Frequency = _frequency,
                PepDelay = _calibrationLeft > 0 ? 0 : _delay,
                Battery = _battery,
                Contact = _contact,
                Thickness = _thickness,
                Velocity = _velocity
            });
        }

        /// <summary>
        /// Sends the packets of one connection, each when it is due.
        /// </summary>
        void Run(int generation)
        {
            while (true)
            {
                byte[] packet;
                Action<byte[]> send;
                lock (_sync)
                {
                    while (true)
                    {
                        if (generation != _generation)
                        {
                            return;
                        }
                        if (_due.Count == 0)
                        {
                            Monitor.Wait(_sync);
                            continue;
                        }
                        long wait = _due.Peek() - _clock.ElapsedMilliseconds;
                        if (wait <= 0)
                        {
                            break;
                        }
                        Monitor.Wait(_sync, (int)Math.Min(wait, int.MaxValue));
                    }
                    _due.Dequeue();
                    packet = BuildPacketLocked();
                    if (_calibrationLeft > 0)
                    {
                        _calibrationLeft--;
                    }
                    send = _send;
                }
                lock (_sendGate)
                {
                    lock (_sync)
                    {
                        if (generation != _generation)
                        {
                            return;
                        }
                    }
                    try
                    {
                        send(packet);
                    }
                    catch (Exception)
                    {
                        // The link is broken: stop sending on it.
                        lock (_sync)
                        {
                            if (generation == _generation)
                            {
                                DisconnectLocked();
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the current connection, if any; returns whether there was one.
        /// </summary>
        bool DisconnectLocked()
        {
            if (!_connected)
            {
                return false;
            }
            _connected = false;
            _send = null;
            _generation++;
            _due.Clear();
            _input.Clear();
            Monitor.PulseAll(_sync);
            return true;
        }

        /// <summary>
        /// Waits (at most 1 s) for a packet being handed over to finish, so nothing arrives after
        /// the link is closed.
        /// </summary>
        void WaitForSend()
        {
            if (Monitor.TryEnter(_sendGate, 1000))
            {
                Monitor.Exit(_sendGate);
            }
        }
    }
}
