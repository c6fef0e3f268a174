// Stand-in for Android.Bluetooth: the phone's one adapter (on or off, bonded devices, discovery
// with its broadcasts), remote devices registered by the phone (bonding answered with a pairing
// request and checked against the device's PIN), and RFCOMM sockets whose streams are a byte pipe
// to the remote device. A failed connect or a broken pipe throws Java.IO.IOException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Java.Util;

namespace Android.Bluetooth
{
	public enum State
	{
		Off = 10,
		TurningOn = 11,
		On = 12,
		TurningOff = 13
	}

	public enum Bond
	{
		None = 10,
		Bonding = 11,
		Bonded = 12
	}

	/// <summary>A device in the phone's range, as the phone registers it (the simulated gauge).</summary>
	internal interface IRemoteDevice
	{
		string Name { get; }
		string Address { get; }
		string Pin { get; }
		/// <summary>Switched on, so it answers a scan.</summary>
		bool IsOn { get; }
		bool Connect(Action<byte[]> send);
		void Receive(byte[] data, int offset, int count);
		void Disconnect();
		event Action Dropped;
	}

	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
		public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
		public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
		public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
		public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
		public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

		internal static readonly BluetoothAdapter Instance = new BluetoothAdapter();

		readonly Dictionary<string, BluetoothDevice> _devices = new Dictionary<string, BluetoothDevice>();
		bool _enabled = true;
		int _discovery;
		// Numbers every scan, so a cancelled or old scan's thread never takes a later scan for its own.
		int _scans;

		public static BluetoothAdapter DefaultAdapter => Instance;

		/// <summary>The discovery time, in ms, after which a scan ends by itself.</summary>
		internal static int DiscoveryTime { get; set; } = 1500;

		public string Name => "Phone";

		public string Address => "02:00:00:00:00:00";

		public bool IsEnabled
		{
			get
			{
				lock (_devices)
					return _enabled;
			}
		}

		public State State => IsEnabled ? State.On : State.Off;

		public bool IsDiscovering
		{
			get
			{
				lock (_devices)
					return _discovery != 0;
			}
		}

		/// <summary>A new phone: the old process's links are gone, no devices known, the radio on.</summary>
		internal void Reset()
		{
			List<BluetoothDevice> devices;
			lock (_devices)
				devices = _devices.Values.ToList();
			foreach (var device in devices)
				device.DropSockets();
			lock (_devices)
			{
				_devices.Clear();
				_enabled = true;
				_discovery = 0;
			}
		}

		/// <summary>Switches the radio (the phone's `bt on/off`); an off radio drops every link.</summary>
		internal void SetEnabled(bool enabled)
		{
			List<BluetoothDevice> devices;
			lock (_devices)
			{
				if (_enabled == enabled)
					return;
				_enabled = enabled;
				_discovery = 0;
				devices = _devices.Values.ToList();
			}
			if (!enabled)
				foreach (var device in devices)
					device.DropSockets();
			var intent = new Intent(ActionStateChanged);
			intent.PutExtra(ExtraState, (int)(enabled ? State.On : State.Off));
			intent.PutExtra(ExtraPreviousState, (int)(enabled ? State.Off : State.On));
			ActivityThread.Broadcasts.Send(intent);
		}

		public bool Enable()
		{
			SetEnabled(true);
			return true;
		}

		internal BluetoothDevice Register(IRemoteDevice remote, bool bonded)
		{
			lock (_devices)
			{
				var device = new BluetoothDevice(remote.Address, remote) { BondState = bonded ? Bond.Bonded : Bond.None };
				_devices[remote.Address] = device;
				return device;
			}
		}

		public ICollection<BluetoothDevice> BondedDevices
		{
			get
			{
				lock (_devices)
					return _enabled ? _devices.Values.Where(d => d.BondState == Bond.Bonded).ToList() : new List<BluetoothDevice>();
			}
		}

		public static bool CheckBluetoothAddress(string address) => address != null && Regex.IsMatch(address, "^([0-9A-F]{2}:){5}[0-9A-F]{2}$");

		/// <summary>The device with that address, known to the phone or not.</summary>
		public BluetoothDevice GetRemoteDevice(string address)
		{
			if (!CheckBluetoothAddress(address))
				throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
			lock (_devices)
			{
				if (!_devices.TryGetValue(address, out var device))
					_devices[address] = device = new BluetoothDevice(address, null);
				return device;
			}
		}

		/// <summary>Starts a scan: each device in range is found, then the scan finishes.</summary>
		public bool StartDiscovery()
		{
			int scan;
			List<BluetoothDevice> found;
			lock (_devices)
			{
				if (!_enabled)
					return false;
				scan = _discovery = ++_scans;
				found = _devices.Values.Where(d => d.Remote != null && d.Remote.IsOn).ToList();
			}
			ActivityThread.Broadcasts.Send(new Intent(ActionDiscoveryStarted));
			ThreadPool.QueueUserWorkItem(_ =>
			{
				foreach (var device in found)
				{
					Thread.Sleep(DiscoveryTime / (found.Count + 1));
					lock (_devices)
						if (_discovery != scan)
							return;
					var intent = new Intent(BluetoothDevice.ActionFound);
					intent.PutExtra(BluetoothDevice.ExtraDevice, device);
					ActivityThread.Broadcasts.Send(intent);
				}
				Thread.Sleep(DiscoveryTime / (found.Count + 1));
				lock (_devices)
				{
					if (_discovery != scan)
						return;
					_discovery = 0;
				}
				ActivityThread.Broadcasts.Send(new Intent(ActionDiscoveryFinished));
			});
			return true;
		}

		public bool CancelDiscovery()
		{
			lock (_devices)
			{
				if (_discovery == 0)
					return true;
				_discovery = 0;
			}
			ActivityThread.Broadcasts.Send(new Intent(ActionDiscoveryFinished));
			return true;
		}
	}

	public sealed class BluetoothDevice : Java.Lang.Object, OS.IParcelable
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ActionPairingRequest = "android.bluetooth.device.action.PAIRING_REQUEST";
		public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
		public const string ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE";
		public const string ExtraPairingVariant = "android.bluetooth.device.extra.PAIRING_VARIANT";

		readonly List<BluetoothSocket> _sockets = new List<BluetoothSocket>();
		Bond _bondState = Bond.None;

		internal BluetoothDevice(string address, IRemoteDevice remote)
		{
			Address = address;
			Remote = remote;
		}

		internal IRemoteDevice Remote { get; }

		public string Address { get; }

		public string Name => Remote?.Name;

		public Bond BondState
		{
			get
			{
				lock (_sockets)
					return _bondState;
			}
			internal set
			{
				Bond old;
				lock (_sockets)
				{
					old = _bondState;
					_bondState = value;
				}
				if (old != value && ActivityThread.Application != null)
				{
					var intent = new Intent(ActionBondStateChanged);
					intent.PutExtra(ExtraDevice, this);
					intent.PutExtra(ExtraBondState, (int)value);
					intent.PutExtra(ExtraPreviousBondState, (int)old);
					ActivityThread.Broadcasts.Send(intent);
				}
			}
		}

		/// <summary>Starts bonding: the phone broadcasts a pairing request that SetPin answers.</summary>
		public bool CreateBond()
		{
			if (!BluetoothAdapter.Instance.IsEnabled || BondState != Bond.None)
				return false;
			BondState = Bond.Bonding;
			var intent = new Intent(ActionPairingRequest);
			intent.PutExtra(ExtraDevice, this);
			intent.PutExtra(ExtraPairingVariant, 0);
			ActivityThread.Broadcasts.Send(intent);
			// A device out of range never answers; the bonding then fails after a while.
			ActivityThread.Post(() =>
			{
				if (BondState == Bond.Bonding)
					BondState = Bond.None;
			}, 12000);
			return true;
		}

		/// <summary>Answers the pairing request: the right PIN bonds the device.</summary>
		public bool SetPin(byte[] pin)
		{
			if (BondState != Bond.Bonding || Remote == null)
				return false;
			BondState = System.Text.Encoding.ASCII.GetString(pin) == Remote.Pin ? Bond.Bonded : Bond.None;
			return BondState == Bond.Bonded;
		}

		/// <summary>Hidden API the app reaches by reflection (Class.GetMethod("removeBond")).</summary>
		internal bool RemoveBond()
		{
			BondState = Bond.None;
			return true;
		}

		public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(UUID uuid) => CreateSocket();

		BluetoothSocket CreateSocket()
		{
			var socket = new BluetoothSocket(this);
			lock (_sockets)
				_sockets.Add(socket);
			return socket;
		}

		internal void DropSockets()
		{
			List<BluetoothSocket> sockets;
			lock (_sockets)
				sockets = _sockets.ToList();
			foreach (var socket in sockets)
				socket.Drop();
		}

		public int DescribeContents() => 0;

		public void WriteToParcel(OS.Parcel dest, OS.ParcelableWriteFlags flags)
		{
		}

		public override bool Equals(object obj) => obj is BluetoothDevice other && other.Address == Address;

		public override int GetHashCode() => Address.GetHashCode();

		public override string ToString() => Address;
	}

	/// <summary>An RFCOMM link: the input is a pipe the remote device fills, the output goes to it.</summary>
	public sealed class BluetoothSocket : Java.Lang.Object
	{
		readonly BluetoothDevice _device;
		readonly Pipe _input = new Pipe();
		bool _connected;
		bool _closed;

		internal BluetoothSocket(BluetoothDevice device)
		{
			_device = device;
			OutputStream = new Output(this);
		}

		public bool IsConnected => _connected && !_closed;

		public Stream InputStream => _input;

		public Stream OutputStream { get; }

		/// <summary>Connects to the device, which must be in range, switched on and the radio on.</summary>
		public void Connect()
		{
			if (_closed)
				throw new Java.IO.IOException("socket closed");
			Thread.Sleep(50);
			var remote = _device.Remote;
			if (!BluetoothAdapter.Instance.IsEnabled || remote == null || !remote.Connect(_input.Write))
				throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
			remote.Dropped += Drop;
			_connected = true;
		}

		public void Close()
		{
			if (_closed)
				return;
			_closed = true;
			if (_connected)
			{
				_device.Remote.Dropped -= Drop;
				_device.Remote.Disconnect();
			}
			_input.Close();
		}

		/// <summary>The link breaks (radio off, device off): the streams fail.</summary>
		internal void Drop()
		{
			if (_connected && !_closed)
			{
				_device.Remote.Dropped -= Drop;
				_device.Remote.Disconnect();
			}
			_connected = false;
			_input.Close();
		}

		sealed class Output : Stream
		{
			readonly BluetoothSocket _socket;

			public Output(BluetoothSocket socket)
			{
				_socket = socket;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				if (!_socket.IsConnected)
					throw new Java.IO.IOException("Broken pipe");
				_socket._device.Remote.Receive(buffer, offset, count);
			}

			public override void Flush()
			{
			}

			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
		}

		/// <summary>Bytes written by the device, read by the app; a read blocks until there are some.</summary>
		sealed class Pipe : Stream
		{
			const int Mtu = 990;

			readonly Queue<byte[]> _chunks = new Queue<byte[]>();
			byte[] _current;
			int _offset;
			bool _closed;

			public void Write(byte[] data)
			{
				lock (_chunks)
				{
					if (_closed)
						return;
					_chunks.Enqueue(data);
					Monitor.PulseAll(_chunks);
				}
			}

			public override void Close()
			{
				lock (_chunks)
				{
					_closed = true;
					Monitor.PulseAll(_chunks);
				}
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				lock (_chunks)
				{
					while (_current == null || _offset == _current.Length)
					{
						if (_chunks.Count > 0)
						{
							_current = _chunks.Dequeue();
							_offset = 0;
						}
						else if (_closed)
							throw new Java.IO.IOException("bt socket closed, read return: -1");
						else
							Monitor.Wait(_chunks);
					}
					// RFCOMM hands data on in frames of at most its MTU, so a read returns no more.
					var n = Math.Min(Math.Min(count, Mtu), _current.Length - _offset);
					Array.Copy(_current, _offset, buffer, offset, n);
					_offset += n;
					return n;
				}
			}

			public override bool CanRead => true;
			public override bool CanSeek => false;
			public override bool CanWrite => false;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override void Flush()
			{
			}
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
		}
	}
}

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid _value;

		UUID(Guid value)
		{
			_value = value;
		}

		public static UUID FromString(string name) => new UUID(Guid.Parse(name));

		public override string ToString() => _value.ToString();
	}
}
