/*
 * Checks how the app finds, pairs and connects to simulated gauges, and the MeasureService rules
 * that sit under the connection. Each gauge is described by a string holding a name, a Bluetooth
 * address and flags such as bonded or off. app.Phone.Gauges exposes the simulated gauge, so a test
 * can read the commands it received or change its PIN. ConnectTests drive the Connectivity tab,
 * restarts on the same storage, Bluetooth switched off, and NFC tags. MeasureServiceTests feed raw
 * bytes to a MeasureService subclass to check packet framing, the circular byte queue and the
 * calibration state.
 */
using System.Linq;
using System.Text;
using A1207Shared;
using A1207Shared.RALNONO;
using Gauge;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>Connecting to a gauge: the Connectivity tab, reconnecting, Bluetooth off, NFC.</summary>
	public class ConnectTests
	{
		/// <summary>
		/// This gauge is not bonded, so a scan has to find it and it must be paired before it can
		/// connect.
		/// </summary>
		const string Unpaired = "A1207:10002,00:11:22:AA:BB:02";
		/// <summary>
		/// This gauge is bonded but flagged off, so any connection attempt fails.
		/// </summary>
		const string Off = "A1207:10003,00:11:22:AA:BB:03,bonded,off";

		static SimulatedGauge Gauge(App app, int index) => app.Phone.Gauges[index].Gauge;

		/// <summary>Lets time pass until no Bluetooth scan runs.</summary>
		static string ScanDone(App app, string what) => app.Until(() => !Android.Bluetooth.BluetoothAdapter.DefaultAdapter.IsDiscovering, what);

		[Fact]
		public void SearchPairAndConnectFromTheConnectivityTab()
		{
			var app = new App(null, Unpaired);
			// Nothing is listed at start because the gauge is not bonded.
			Assert.DoesNotContain("[0]", app.Screen);

			// The start-up scan is allowed to finish before the add button starts a new one.
			ScanDone(app, "the scan at start");
			app.Run("tap fab_add_device");
			app.Until("[0] tw_title=\"A1207\" tw_sub_title=\"10002\"");

			var screen = app.Connect();
			Assert.Contains("tw_status=\"Connected\"", screen);
			Assert.Equal("00:11:22:AA:BB:02", CoreLibrary.Settings.GetString("set_default_device"));
			Assert.Equal("00:11:22:AA:BB:02", CoreLibrary.Settings.GetString("set_connected_device"));
			var gauge = Gauge(app, 0);
			// Leaving out the DR requests, the first four commands after connecting are SL 0, SM
			// 1, speed 5920 and gain 0, in that order.
			Assert.Equal(new[] { "SL 0", "SM 1", "SS 5920", "SG 0" }, gauge.Received.Where(c => c != "DR").Take(4));

			app.Run("menu item_digit");
			app.Until("field_ascan_value TextView \"10.00\"");
			// The Digit tab requests readings with DR, and at least three have gone out by the
			// time 10.00 shows.
			Assert.True(gauge.Received.Count(c => c == "DR") >= 3);
		}

		[Fact]
		public void AGaugeThatIsOffFailsAndAPairedGaugeCanBeRemoved()
		{
			var app = new App(null, Off);

			app.Run("item list 0");
			var screen = app.Until("toast: \"" + Strings.Get("text_connect_failed") + "\"");
			// The failed connection leaves the Connectivity tab selected and stores no connected
			// device.
			Assert.Contains("*item_connectivity", screen);
			Assert.Equal("", CoreLibrary.Settings.GetString("set_connected_device"));

			// A long press starts an action mode with one item selected, and delete removes both
			// the list entry and the bonding.
			Assert.Contains("action mode: \"1 selected\" menu_delete", app.Run("longitem list 0"));
			screen = app.Run("menu menu_delete");
			Assert.DoesNotContain("[0]", screen);
			Assert.DoesNotContain("action mode", screen);
			Assert.Empty(Android.Bluetooth.BluetoothAdapter.DefaultAdapter.BondedDevices);
		}

		[Fact]
		public void AGaugeThatRefusesThePinLeavesTheScreenAnswering()
		{
			var app = new App(null, Unpaired);
			Gauge(app, 0).Pin = "1234";
			ScanDone(app, "the scan at start");
			app.Run("tap fab_add_device");
			app.Until("[0] tw_title=\"A1207\" tw_sub_title=\"10002\"");

			// The stopwatch checks that tapping the gauge and waiting 500 ms comes back in under 5
			// s of real time while the pairing with the wrong PIN is still pending.
			var clock = System.Diagnostics.Stopwatch.StartNew();
			app.Run("item list 0", "wait 500", "screen");
			Assert.True(clock.ElapsedMilliseconds < 5000, clock.ElapsedMilliseconds + " ms");

			// The pairing failure gets up to 15 s to appear, and afterwards no device is bonded.
			app.Until(() => app.Screen.Contains("toast: \"" + Strings.Get("err_pairing") + "\""), "the pairing to fail", 15000);
			Assert.Empty(Android.Bluetooth.BluetoothAdapter.DefaultAdapter.BondedDevices);
		}

		[Fact]
		public void AScanMarksTheGaugesItSeesAndThoseItDoesNot()
		{
			var app = new App(null, Off, App.Gauge + ",bonded", Unpaired);
			app.Run("wait 2000");

			var screen = "";
			// Two scans run in a row, and each waits for any scan still going before the tap.
			// After them each gauge has a status: Offline when bonded and off, Online when bonded
			// and on, NotPaired when not bonded.
			for (var scan = 0; scan < 2; scan++)
			{
				ScanDone(app, "the scan before");
				app.Run("tap fab_add_device");
				screen = ScanDone(app, "the scan");
			}

			Assert.Contains("[0] tw_title=\"A1207\" tw_sub_title=\"10003\" tw_status=\"Offline\"", screen);
			Assert.Contains("[1] tw_title=\"A1207\" tw_sub_title=\"10001\" tw_status=\"Online\"", screen);
			Assert.Contains("[2] tw_title=\"A1207\" tw_sub_title=\"10002\" tw_status=\"NotPaired\"", screen);
		}

		[Fact]
		public void TheStoredGaugeIsReconnectedAtTheNextStart()
		{
			var first = new App(null, App.Gauge + ",bonded");
			// The first run connects and quits, so the gauge is stored in the settings kept under
			// its storage folder.
			first.Run("item list 0", "wait 500", "quit");

			// A new App on the same storage starts connecting to the stored gauge without any tap.
			var app = new App(first.Storage, App.Gauge + ",bonded");
			Assert.Contains("loading: \"" + Strings.Get("connecting") + "\"", app.Screen);
			app.Until("field_ascan_value TextView \"10.00\"");
		}

		[Fact]
		public void WithBluetoothOffTheAppAsksToSwitchItOn()
		{
			var storage = Storage.NewFolder();
			// Stores the gauge the same way as the reconnect test, then starts again on a handset
			// with Bluetooth off.
			new App(storage, App.Gauge + ",bonded").Run("item list 0", "wait 300", "quit");
			var app = new App(storage, new global::Phone.Handset(storage, new[] { App.Gauge + ",bonded" }, bluetooth: false));
			Assert.Contains("system dialog: an app wants to turn on Bluetooth", app.Screen);

			// Accepting the system dialog turns Bluetooth on, and the stored gauge then connects.
			app.Run("dialog positive");
			app.Until("field_ascan_value TextView \"10.00\"");

			// Switching Bluetooth off while connected shows a reset toast and asks again, and
			// declining with back ends in the enable error toast.
			var screen = app.Run("bt off");
			Assert.Contains("toast: \"" + Strings.Get("lbl_reset_bluetooth_state") + "\"", screen);
			Assert.Contains("system dialog: an app wants to turn on Bluetooth", screen);
			Assert.Contains("toast: \"" + Strings.Get("err_bluetooth_enable") + "\"", app.Run("back"));
		}

		[Fact]
		public void AnNfcTagConnectsToItsGauge()
		{
			var app = new App(null, App.Gauge + ",bonded");

			// A tag whose address is not valid is ignored and stores no default device.
			app.Run("nfc bt://zz:11");
			Assert.Equal("", CoreLibrary.Settings.GetString("set_default_device"));

			app.Run("nfc bt://00:11:22:AA:BB:01");
			app.Until(() => CoreLibrary.Settings.GetString("set_connected_device") == "00:11:22:AA:BB:01", "the connection");
			Assert.True(Gauge(app, 0).IsConnected);
		}
	}

	/// <summary>The rules under the connection: framing of received bytes, the calibration state.</summary>
	public class MeasureServiceTests
	{
		/// <summary>
		/// Connecting and writing do nothing here, and each framed packet is counted and kept, so
		/// only the receive path of MeasureService runs.
		/// </summary>
		sealed class Service : MeasureService
		{
			public int Packets;
			public byte[] Last;

			public override void Connect(string address)
			{
			}

			public override bool IsConnectedTo(string address) => false;

			protected override void Write(byte[] buffer)
			{
			}

			protected override void HandleFullPacketReceived(byte[] buffer)
			{
				Packets++;
				Last = buffer;
			}

			public void Receive(byte[] bytes, int from, int count)
			{
				// Read takes a buffer starting at index 0 together with a count, so the slice is
				// copied into its own array first.
				var chunk = new byte[count];
				System.Array.Copy(bytes, from, chunk, 0, count);
				Read(chunk, count);
			}
		}

		[Fact]
		public void APacketArrivingInPiecesIsHandedOnOnceWhole()
		{
			var bytes = new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC").BuildPacket();
			var service = new Service();

			var from = 0;
			// A 7920-byte packet goes in as seven 1000-byte pieces (bytes 0..6999), none of which
			// completes it, and then the last 920 bytes. Only then is the packet handed on, once
			// and byte for byte.
			for (; from + 1000 < bytes.Length; from += 1000)
				service.Receive(bytes, from, 1000);
			Assert.Equal(0, service.Packets);
			service.Receive(bytes, from, bytes.Length - from);

			Assert.Equal(1, service.Packets);
			Assert.Equal(bytes, service.Last);
		}

		[Fact]
		public void TheQueueKeepsItsSpareSlotAndReadsAcrossTheArrayEnd()
		{
			var queue = new CircularQueue<byte>(8);
			// A queue of size 8 holds at most 7 bytes, and enqueuing 8 throws.
			Assert.Throws<System.StackOverflowException>(() => queue.Enqueue(new byte[8]));

			queue.Enqueue(new byte[] { 1, 2, 3, 4, 5, 6, 7 });
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, queue.Dequeue(6));
			// After 6 of the 7 bytes are taken, the next five wrap past the array end.
			// Read(offset, count) counts from the oldest byte, giving 10, 11 at offset 3 and all
			// six bytes across the wrap.
			queue.Enqueue(new byte[] { 8, 9, 10, 11, 12 });

			Assert.True(queue.Read(3, 2, out var middle));
			Assert.Equal(new byte[] { 10, 11 }, middle);
			Assert.True(queue.Read(0, 6, out var all));
			Assert.Equal(new byte[] { 7, 8, 9, 10, 11, 12 }, all);
		}

		[Fact]
		public void TheCalibrationStateFollowsThePacketDelay()
		{
			var gauge = new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC");
			var service = new Service();
			var bytes = gauge.BuildPacket();

			// An unchanged packet gives Ok. Zeroing bytes 26 and 27 gives Waiting, and 0xFF in
			// byte 27 then gives Failed, with each call setting the state anew.
			service.ProcessCalibrationState(Packet.CreateFromBytes(bytes));
			Assert.Equal(CalibrationStatus.Ok, service.CalibrationState);

			bytes[26] = 0;
			bytes[27] = 0;
			service.ProcessCalibrationState(Packet.CreateFromBytes(bytes));
			Assert.Equal(CalibrationStatus.Waiting, service.CalibrationState);

			bytes[27] = 0xFF;
			service.ProcessCalibrationState(Packet.CreateFromBytes(bytes));
			Assert.Equal(CalibrationStatus.Failed, service.CalibrationState);
		}
	}
}
