/*
 * Opens an insecure RFCOMM socket to a Bluetooth device using the standard Serial Port Profile
 * UUID, reads its data on a BackgroundWorker, and reports each event to a MeasureHandler as an
 * Android message. Connect resolves the device and queues PerformConnect on the thread pool.
 * PerformConnect stops any earlier session, tries to connect, and hands the open socket to
 * Communicate. Communicate starts the worker running PerformCommunication, whose loop feeds bytes
 * to the base Read. The base calls HandleFullPacketReceived when it has a whole packet. Connect,
 * Start, Stop and Dispose are synchronized on the instance, so they never overlap one another.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

using Android.Runtime;
using Android.Bluetooth;

using CoreLibrary.Utils;

using A1207Shared;

using GaugeMonitor.Utils;

using Java.IO;
using Java.Lang;
using Java.Util;

namespace GaugeMonitor.Classes
{
    public class AndroidMeasureService : MeasureService
    {
        /// <summary>
        /// The worker can be cancelled but reports no progress. Its DoWork handler is attached
        /// later by Communicate, not here.
        /// </summary>
        public AndroidMeasureService(MeasureHandler handler)
        {
            Handler = handler;
            Adapter = BluetoothAdapter.DefaultAdapter;

            _worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = false };
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Connect(string address)
        {
            // An empty or null address is ignored. Start uses Device?.Address, so a Start before
            // any Connect does nothing.
            if (string.IsNullOrEmpty(address))
                return;

            Device = Adapter.GetRemoteDevice(address);
            
            // Connecting runs on a pool thread because socket.Connect blocks. The state argument
            // is not read by PerformConnect.
            ThreadPool.QueueUserWorkItem(PerformConnect, this);
        }

        public override bool IsConnectedTo(string address)
        {
            // This checks only the device last passed to Connect, not whether the socket is still
            // open.
            return Device != null && address == Device.Address;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Start()
        {
            base.Start();
            // With no open socket this reconnects. Otherwise it restarts reading on the existing
            // socket, and Communicate returns early if State is already Connected.
            if (Socket == null || !Socket.IsConnected)
                Connect(Device?.Address);
            else
                Communicate(Socket);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Stop(bool force = false)
        {
            // State is reset first, so Write drops buffers from this point on.
            State = MeasureServiceState.None;
            
            // Unhook the handler so the next Communicate does not add it a second time, also when
            // the reading loop has already ended by itself.
            _worker.DoWork -= WorkerOnDoWork;
            if (_worker.IsBusy)
            {
                // CancelAsync only sets a flag. The reading loop checks it at the top of each
                // pass.
                _worker.CancelAsync();
            }

            if (force)
                CloseSocket();

            base.Stop(force);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Dispose()
        {
            base.Dispose();
            _worker.Dispose();
        }

        protected override void Write(byte[] buffer)
        {
            // Buffers are dropped silently unless connected with an open socket. A successful
            // write is echoed to the handler as MESSAGE_WRITE, and an IOException is only logged.
            if (State != MeasureServiceState.Connected)
                return;

            if (Socket == null || !Socket.IsConnected)
                return;

            try
            {
                Socket.OutputStream.Write(buffer, 0, buffer.Length);
                
                Handler.ObtainMessage(MeasureHandler.MESSAGE_WRITE, -1, -1, buffer)
                    .SendToTarget();
            }
            catch (IOException e)
            {
                Log.Debug(e.Message);
            }
        }

        protected override void HandleFullPacketReceived(byte[] buffer)
        {
            // The packet goes to the UI as MESSAGE_READ, then the base DoReceive continues the
            // exchange.
            Handler.ObtainMessage(MeasureHandler.MESSAGE_READ, -1, -1, buffer)
                .SendToTarget();

            DoReceive();
        }

        protected void Communicate(BluetoothSocket socket)
        {
            // The socket must be open and the service not yet Connected.
            if (socket == null || !socket.IsConnected || State == MeasureServiceState.Connected)
                return;

            Socket = socket;

            // The handler is added only while the worker is idle, and Stop removes it, so each run
            // has exactly one handler. If the worker is busy, only the Socket field changes.
            if (!_worker.IsBusy)
            {
                _worker.DoWork += WorkerOnDoWork;
                _worker.RunWorkerAsync();
            }
        }

        protected void CloseSocket()
        {
            try
            {
                if (Socket != null)
                {
                    if (Socket.IsConnected)
                        Socket.Close();

                    // The field is cleared even when the socket was already disconnected, so Start
                    // will reconnect.
                    Socket = null;
                }
            }
            catch (IOException e)
            {
                Log.Debug(e.Message);
            }
        }

        protected override void ConnectionFailed()
        {
            base.ConnectionFailed();
            
            Handler.ObtainMessage(MeasureHandler.MESSAGE_TOAST_FAILED)
                .SendToTarget();
        }

        protected override void ConnectionLost()
        {
            base.ConnectionLost();
            
            Handler.ObtainMessage(MeasureHandler.MESSAGE_TOAST_LOST)
                .SendToTarget();
        }

        protected override bool BeforeCommunicate()
        {
            // The device address is announced only when the base agrees, but true is returned
            // either way, so PerformCommunication always enters its loop.
            if (base.BeforeCommunicate())
                Handler.ObtainMessage(MeasureHandler.MESSAGE_DEVICE, Device.Address)
                    .SendToTarget();
            
            return true;
        }

        private void PerformCommunication()
        {
            var stream = Socket.InputStream;
            var packet = new byte[PacketSize];

            // Any Bluetooth discovery still running is stopped before reading.
            Adapter.CancelDiscovery();

            if (!BeforeCommunicate())
                return;

            // The loop ends on cancellation, on the adapter being turned off, or on an
            // IOException, which counts as a lost connection. Other Java exceptions are logged and
            // the loop keeps reading.
            while (true)
            {
                if (_worker.CancellationPending || !Adapter.IsEnabled)
                    break;
                try
                {
                    if (stream.CanRead)
                    {
                        // The same buffer is reused each pass. Only the first length bytes are
                        // new.
                        var length = stream.Read(packet, 0, packet.Length);
                        Read(packet, length);
                    }
                }
                catch (IOException)
                {
                    ConnectionLost();
                    break;
                }
                catch (Java.Lang.Exception e)
                {
                    Log.Debug(e.Message);
                }
            }

            // This runs after every loop exit, including a lost connection.
            AfterCommunicate();
        }

        private void PerformConnect(object data)
        {
            BluetoothSocket socket;
            var currentTries = 0;

            // Stop(true) closes any previous socket and cancels the previous reader before a new
            // attempt.
            Stop(true);

            if (!BeforeConnect())
                return;

            Adapter.CancelDiscovery();
            
            try
            {
                socket = Device.CreateInsecureRfcommSocketToServiceRecord(Uuid);
            }
            catch (IOException ioe)
            {
                ConnectionFailed();
                Log.Debug(ioe.Message);
                return;
            }

            // With _maxConnectionTries at 1 there is one attempt. On the first failure
            // currentTries becomes 1, and the next pass closes the socket and calls
            // ConnectionFailed. If the adapter is disabled, the socket is closed without a failure
            // report.
            while (true)
            {
                if (!Adapter.IsEnabled)
                {
                    socket.Close();
                    return;
                }

                if (currentTries >= _maxConnectionTries)
                {
                    socket.Close();
                    ConnectionFailed();
                    return;
                }

                try
                {
                    socket.Connect();
                    break;
                }
                catch (IOException)
                {
                    currentTries++;
                }
            }

            Communicate(socket);
        }

        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            PerformCommunication();
        }

        /// <summary>
        /// This is the standard Serial Port Profile service UUID.
        /// </summary>
        protected static UUID Uuid = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        protected MeasureHandler Handler;

        protected BluetoothAdapter Adapter;
        protected BluetoothSocket Socket;
        protected BluetoothDevice Device;

        private readonly BackgroundWorker _worker;
        /// <summary>
        /// This is the number of socket.Connect attempts before ConnectionFailed is reported.
        /// </summary>
        private readonly int _maxConnectionTries = 1;
    }
}
