/*
 * Checks that CoreLibrary.Settings writes and reads the phone's preferences file: a material list
 * round-trips as JSON, number text is parsed, and a missing key or material yields the given
 * default.
 */
using System.Collections.Generic;
using Android.App;
using EVROLIN;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>CoreLibrary.Settings over the phone's preferences file.</summary>
	public class SettingsTests
	{
		/// <summary>
		/// Each test gets a new preferences folder, so no value from an earlier test is read back.
		/// </summary>
		public SettingsTests()
		{
			ActivityThread.Init(Storage.NewFolder());
		}

		[Fact]
		public void MaterialListIsStoredAsJsonAndReadBack()
		{
			var materials = new List<Material>
			{
				new Material { Id = "1", Title = "Steel", Value = 5920 },
				new Material { Id = "2", Title = "Ice", Value = 3980 }
			};
			CoreLibrary.Settings.SetString(AppSettings.SET_MATERIALS, (object)materials);

			var stored = CoreLibrary.Settings.GetStringAs<List<Material>>(AppSettings.SET_MATERIALS);
			Assert.Equal(new[] { "Steel", "Ice" }, stored.ConvertAll(m => m.Title));
			Assert.Equal(3980, stored[1].Value);
			// The JSON keys are lower case, although the C# property is Title.
			Assert.Contains("\"title\":\"Ice\"", CoreLibrary.Settings.GetString(AppSettings.SET_MATERIALS));
		}

		[Fact]
		public void StoredNumberTextIsParsedAndMissingKeyGivesTheDefault()
		{
			CoreLibrary.Settings.SetString("pref_ascan_max", "2.50");

			Assert.Equal(2.5, CoreLibrary.Settings.GetStringAsNumber("pref_ascan_max", 10));
			Assert.Equal(10, CoreLibrary.Settings.GetStringAsNumber("pref_missing", 10));
			// With nothing stored, the current material is the built-in default.
			Assert.Equal(Const.DefaultMaterial.Value, AppSettings.Material.Value);
		}
	}
}
