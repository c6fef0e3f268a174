/*
 * Builds packets with the simulated gauge and runs them through Packet's decoder and the auto and
 * manual estimators. The tests check the thickness found, the method picked, gate handling at the
 * edges, and the sample numbers the level search reports. Measure makes a packet for a given
 * thickness and contact state. The last tests read a packet's header fields after commands have
 * been sent to the gauge, and pin the wire bytes of each command.
 */
using System;
using System.Threading;
using A1207Shared;
using A1207Shared.Algorithms;
using A1207Shared.RALNONO;
using EVROLIN.Utils;
using Gauge;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>Packets of the simulated gauge through the app's decoder and estimators, and the command bytes.</summary>
	public class PacketTests
	{
		static Packet Measure(double thickness, bool contact = true)
		{
			var gauge = new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC") { Thickness = thickness, Contact = contact };
			return Packet.CreateFromBytes(gauge.BuildPacket());
		}

		[Theory]
		[InlineData(3.0, CalculateMethod.ACF)]
		[InlineData(20.0, CalculateMethod.Level2)]
		public void AutoEstimatorMeasuresTheSimulatedThickness(double thickness, CalculateMethod method)
		{
			var packet = Measure(thickness);

			// The auto estimator picks the method itself, ACF for 3 mm and Level2 for 20 mm, and
			// every packet is 7920 bytes.
			var result = packet.CalcAutoResultFromAlgorithm();

			Assert.True(packet.HasContact);
			Assert.Equal(7920, packet.Bytes.Length);
			Assert.True(result.IsOk);
			Assert.Equal(method, result.Method);
			Assert.Equal(thickness, result.Thickness, 2);
		}

		[Fact]
		public void ManualGatesAroundTheEchoesGiveTheThickness()
		{
			const double d = 10.0;
			var packet = Measure(d);

			// Gate bounds are written as millimetres over 1000. Gate 1 spans 9..11 mm around the
			// first echo and gate 2 spans 19..21 mm around the second, while the ACF gate covers
			// 0.5..30.5 mm in one window.
			var level = packet.CalcManualResultFromAlgorithm(new EstimatorParams
			{
				Method = AlgorithmType.MLVL,
				StrobeMode = StrobeMode.Both,
				Strobe1Min = (d - 1) / 1000, Strobe1Max = (d + 1) / 1000, Strobe1Amplitude = 100,
				Strobe2Min = (2 * d - 1) / 1000, Strobe2Max = (2 * d + 1) / 1000, Strobe2Amplitude = 50
			});
			var acf = packet.CalcManualResultFromAlgorithm(new EstimatorParams
			{
				Method = AlgorithmType.ACF,
				StrobeMode = StrobeMode.Single,
				Strobe1Min = 0.5 / 1000, Strobe1Max = (3 * d + 0.5) / 1000, Strobe1Amplitude = 100
			});

			Assert.True(level.IsOk);
			Assert.Equal(d, level.Thickness, 2);
			Assert.True(acf.IsOk);
			Assert.Equal(d, acf.Thickness, 2);
		}

		[Fact]
		public void TheLevelSearchIsOkOnlyForTheEchoesItFinds()
		{
			var packet = Measure(10);
			var data = new short[packet.Vector.Length];

			// An all-zero buffer has no echo, while one sample of -200 at index 199 is found and
			// reported as sample 200, one more than its index, as in the raw peak test below.
			var none = new AutoEstimator().EstimateByLevel(packet, data);
			data[199] = -200;
			var first = new AutoEstimator().EstimateByLevel(packet, data);

			Assert.False(none.IsOk1);
			Assert.True(first.IsOk1);
			Assert.Equal(200, first.Sample1);
		}

		[Fact]
		public void ManualGatesReachFromZeroDepthToTheLastSample()
		{
			var gauge = new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC") { Thickness = 10 };
			gauge.Connect(_ => { });
			// Connecting and sending DoCalibration leaves the packet's raw offset at 0, as the
			// first assertion checks.
			gauge.Receive(new DoCalibration().GetBytes(), 0, 2);
			var packet = Packet.CreateFromBytes(gauge.BuildPacket());
			gauge.Disconnect();
			var data = packet.Vector;
			// Depth zero gets a sample of -100 inside gate 1, and the assertions show the first
			// echo found is still at sample 170, with gate 2 finding one as well.
			data[0] = -100;

			// Gate 2 ends half a sample past the last one: (length + 0.5) samples divided by the
			// sampling frequency gives the time, and multiplying by speed / 2 gives the depth for
			// half the round trip.
			var level = new ManualEstimator
			{
				Params = new EstimatorParams
				{
					Strobe1Min = 0, Strobe1Max = 0.015, Strobe1Amplitude = 100, Strobe2Min = 0, Strobe2Amplitude = 50,
					Strobe2Max = (data.Length + 0.5) / EstimatorParams.SamplingFrequency * packet.Automatic.Speed / 2
				}
			}.EstimateByLevel(packet, data);

			Assert.Equal(0, packet.RawOffset);
			Assert.True(level.IsOk1);
			Assert.Equal(170, level.Sample1);
			Assert.True(level.IsOk2);
		}

		[Fact]
		public void AGatesRawPeakIsTakenAtItsOwnSample()
		{
			var packet = Measure(10);
			var data = new short[packet.Vector.Length];
			// A single raw peak of 300 at index 150 inside gate 1 is reported as sample 151.
			data[150] = 300;

			var level = new ManualEstimator
			{
				Params = new EstimatorParams { Strobe1Min = 0.005, Strobe1Max = 0.015, Strobe1Amplitude = 100, Strobe2Min = 0.02, Strobe2Max = 0.03, Strobe2Amplitude = 100 }
			}.EstimateByLevel(packet, data);

			Assert.True(level.IsOk1);
			Assert.Equal(151, level.Sample1);
		}

		[Fact]
		public void TheLargestAbsoluteSampleMayBeTheMostNegativeShort()
		{
			// The absolute value of short.MinValue, 32768, does not fit in a short, yet MaxAbs
			// still reports it, at index 1.
			new short[] { 5, short.MinValue, -7 }.MaxAbs(out var index, out var value);

			Assert.Equal((1, 32768), (index, value));
		}

		[Fact]
		public void NoContactGivesNoValidResult()
		{
			var packet = Measure(10, contact: false);

			Assert.False(packet.HasContact);
			Assert.False(packet.CalcAutoResultFromAlgorithm().IsOk);
		}

		[Fact]
		public void PacketFieldsAreReadAsTheGaugeSetsThem()
		{
			var gauge = new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC") { Thickness = 12.34, Battery = 55 };
			var sent = new System.Collections.Generic.List<byte[]>();
			gauge.Connect(sent.Add);
			// These bytes are SetSel(1) followed by SetMetric(0), as the command bytes below show,
			// and the packet then reports manual mode and inches.
			gauge.Receive(new byte[] { 0x53, 0x4C, 0x01, 0x53, 0x4D, 0x00 }, 0, 6);

			var packet = Packet.CreateFromBytes(gauge.BuildPacket());
			gauge.Disconnect();

			Assert.Equal(55, packet.BatteryLevel);
			Assert.Equal(TactMode.Manual, packet.Mode);
			Assert.Equal(EVROLIN.MeasureUnit.Inch, packet.Unit);
			Assert.Equal(12.34, packet.AutoResult, 6);
			Assert.Equal(2.5, packet.RawOffset, 6);
			Assert.Equal(3, packet.Offset);
		}

		[Fact]
		public void CommandsHaveTheirWireBytes()
		{
			// Two-byte values go high byte first, so 0x17, 0x20 is 23 × 256 + 32 = 5920 and 0x1E,
			// 0xF0 is 7920, while a gain of -1 is sent as 0xFF.
			Assert.Equal(new byte[] { 0x53, 0x53, 0x17, 0x20 }, new SetSpeed(5920).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x47, 0x14 }, new SetGain(20).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x47, 0xFF }, new SetGain(-1).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x4D, 0x01 }, new SetMetric(1).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x4C, 0x00 }, new SetSel(0).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x45, 0x02 }, new SetEvent(2).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x5A, 0x1E, 0xF0 }, new SetPacketSize(7920).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x42, 0x01 }, new SetBScan(1).GetBytes());
			Assert.Equal(new byte[] { 0x53, 0x46, 0x01, 0xF4 }, new SetFrequency(500).GetBytes());
			Assert.Equal(new byte[] { 0x44, 0x4E }, new DoNoise().GetBytes());
			Assert.Equal(new byte[] { 0x44, 0x43 }, new DoCalibration().GetBytes());
			Assert.Equal(new byte[] { 0x44, 0x52 }, new DoReceive().GetBytes());
		}
	}
}
