/*
 * Drives the Digit tab and the group and cell lists against a simulated gauge. It checks the live
 * thickness display, the unit switch, freezing, saving readings into cells, edit mode, and the
 * lists opened from the tab. Measuring gives the common start: connected, on the Digit tab, with
 * the 10 mm reading shown. Selected and Editing are the marker backgrounds the screen dump reports
 * for the current cell in normal and in edit mode. The Page subclass reaches into DigitFragment to
 * test its smoothing of readings without a screen.
 */
using System.IO;
using System.Linq;
using A1207Shared;
using A1207Shared.Algorithms;
using GaugeMonitor.Fragments;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The Digit tab's live thickness, and the measurement memory of groups and cells.</summary>
	public class MemoryTests
	{
		const string Selected = "bg=#FF90CAF9", Editing = "bg=#FFFFCC80";

		/// <summary>The app connected to a gauge, on the Digit tab, with readings flowing.</summary>
		static App Measuring(string storage = null)
		{
			var app = new App(storage, App.Gauge + ",bonded");
			app.Connect();
			app.Run("menu item_digit");
			app.Until("field_ascan_value TextView \"10.00\"");
			return app;
		}

		[Fact]
		public void TheDigitTabShowsTheLiveThicknessInTheChosenUnit()
		{
			var app = Measuring();
			Assert.Contains("field_ascan_value TextView \"10.00\"", app.Screen);
			Assert.Contains("field_method_icon ImageView [methodlevel2]", app.Screen);
			Assert.Contains("field_quality ImageView [contact4]", app.Screen);
			Assert.Contains("field_velocity_value TextView \"5920\"", app.Screen);

			// A long press on the unit button switches to inches: 10 mm shows as 0.394, 5920 shows
			// as 0.2331, and SM 0 is sent to the gauge.
			var screen = app.Run("long btn_unit", "wait 300");
			Assert.Contains("field_ascan_value TextView \"0.394\"", screen);
			Assert.Contains("field_velocity_value TextView \"0.2331\"", screen);
			Assert.Contains("txt_measure_unit ImageView [inch]", screen);
			Assert.Contains("SM 0", app.Phone.Gauges[0].Gauge.Received);

			// A long press on the value freezes it, so the change to 8 mm does not show until a
			// second long press, after which 8 mm shows as 0.315.
			Assert.Contains("freeze_label ImageView", app.Run("long field_ascan_value", "gauge thickness 8", "wait 1000"));
			Assert.Contains("field_ascan_value TextView \"0.394\"", app.Screen);
			Assert.DoesNotContain("freeze_label", app.Run("long field_ascan_value"));
			app.Until("field_ascan_value TextView \"0.315\"");

			// Losing contact blanks the value and drops the quality icon to contact1.
			app.Run("gauge contact off");
			screen = app.Until("field_ascan_value TextView \"--.--\"");
			Assert.Contains("field_quality ImageView [contact1]", screen);
		}

		[Fact]
		public void ReadingsAreSavedIntoCellsAndOverwrittenInEditMode()
		{
			var app = Measuring();

			// The first enter saves the 10 mm reading into cell 1, and the second saves 8 mm into
			// cell 2, which becomes selected.
			app.Run("tap btn_enter", "gauge thickness 8");
			app.Until("field_ascan_value TextView \"08.00\"");
			var screen = app.Run("tap btn_enter");
			Assert.Contains("tv_custom_list_item TextView \"1: 10.00\"", screen);
			Assert.Contains("marker LinearLayout " + Selected + "\ntv_custom_list_item TextView \"2: 8.00\"", screen);
			var cells = MainApplication.CurrentData.Items[0].Cells;
			Assert.Equal(2, cells.Count);
			// The saved cell keeps the name of its packet file under the packets folder.
			Assert.True(File.Exists(Path.Combine(app.Storage, "sdcard/A1207/packets", cells[1].Packet)));

			// Moving left and long pressing the cell block enters edit mode on cell 1, so the next
			// enter overwrites it with 8.00 instead of adding a cell.
			screen = app.Run("tap btn_cell_left", "long block_cell");
			Assert.Contains("marker LinearLayout " + Editing + "\ntv_custom_list_item TextView \"1: 10.00\"", screen);
			screen = app.Run("tap btn_enter");
			Assert.Contains("tv_custom_list_item TextView \"1: 8.00\"", screen);
			Assert.Equal(2, cells.Count);

			// A second long press leaves edit mode, and right returns to cell 2 in the normal
			// colour.
			Assert.Contains("marker LinearLayout " + Selected + "\ntv_custom_list_item TextView \"2: 8.00\"", app.Run("long block_cell", "tap btn_cell_right"));
		}

		[Fact]
		public void TheGroupListAddsChoosesAndDeletesGroups()
		{
			var app = new App();
			app.Run("menu item_digit");

			// Three adds give groups titled 1 to 3, and choosing index 1 returns to the main
			// screen with Group 2 selected.
			var screen = app.Run("tap block_group", "menu ActionAddItem", "menu ActionAddItem", "menu ActionAddItem");
			Assert.StartsWith("[GroupListActivity]", screen);
			Assert.Contains("[2] tw_title=\"3\"", screen);

			screen = app.Run("item ListView 1");
			Assert.StartsWith("[MainActivity]", screen);
			Assert.Contains("marker LinearLayout " + Selected + "\ntv_custom_list_item TextView \"Group 2\"", screen);

			// Deleting asks for confirmation, and afterwards two groups are left with the
			// selection on group 0.
			screen = app.Run("tap block_group", "longitem ListView 0", "menu ActionDeleteItem");
			Assert.Contains("dialog: \"" + Strings.Get("ActionMode_DeleteMessage") + "\"", screen);
			screen = app.Run("dialog positive");
			Assert.Contains("[1] tw_title=\"2\"", screen);
			Assert.DoesNotContain("[2]", screen);
			Assert.Equal(0, MainApplication.CurrentData.Group);

			// Deleting again leaves one group, still selected at 0.
			app.Run("longitem ListView 0", "menu ActionDeleteItem", "dialog positive");
			Assert.Equal(0, MainApplication.CurrentData.Group);
			Assert.Single(MainApplication.CurrentData.Items);
		}

		[Fact]
		public void TheCellListChoosesCellsAndShowsTheirAttachment()
		{
			var storage = Storage.NewFolder();
			// A first run that quits creates the storage folders, and the data file and attachment
			// image are then written before the second start reads them.
			new App(storage).Run("quit");
			var folder = Path.Combine(storage, "sdcard/A1207");
			Directory.CreateDirectory(Path.Combine(folder, "images"));
			File.WriteAllBytes(Path.Combine(folder, "images/1.png"), new byte[] { 0x89, 0x50 });
			File.WriteAllText(Path.Combine(folder, "data.json"), "[{\"cells\":[{\"value\":9.5,\"isOk\":true,\"attachment\":\"1.png\"},{\"value\":5.5,\"isOk\":true}]}]");

			var app = new App(storage);
			var screen = app.Run("menu item_digit", "tap block_cell");
			Assert.StartsWith("[CellListActivity]", screen);
			Assert.Contains("[0] tw_title=\"1\" tw_sub_title=\"9.50 mm\"", screen);
			Assert.Contains("[1] tw_title=\"2\" tw_sub_title=\"5.50 mm\"", screen);
			// The attachment preview only shows once image_att is tapped, and a second tap hides
			// it.
			Assert.DoesNotContain("iv_measure_attachment", screen);

			Assert.Contains("iv_measure_attachment ImageView [1.png]", app.Run("tap image_att"));
			Assert.DoesNotContain("iv_measure_attachment", app.Run("tap image_att"));

			// Choosing list index 1 selects cell 2 on the Digit tab.
			screen = app.Run("item ListView 1");
			Assert.Contains("marker LinearLayout " + Selected + "\ntv_custom_list_item TextView \"2: 5.50\"", screen);

			// Deleting the first cell also deletes its attachment image.
			app.Run("tap block_cell", "longitem ListView 0", "menu ActionDeleteItem", "dialog positive");
			Assert.Single(MainApplication.CurrentData.Items[0].Cells);
			Assert.False(File.Exists(Path.Combine(folder, "images/1.png")));
		}

		[Fact]
		public void WithNoGroupTheCellListIsNotOpened()
		{
			var app = new App();

			var screen = app.Run("menu item_digit", "tap block_cell");

			Assert.StartsWith("[MainActivity]", screen);
			// With no group, tapping the cell block stays on the main screen and shows a toast.
			Assert.Contains("toast: \"" + Strings.Get("info_no_any_cells") + "\"", screen);
		}

		[Fact]
		public void TheMemorySurvivesARestart()
		{
			var first = Measuring();
			// Quitting after one save leaves data.json, which the next start on the same storage
			// reads back.
			first.Run("tap btn_enter", "quit");
			Assert.True(File.Exists(Path.Combine(first.Storage, "sdcard/A1207/data.json")));

			var app = new App(first.Storage);
			Assert.Contains("tv_custom_list_item TextView \"1: 10.00\"", app.Run("menu item_digit"));
		}

		/// <summary>The page's smoothing: the median of the last seven readings, blanked by a failed one.</summary>
		sealed class Page : DigitFragment
		{
			/// <summary>
			/// Calls the fragment's OnCreate with no saved state.
			/// </summary>
			public Page() => OnCreate(null);
			public void Add(double thickness, bool ok) => PostprocessResult(new EstimatorResult { Thickness = thickness, IsOk = ok });
			public double Value => Thickness;
			public bool Ok => IsThicknessOk;
		}

		[Fact]
		public void TheShownThicknessIsTheMedianOfSevenAndAFailedOneBlanksIt()
		{
			new App();
			var page = new Page();
			// Sorted, the seven readings are 9.9, 10.0, 10.0, 10.05, 10.1, 10.2 and 30.0, so the
			// median is 10.05 and the 30.0 outlier has no effect.
			foreach (var value in new[] { 10.0, 10.2, 9.9, 30.0, 10.1, 10.0, 10.05 })
				page.Add(value, true);
			Assert.Equal(10.05, page.Value, 6);
			Assert.True(page.Ok);

			// The failed reading stays in the window of seven. Six good readings after it still
			// leave the value invalid, and only the seventh pushes it out, giving a median of 12.
			page.Add(12, false);
			Assert.False(page.Ok);
			for (var i = 0; i < 6; i++)
				page.Add(12, true);
			Assert.False(page.Ok);
			page.Add(12, true);
			Assert.True(page.Ok);
			Assert.Equal(12, page.Value);
		}
	}
}
