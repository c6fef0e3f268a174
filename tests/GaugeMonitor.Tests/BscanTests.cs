/*
 * Drives the B-scan tab of the app against a simulated gauge through text commands, and checks the
 * screen dumps that App.Run and App.Until return. Recorded builds the usual starting state: a
 * connected gauge reads 10 mm, a recording is started, the thickness drops to 8 mm, and the
 * recording is stopped, so the profile holds 10 mm readings followed by 8 mm ones. The tests then
 * check the cursor, the view window and the preferences it is saved in, the saved JSON files, and
 * the range and point spacing of AndroidBscanPlot.
 */
using System.IO;
using System.Linq;
using A1207Shared;
using Android.App;
using GaugeMonitor.Controls;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The B-scan tab: recording a profile, the cursor, the view window, and its files.</summary>
	public class BscanTests
	{
		/// <summary>The B-scan tab after recording 10 mm, then 8 mm of the gauge's material.</summary>
		static App Recorded()
		{
			var app = new App(null, App.Gauge + ",bonded");
			app.Connect();
			app.Run("menu item_bscan");
			// Opening the tab first shows an info dialog, and it has to be dismissed before
			// enter_btn can start the recording.
			Assert.Contains("dialog: \"" + Strings.Get("message_info_first_block") + "\"", app.Screen);
			app.Run("dialog positive", "tap enter_btn", "wait 1000", "gauge thickness 8");
			// Waiting for the min field to read 8.00 ensures at least one 8 mm reading is in the
			// profile before the extra 500 ms and the stop tap.
			app.Until("min_field TextView \"8.00\"");
			app.Run("wait 500", "tap enter_btn");
			return app;
		}

		/// <summary>
		/// Saved profiles land as .json files in this folder under the app's storage root, and the
		/// save and delete test counts the files here.
		/// </summary>
		static string Files(App app) => Path.Combine(app.Storage, "sdcard/A1207/bscans");

		[Fact]
		public void RecordingAddsEachReadingToTheProfile()
		{
			var app = new App(null, App.Gauge + ",bonded");
			app.Connect();
			app.Run("menu item_bscan", "dialog positive");

			var screen = app.Run("tap enter_btn", "wait 1000");
			Assert.Contains("enter_btn Button \"" + Strings.Get("enter_stop") + "\"", screen);
			// While a recording runs, the set_scan_enabled setting is true.
			Assert.True(CoreLibrary.Settings.GetBoolean("set_scan_enabled"));
			app.Run("gauge thickness 8");
			app.Until("counter_field TextView \"08.00\"");
			screen = app.Run("tap enter_btn");
			Assert.Contains("enter_btn Button \"" + Strings.Get("enter_start") + "\"", screen);
			Assert.Contains("min_field TextView \"8.00\"", screen);
			Assert.Contains("max_field TextView \"10.00\"", screen);
			Assert.Contains("counter_field TextView \"08.00\"", screen);

			var items = MainApplication.CurrentBscan.Items;
			// By default X runs 0..100 and Y 0..10, and the series has one point per stored
			// reading, spanning 8..10 in Y.
			Assert.Matches($@"plot AndroidBscanPlot bottom 0\.\.100; left 0\.\.10; LineSeries {items.Count} points x 0\.\.[\d.]+ y 8\.\.10", screen);
			Assert.True(items.Count >= 10);
			// Each stored reading carries the gauge's state at that moment: valid, in contact,
			// method 2 and gain 0.
			Assert.All(items, i => Assert.True(i.IsOk && i.HasContact && i.Method == 2 && i.Gain == 0));
			Assert.Equal(8, items.Last().Thickness, 2);
			var count = items.Count;
			// After the stop tap no more readings are appended, even though the gauge keeps
			// sending.
			app.Run("wait 500");
			Assert.Equal(count, MainApplication.CurrentBscan.Items.Count);
		}

		[Fact]
		public void TheCursorShowsTheReadingUnderIt()
		{
			var app = Recorded();
			var items = MainApplication.CurrentBscan.Items;
			// first8 is the index of the first 8 mm reading, so first8 - 1 is the last 10 mm one.
			var first8 = items.ToList().FindIndex(i => i.Thickness < 9);

			app.Run("tap mode_cursor_btn");
			string screen = null;
			// One left tap per reading, from the end back to first8, which the assertions show
			// leaves the cursor on index first8 - 1.
			for (var i = items.Count - 1; i >= first8; i--)
				screen = app.Run("tap left_btn");

			// The cursor field shows the reading's X, which at the default resolution of 2 is
			// index / 2; for example, first8 = 13 gives "6.0".
			Assert.Contains($"cursor_field TextView \"{(first8 - 1) / 2.0:0.0}\"", screen);
			Assert.Contains("counter_field TextView \"10.00\"", screen);
			Assert.Contains("method_icon ImageView [methodlevel2]", screen);
		}

		[Fact]
		public void TheWindowIsMovedOrResizedInTheChosenDirection()
		{
			var app = Recorded();

			// A long press on the plot mode button opens an action dialog.
			var screen = app.Run("tap mode_plot_btn", "long mode_plot_btn");
			Assert.Contains("dialog: \"" + Strings.Get("title_select_action") + "\"", screen);
			// Item 1 picks resize, after which right then plus widens X max from 100 to 100.4 and
			// saves it in pref_bscan_max_x.
			screen = app.Run("dialog item 1", "tap right_btn", "tap plus_btn");
			Assert.Contains("mode_plot_btn StateButton [mode_plot_act_resize] checked", screen);
			Assert.Contains("right_btn RepeatImageButton [] filter=", screen);
			Assert.Contains("plot AndroidBscanPlot bottom 0..100.4", screen);
			Assert.Equal("100.4", CoreLibrary.Settings.GetString("pref_bscan_max_x"));

			// Item 0 picks move, and down shifts both Y bounds by 0.1, from 0..10 to 0.1..10.1,
			// keeping the span.
			screen = app.Run("long mode_plot_btn", "dialog item 0", "tap down_btn");
			Assert.Contains("mode_plot_btn StateButton [mode_plot_act_move] checked", screen);
			Assert.Contains("left 0.1..10.1", screen);
			Assert.Equal(("0.1", "10.1"), (CoreLibrary.Settings.GetString("pref_bscan_min_y"), CoreLibrary.Settings.GetString("pref_bscan_max_y")));
		}

		[Fact]
		public void AProfileIsSavedLoadedDeletedAndCleaned()
		{
			var app = Recorded();
			var count = MainApplication.CurrentBscan.Items.Count;

			app.Run("tap save_btn");
			// The save shows a progress message, and polling until it is gone keeps the folder
			// from being read before the file exists.
			app.Until(() => !app.Screen.Contains(Strings.Get("msg_saving")), "the save");
			var file = Directory.GetFiles(Files(app), "*.json").Single();
			var saved = MeasureBscan.Deserialize(File.ReadAllText(file));
			Assert.Equal(count, saved.Items.Count);
			// The saved file keeps the view window as it was at save time.
			Assert.Equal((0.0, 100.0, 0.0, 10.0), (saved.MinX, saved.MaxX, saved.MinY, saved.MaxY));

			// Clean empties the plot but leaves the file on disk, which the load below reads back.
			Assert.Contains("plot AndroidBscanPlot bottom 0..100; left 0..10; LineSeries 0 points", app.Run("tap clean_btn"));

			var screen = app.Run("tap load_btn");
			Assert.StartsWith("[BscanListActivity]", screen);
			// The list shows each profile's file name, without extension, as its subtitle.
			Assert.Contains("tw_sub_title=\"" + Path.GetFileNameWithoutExtension(file) + "\"", screen);
			screen = app.Run("item list 0");
			Assert.Contains($"LineSeries {count} points", screen);
			Assert.Equal(count, MainApplication.CurrentBscan.Items.Count);

			// Deleting goes through the item's context menu and a confirmation, and it removes the
			// file as well as the list entry.
			screen = app.Run("tap load_btn", "longitem list 0", "menu ACT_CBS_DELETE", "dialog positive");
			Assert.DoesNotContain("[0]", screen);
			Assert.Empty(Directory.GetFiles(Files(app)));
		}

		static AndroidBscanPlot Plot => (AndroidBscanPlot)ActivityThread.Top.FindViewById(Resource.Id.plot);

		[Fact]
		public void TheProfileTracksItsRangeWidensTheViewAndSpacesReadingsBySpeed()
		{
			new App().Run("menu item_bscan", "dialog positive");
			var plot = Plot;
			// The plot starts empty so that its range reflects only these three readings.
			plot.ClearData();
			plot.AddItem(new MeasureBscanItem { Thickness = 6 });
			plot.AddItem(new MeasureBscanItem { Thickness = 12 });
			plot.AddItem(new MeasureBscanItem { Thickness = 4 });
			// Min and max follow every added reading, whatever order the readings come in.
			Assert.Equal((4.0, 12.0), (plot.MinThickness, plot.MaxThickness));

			// A Y zoom narrower than the data (5..10 against 4..12) is widened back to the data
			// range by AdjustViewArea, while 2..20 already covers the data and is kept.
			plot.ZoomY(5, 10);
			plot.AdjustViewArea();
			Assert.Equal((4.0, 12.0), (plot.YAxis.ActualMinimum, plot.YAxis.ActualMaximum));
			plot.ZoomY(2, 20);
			plot.AdjustViewArea();
			Assert.Equal((2.0, 20.0), (plot.YAxis.ActualMinimum, plot.YAxis.ActualMaximum));

			// Resolution follows pref_bscan_speed, 2 by default and 5 for speed "1", and a point's
			// X is its index divided by it, so the fourth reading (index 3) lands at 3 / 5 = 0.6.
			Assert.Equal(2, plot.Resolution);
			CoreLibrary.Settings.SetString("pref_bscan_speed", "1");
			Assert.Equal(5, plot.Resolution);
			plot.AddItem(new MeasureBscanItem { Thickness = 5 });
			Assert.Equal(3 / 5.0, plot.Model.Series.OfType<OxyPlot.Series.LineSeries>().First().Points.Last().X);
		}
	}
}
