/*
 * Checks MeasureData and MeasureHelper.SaveCell on a fresh storage folder for each test: where a
 * new reading lands among the cells of the current group, how the group and cell cursors are
 * clamped, and how FileHelper writes and reads data.json, packet files and B-scan files.
 */
using System.IO;
using System.Linq;
using A1207Shared;
using A1207Shared.Utils;
using Android.App;
using Gauge;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The measurement memory: where a saved reading goes, and the files it is kept in.</summary>
	public class MeasureDataTests
	{
		/// <summary>
		/// One valid packet from the simulated gauge, reused for every save.
		/// </summary>
		readonly Packet _packet = Packet.CreateFromBytes(new SimulatedGauge("A1207:1", "00:11:22:AA:BB:CC").BuildPacket());

		public MeasureDataTests()
		{
			// xUnit builds a new instance for each test, so each test gets its own empty storage.
			ActivityThread.Init(Storage.NewFolder());
		}

		static double[] Values(MeasureData data) => data.Items[data.Group].Cells.Select(c => c.Value).ToArray();

		[Fact]
		public void CellsAppendAtTheEndInsertAfterTheCursorAndOverwriteInEditMode()
		{
			var data = new MeasureData();
			MeasureHelper.SaveCell(ref data, _packet, 1, true, null);
			// Saving writes the packet bytes to a file whose name the cell keeps.
			Assert.Equal(_packet.Bytes, File.ReadAllBytes(FileHelper.GetPacketPath(data.Items[0].Cells[0].Packet)));
			MeasureHelper.SaveCell(ref data, _packet, 2, true, null);
			Assert.Equal(new[] { 1.0, 2.0 }, Values(data));
			// With append true the reading goes at the end and the cursor follows it.
			Assert.Equal(1, data.Cell);

			data.Cell = 0;
			// With append false and the cursor on cell 0, the reading is inserted after it at
			// index 1, and the cursor moves to it.
			MeasureHelper.SaveCell(ref data, _packet, 3, false, null);
			Assert.Equal(new[] { 1.0, 3.0, 2.0 }, Values(data));
			Assert.Equal(1, data.Cell);

			CoreLibrary.Settings.SetBoolean("set_cell_edit_mode", true);
			// In edit mode the cell under the cursor (index 1) is overwritten whatever the append
			// flag says, and the count stays 3.
			MeasureHelper.SaveCell(ref data, _packet, 4, true, null);
			Assert.Equal(new[] { 1.0, 4.0, 2.0 }, Values(data));
			Assert.Equal(1, data.Cell);

		}

		[Fact]
		public void CursorsStayInRange()
		{
			var data = new MeasureData();
			Assert.Equal(-1, data.Group);
			Assert.Equal(-1, data.Cell);
			data.Items.Add(new MeasureGroup());
			data.Items.Add(new MeasureGroup());
			data.Items[1].Cells.Add(new MeasureCell { Value = 5 });

			data.Group = 1;
			// Cell 7 in a group of one is clamped to 0. Group 5 out of two falls back to 0, and
			// because group 0 has no cells the cell cursor becomes -1.
			data.Cell = 7;
			Assert.Equal(0, data.Cell);
			data.Group = 5;
			Assert.Equal(0, data.Group);
			Assert.Equal(-1, data.Cell);
		}

		[Fact]
		public void DataJsonAndBscanFilesAreWrittenAndReadBack()
		{
			var data = new MeasureData();
			data.Items.Add(new MeasureGroup());
			data.Items[0].Cells.Add(new MeasureCell { Value = 10.2, IsOk = true, Packet = "1.bin" });
			FileHelper.SaveMeasureData(data);

			var json = File.ReadAllText(Path.Combine(FileHelper.DirectoryPath, "data.json"));
			// Keys are in lower camel case, and an unset attachment is left out.
			Assert.Equal("[{\"cells\":[{\"value\":10.2,\"isOk\":true,\"packet\":\"1.bin\"}]}]", json);
			Assert.Equal(10.2, FileHelper.LoadDataFromFile().Items[0].Cells[0].Value);

			var bscan = new MeasureBscan { Mode = 1, MaxX = 100, MaxY = 10 };
			bscan.Items.Add(new MeasureBscanItem { Thickness = 10.1, IsOk = true, Gain = 10, Method = 2, HasContact = true });
			Assert.True(FileHelper.MakeBscanAndSave(bscan));

			var file = FileHelper.ListBscanFiles().Single();
			var loaded = FileHelper.LoadBscanFromFile(file.Name);
			Assert.Equal(10.1, loaded.Items.Single().Thickness);
			Assert.Equal(2, loaded.Items.Single().Method);
			Assert.Equal(100, loaded.MaxX);
			// A corrupt file loads as null.
			File.WriteAllText(file.FullName, "{broken");
			Assert.Null(FileHelper.LoadBscanFromFile(file.Name));
		}
	}
}
