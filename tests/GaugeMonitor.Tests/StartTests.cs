/*
 * Checks a first launch with empty storage: the app opens on the Connectivity tab with the default
 * unit and language stored, and menu taps switch tabs.
 */
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The start: the app launched through the phone.</summary>
	public class StartTests
	{
		[Fact]
		public void FirstStartOpensOnConnectivityAndTheMenuSwitchesTabs()
		{
			var app = new App();

			Assert.StartsWith("[MainActivity]", app.Screen);
			// The asterisk marks the current tab.
			Assert.Matches(@"menu: item_battery\[battery_\w+\] item_digit\S* item_ascan\S* item_bscan\S* \*item_connectivity\S* item_settings", app.Screen);
			Assert.Contains("fab_add_device FloatingActionButton", app.Screen);
			Assert.Equal("1", CoreLibrary.Settings.GetString("pref_measure_unit"));
			Assert.Equal("en_US", CoreLibrary.Settings.GetString("pref_app_language"));

			var digit = app.Run("menu item_digit");
			Assert.Contains("*item_digit", digit);
			Assert.Contains("field_ascan_value TextView \"\"", digit);
			Assert.DoesNotContain("fab_add_device", digit);

			Assert.Contains("pref_measure_unit ListPreference", app.Run("menu item_settings"));
			// The first-start A-scan axes run 0..10 and 0..100.
			Assert.Contains("ascan_plot AndroidAscanPlot bottom 0..10; left 0..100", app.Run("menu item_ascan"));
		}
	}
}
