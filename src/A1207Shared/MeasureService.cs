/*
 * Base for a device connection: subclasses supply Connect, IsConnectedTo and the byte-level Write,
 * and call Read with incoming bytes. Each public Set and Do method wraps its argument in a command
 * object whose bytes go straight to Write. Incoming bytes collect in a circular queue, and a
 * complete frame taken from it is passed to HandleFullPacketReceived. Start and Stop both empty
 * the queue, and Stop also resets CalibrationState. Connection failure or loss sets State to None
 * and forces Stop.
 */
using System;
using A1207Shared.RALNONO;
using A1207Shared.Algorithms;
using A1207Shared.Utils;

namespace A1207Shared
{
    public abstract class MeasureService : IDisposable
    {
        protected readonly CircularQueue<byte> Queue;

        public MeasureServiceState State { get; protected set; }
        public int PacketSize { get; protected set; }
        public CalibrationStatus CalibrationState { get; protected set; }

        protected MeasureService()
        {
            // Capacity is 1048576 bytes, that is 1024 × 1024.
            Queue = new CircularQueue<byte>(1048576);
            PacketSize = 12550;
            State = MeasureServiceState.None;
            CalibrationState = CalibrationStatus.None;
        }

        public abstract void Connect(string address);
        public abstract bool IsConnectedTo(string address);

        public void SetSpeed(short speed)
        {
            var cmd = new SetSpeed(speed);
            SendCommand(cmd);
        }

        public void SetGain(sbyte gain)
        {
            var cmd = new SetGain(gain);
            SendCommand(cmd);
        }

        public void SetMetric(byte metric)
        {
            var cmd = new SetMetric(metric);
            SendCommand(cmd);
        }

        public void SetEvent(byte @event)
        {
            var cmd = new SetEvent(@event);
            SendCommand(cmd);
        }

        public void SetSel(byte sel)
        {
            var cmd = new SetSel(sel);
            SendCommand(cmd);
        }

        public void SetPacketSize(short packetSize)
        {
            var cmd = new SetPacketSize(packetSize);
            SendCommand(cmd);
        }

        public void SetBScan(byte bscan)
        {
            var cmd = new SetBScan(bscan);
            SendCommand(cmd);
        }

        public void SetFrequency(short frequency)
        {
            var cmd = new SetFrequency(frequency);
            SendCommand(cmd);
        }

        public void DoNoise()
        {
            var cmd = new DoNoise();
            SendCommand(cmd);
        }

        public void DoCalibration()
        {
            var cmd = new DoCalibration();
            SendCommand(cmd);
        }

        public void DoReceive()
        {
            var cmd = new DoReceive();
            SendCommand(cmd);
        }

        public virtual void Start()
        {
            Queue.Clean();
        }

        public virtual void Stop(bool force = false)
        {
            Queue.Clean();
            CalibrationState = CalibrationStatus.None;
        }

        public virtual void Dispose()
        {
            Stop(true);
        }

        /// <summary>
        /// Only the sign of Automatic.Delay matters: 0 gives Waiting, a positive value Ok, and a
        /// negative one Failed.
        /// </summary>
        public void ProcessCalibrationState(Packet packet)
        {
            var delay = packet.Automatic.Delay;
            if (delay == 0)
            {
                CalibrationState = CalibrationStatus.Waiting;
            }
            else if (delay > 0)
            {
                CalibrationState = CalibrationStatus.Ok;
            }
            else
            {
                CalibrationState = CalibrationStatus.Failed;
            }
        }

        protected abstract void Write(byte[] buffer);

        protected abstract void HandleFullPacketReceived(byte[] buffer);

        /// <summary>
        /// Обработка данных полученных с устройства
        /// </summary>
        protected void Read(byte[] buffer, int length)
        {

            if (length <= 0)
            {
                return;
            }

            // Only the first length bytes are copied, because the caller's buffer can be larger
            // than what arrived this time.
            var tempBuffer = new byte[length];
            Buffer.BlockCopy(buffer, 0, tempBuffer, 0, length);

            Queue.Enqueue(tempBuffer);
            // The frame length is read from two bytes at offset 6 of the queued data and decoded
            // by BitConverter.ToInt16 in the machine's byte order. That many bytes are then
            // dequeued.
            var sizeDataCorrect = Queue.Read(6, 2, out var sizeData); 
            var dataLen = BitConverter.ToInt16(sizeData, 0);
            var data = Queue.Dequeue(dataLen);
            // Nothing is handled unless the size read succeeded and Dequeue returned data.
            if (sizeDataCorrect && data != null)
            {
                HandleFullPacketReceived(data);
            }
        }

        protected virtual void ConnectionFailed()
        {
            State = MeasureServiceState.None;
            Stop(true);
        }

        protected virtual void ConnectionLost()
        {
            State = MeasureServiceState.None;
            Stop(true);
        }

        protected void SendCommand(IBTCommand command)
        {
            var buffer = command.GetBytes();
            Write(buffer);
        }

        /// <summary>
        /// Hooks for subclasses around a connection; the base versions only move State to
        /// Connecting, Connected or None and return true.
        /// </summary>
        protected virtual bool BeforeConnect()
        {
            State = MeasureServiceState.Connecting;
            return true;
        }

        protected virtual bool BeforeCommunicate()
        {
            State = MeasureServiceState.Connected;
            return true;
        }

        protected virtual void AfterCommunicate()
        {
            State = MeasureServiceState.None;
        }
    }
}
