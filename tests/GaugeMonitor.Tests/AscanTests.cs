using System.IO;
using System.Linq;
using A1207Shared;
using Android.App;
using GaugeMonitor.Controls;
using OxyPlot.Series;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The A-scan tab: the trace and thickness, mode and gain, gates, unit, saving with a screenshot.</summary>
	public class AscanTests
	{
		/// <summary>
		/// The default gauge is bonded, so Connect needs no pairing step. The app gets 1200 ms of
		/// phone time after opening the tab, and every test starts from the screen left after that
		/// wait.
		/// </summary>
		static App Ascan(string gauge = App.Gauge + ",bonded")
		{
			var app = new App(null, gauge);
			app.Connect();
			app.Run("menu item_ascan", "wait 1200");
			return app;
		}

		static AndroidAscanPlot Plot => (AndroidAscanPlot)ActivityThread.Top.FindViewById(Resource.Id.ascan_plot);

		/// <summary>
		/// Joins every command the first gauge in range received, in order, with each "DR" entry
		/// left out, so a test can check the newest commands with EndsWith.
		/// </summary>
		static string Received(App app) => string.Join(",", app.Phone.Gauges[0].Gauge.Received.Where(c => c != "DR"));

		[Fact]
		public void TheTraceAndThicknessOfEachPacketAreShown()
		{
			var app = Ascan();
			Assert.Contains("counter TextView \"10.00\"", app.Screen);
			// The trace is the first LineSeries, with 169 points over 0 to just under 9.9. The
			// second series has two points from 10 to 20, the same span the gate-width test later
			// gives strobe 1.
			Assert.Matches(@"ascan_plot AndroidAscanPlot bottom 0\.\.10; left 0\.\.100; LineSeries 169 points x 0\.\.9\.9\d* y 0\.\.\d+(\.\d+)?; LineSeries 2 points x 10\.0\d*\.\.20\.0\d*", app.Screen);
			Assert.DoesNotContain("device_result", app.Screen);

			// device_result is absent until its preference is tapped on the settings screen and
			// the tab is opened again.
			app.Run("menu item_settings", "pref pref_show_device_result");
			app.Run("menu item_ascan");
			app.Until("device_result TextView \"10.01\n0\"");
		}

		[Fact]
		public void ManualModeHardwareGainAndTheDepthWindow()
		{
			var app = Ascan();

			var screen = app.Run("long displayed_mode", "wait 300");
			Assert.Contains("inftype_icon ImageView [knopka_mnual]", screen);
			Assert.EndsWith("SL 1,SG 0", Received(app));

			screen = app.Run("tap radio_plot", "tap btn_up", "tap btn_up", "tap btn_down");
			Assert.Contains("units_gain TextView \"1/0\"", screen);
			Assert.EndsWith("SG 1,SG 2,SG 1", Received(app));

			screen = app.Run("tap btn_right", "tap btn_plus", "wait 300");
			Assert.Contains("ascan_plot AndroidAscanPlot bottom 0.1..10.2", screen);
			Assert.Equal("0.1", CoreLibrary.Settings.GetString("pref_ascan_min"));
			Assert.Equal("10.2", CoreLibrary.Settings.GetString("pref_ascan_max"));

			// Sets the gain on the control directly, and the assertion below shows a long press on
			// block_gain puts it back to 0.
			Plot.SoftwareGain = 6;
			Assert.Contains("units_gain TextView \"1/0\"", app.Run("long block_gain"));
			Assert.Equal(0, Plot.SoftwareGain);
		}

		[Fact]
		public void ManualGatesMeasureTheThicknessWithBothAlgorithms()
		{
			// thickness=3 makes the gauge report 3 mm, so the counter should read "03.00" once the
			// chosen algorithm measures.
			var app = Ascan("A1207:10001,00:11:22:AA:BB:01,bonded,thickness=3");

			var screen = app.Run("long displayed_mode", "tap algorithms_button");
			Assert.Contains("dialog: \"" + Strings.Get("title_algorithm") + "\"", screen);
			app.Run("dialog item 1");
			app.Until("counter TextView \"03.00\"");

			app.Run("tap radio_strobes", "tap btn_right", "tap btn_plus");
			Assert.Equal("0.1", CoreLibrary.Settings.GetString("set_strobe1_min"));
			Assert.Equal("5.2", CoreLibrary.Settings.GetString("set_strobe1_max"));
			Assert.Contains("mlvl_strobe_2_enable Switch \"\" unchecked", app.Run("long radio_strobes"));
			app.Run("tap mlvl_strobe_2_enable", "back", "long displayed_mode", "long displayed_mode");
			Assert.Equal(StrobeMode.Both, A1207Shared.AppSettings.StrobeMode);
			Assert.Contains("mlvl_strobe_2_enable Switch \"\" checked", app.Run("long radio_strobes"));
			app.Run("back");

			screen = app.Run("tap algorithms_button", "dialog item 0", "long radio_strobes", "tap acf_strobe_default", "wait 1000");
			Assert.Contains("algorithms_button ImageButton [ic_denim_01]", screen);
			app.Until("counter TextView \"03.00\"");
		}

		[Fact]
		public void TheUnitSwitchesTheAxisAndTheValue()
		{
			var app = Ascan();

			var screen = app.Run("long displayed_units", "wait 500");

			// With the unit switched, the 0..10 axis and the 10.00 reading both become 0.394,
			// which is 10 divided by 25.4.
			Assert.Contains("ascan_plot AndroidAscanPlot bottom 0..0.394", screen);
			Assert.Contains("counter TextView \"0.394\"", screen);
			Assert.EndsWith("SM 0", Received(app));
		}

		[Fact]
		public void SavingAReadingKeepsAScreenshotOfThePlot()
		{
			var app = Ascan();

			var screen = app.Run("tap btn_enter");
			Assert.Contains("dialog: \"" + Strings.Get("dialog_save_cell") + "\"", screen);
			app.Run("dialog positive");
			app.Until(() => MainApplication.CurrentData.Items.Count > 0, "the saved cell");

			var cell = MainApplication.CurrentData.Items[0].Cells.Single();
			var image = Path.Combine(app.Storage, "sdcard/A1207/images", cell.Attachment);
			// These are the first four bytes of the PNG file signature, so the attachment is
			// checked to be a PNG image.
			Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(image).Take(4));
			Assert.True(File.Exists(Path.Combine(app.Storage, "sdcard/A1207/packets", cell.Packet)));
			Assert.Contains("image_att=[", app.Run("menu item_digit", "tap block_cell"));
		}

		[Fact]
		public void GatesStayOnTheAxisAndKeepTheirWidth()
		{
			Ascan();
			var plot = Plot;
			plot.Strobe2Visible = true;
			plot.SelectStrobe(0);
			plot.PanStrobe(5, 0);
			plot.PanStrobe(5, 0);
			plot.SelectStrobe(1);
			plot.ZoomStrobe(4, 6);

			// Strobe 2 sits at 4..6. A pan of -5 would move it to -1..1, so it stays where it is
			// instead of being cut at 0.
			plot.PanStrobe(-5, 0);
			Assert.Equal((4.0, 6.0), (plot.Strobe2Min, plot.Strobe2Max));

			// PanStrobeAt centres the 2-wide gate on the given x: 11 gives 10..12. At 0.5 it would
			// be -0.5..1.5, so it is shifted to 0..2 and keeps its width.
			plot.PanStrobeAt(11, 50);
			Assert.Equal((10.0, 12.0), (plot.Strobe2Min, plot.Strobe2Max));
			plot.PanStrobeAt(0.5, 50);
			Assert.Equal((0.0, 2.0), (plot.Strobe2Min, plot.Strobe2Max));
			Assert.Equal((10.0, 15.0), (plot.Strobe1Min, plot.Strobe1Max));
		}

		[Fact]
		public void SoftwareGainScalesTheShownTraceWithinItsLimits()
		{
			Ascan();
			var plot = Plot;
			var trace = plot.Model.Series.OfType<LineSeries>().First();
			var peak = trace.Points.Max(p => p.Y);

			// Gain 2 multiplies the peak by GetCalculatedGain(2). At 20 the peak stops at 100, the
			// top of the 0..100 axis. Settings outside -20..40 are clamped: 60 becomes 40 and -60
			// becomes -20.
			plot.SoftwareGain = 2;
			Assert.Equal(peak * EVROLIN.Utils.MathHelper.GetCalculatedGain(2), trace.Points.Max(p => p.Y), 6);
			plot.SoftwareGain = 20;
			Assert.Equal(100, trace.Points.Max(p => p.Y));
			plot.SoftwareGain = 60;
			Assert.Equal(40, plot.SoftwareGain);
			plot.SoftwareGain = -60;
			Assert.Equal(-20, plot.SoftwareGain);
		}
	}
}
