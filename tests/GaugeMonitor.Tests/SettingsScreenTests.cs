/*
 * Drives the app's Settings tab through the phone's text commands, then checks the screen text,
 * the stored preferences and the commands the first gauge received. Each test starts a fresh App
 * with its own storage folder, mostly through Settings, which can connect to the bonded gauge
 * before opening the tab. Stored values and AppSettings are read after the app's steps, so they
 * reflect what the latest app wrote.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Support.V7.Preferences;
using EVROLIN;
using GaugeMonitor.Controls;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>The Settings tab and the screens it opens: materials, probes and calibration, the code screen, debug packets.</summary>
	public class SettingsScreenTests
	{
		/// <summary>
		/// Connecting is needed where a setting sends a command to the gauge or needs the probe
		/// list; with false the tab opens with no gauge link.
		/// </summary>
		static App Settings(bool connected = true)
		{
			var app = new App(null, App.Gauge + ",bonded");
			if (connected)
			{
				app.Connect();
			}
			app.Run("menu item_settings");
			return app;
		}

		/// <summary>
		/// Every DR is left out, so the EndsWith checks compare only the tail of the other commands
		/// the gauge got.
		/// </summary>
		static string Received(App app) => string.Join(",", app.Phone.Gauges[0].Gauge.Received.Where(c => c != "DR"));

		static string Stored(string key) => CoreLibrary.Settings.GetString(key);

		[Fact]
		public void EditedSettingsAreStoredShownAndUsed()
		{
			var app = Settings();

			// Option 2 switches to inches, so the A-scan maximum of 10 from the first start reads
			// 0.39 (10 / 25.4 ≈ 0.394).
			var screen = app.Run("pref pref_measure_unit 2");
			Assert.Contains("pref_measure_unit ListPreference \"" + Strings.Get("Pref_Measureunit_Title") + "\" summary=\"Inches\"", screen);
			Assert.Contains("summary=\"Steel - 0.2331 " + Strings.Get("i_velocity") + "\"", screen);
			Assert.Contains("pref_ascan_max EditNumberAutoPreference \"" + Strings.Get("Pref_AscanMax_Title") + "\" summary=\"0.39\"", screen);
			Assert.EndsWith("SM 0", Received(app));

			// A maximum typed as 0.5 inch is stored in millimetres, 0.5 × 25.4 = 12.7, and shown
			// back with two decimals.
			screen = app.Run("pref pref_ascan_max 0.5", "pref pref_gain 12", "pref pref_tact_mode 2");
			Assert.Contains("summary=\"0.50\"", screen);
			Assert.Equal("12.7", Stored("pref_ascan_max"));
			Assert.Contains("pref_gain EditTextPreference \"" + Strings.Get("Pref_Gain_Title") + "\" summary=\"12\"", screen);
			// The tail is compared in order, so the gain command must come again after the one
			// sent for the tact mode.
			Assert.EndsWith("SM 0,SG 12,SL 1,SG 12", Received(app));

			screen = app.Run("menu item_ascan");
			Assert.Contains("inftype_icon ImageView [knopka_mnual]", screen);
			// The plot reads the stored 12.7 back in inches as 0..0.5.
			Assert.Contains("ascan_plot AndroidAscanPlot bottom 0..0.5", screen);

			// The app is quit and a new App opens on the same storage folder, so these three
			// settings must survive a restart.
			app.Run("menu item_settings", "pref pref_app_orientaion 3", "pref pref_ascan_type 2", "pref pref_app_language ru_RU", "quit");
			app = new App(app.Storage, App.Gauge + ",bonded");
			Assert.Equal(Android.Content.Res.Orientation.Landscape, ActivityThread.Resources.Configuration.Orientation);
			Assert.Equal("ru", Java.Util.Locale.Default.Language);
			Assert.Contains("pager CustomViewPager\nApplets LinearLayout", app.Run("menu item_digit"));
			Assert.Contains("AreaSeries", app.Run("menu item_ascan"));
			// Layout 1 puts the velocity field above the applets row, which the restarted app
			// showed right after the pager.
			Assert.Matches("field_velocity_value TextView \"[^\"]*\"\nApplets LinearLayout", app.Run("menu item_settings", "pref pref_applet_layout 1", "menu item_digit"));
		}

		[Fact]
		public void AChosenMaterialIsStoredAndSentToTheGauge()
		{
			var app = Settings();

			var screen = app.Run("pref pref_material");
			Assert.StartsWith("[MaterialListActivity]", screen);
			Assert.Contains("[1] tw_title=\"" + Strings.Get("Material_Aluminum") + "\" tw_sub_title=\"6320 m/s\"", screen);

			// Item 1 is the Aluminum entry listed above.
			screen = app.Run("item list 1");
			Assert.Contains("pref_material Preference \"" + Strings.Get("Pref_Material_Title") + "\" summary=\"Aluminum - 6320 m/s\"", screen);
			Assert.Equal(6320, AppSettings.Material.Value);
			Assert.EndsWith("SS 6320", Received(app));
			app.Run("menu item_digit");
			// The velocity shows only once a reading arrives, hence the wait.
			app.Until("field_velocity_value TextView \"6320\"");
		}

		[Fact]
		public void MaterialsAreAddedEditedDeletedAndReset()
		{
			var app = Settings(connected: false);
			// Inches are chosen first, so the new material's velocity is typed in inch units.
			app.Run("pref pref_measure_unit 2", "pref pref_material", "menu ACT_MAIN_ADD_MATERIAL");

			// An empty title keeps the dialog open with the required error.
			var screen = app.Run("dialog positive");
			Assert.Contains("TextTitle EditText \"\" error=\"" + Strings.Get("RP_RequiredError") + "\"", screen);
			// The new entry lands at index 8, after the eight listed before it, and its title is
			// capitalised.
			screen = app.Run("type TextTitle ice", "type TextValue 0.1567", "dialog positive");
			Assert.Contains("[8] tw_title=\"Ice\" tw_sub_title=\"0.1567 " + Strings.Get("i_velocity") + "\"", screen);

			screen = app.Run("longitem list 8", "menu ACT_CBS_EDIT");
			Assert.Contains("TextValue EditNumber \"0.1567\"", screen);
			screen = app.Run("type TextTitle dry ice", "dialog positive");
			Assert.Contains("[8] tw_title=\"Dry ice\"", screen);

			// Deleting entry 0 leaves eight, so the edited material moves to index 7. Its 0.1567
			// in inches is stored in metres per second: 0.1567 × 25.4 × 1000 ≈ 3980.
			app.Run("longitem list 0", "menu ACT_CBS_DELETE", "dialog positive", "back");
			var stored = CoreLibrary.Settings.GetStringAs<System.Collections.Generic.List<Material>>("set_materials");
			Assert.Equal(8, stored.Count);
			Assert.Equal(("Dry ice", 3980.0), (stored[7].Title, stored[7].Value));
			Assert.Equal("Aluminum", AppSettings.Material.Title);

			// The reset restores Steel at the head of the stored list.
			app.Run("pref pref_material", "menu ACT_MAIN_RESET_MATERIAL", "dialog positive", "back");
			Assert.Equal("Steel", CoreLibrary.Settings.GetStringAs<System.Collections.Generic.List<Material>>("set_materials")[0].Title);
		}

		[Fact]
		public void AProbeIsCalibratedAndChosenOnlyWhenConnected()
		{
			var app = Settings(connected: false);
			// With no gauge link the probe list is refused: a toast shows and the Connectivity tab
			// becomes the current one.
			var screen = app.Run("pref pref_probe");
			Assert.Contains("toast: \"" + Strings.Get("connect_error_value_measurement") + "\"", screen);
			Assert.Contains("*item_connectivity", screen);

			app = Settings();
			screen = app.Run("pref pref_probe", "item list 1");
			Assert.StartsWith("[CalibrationActivity]", screen);
			Assert.Contains("tv_msg_hard_mode TextView \"" + Strings.Get("msg_ready_to_calibrate") + "\"", screen);

			// The calibration runs at the gauge's pace, so the test waits for the main screen to
			// return.
			app.Run("tap btn_start_calibration");
			screen = app.Until("[MainActivity]");
			Assert.Contains("pref_probe Preference \"" + Strings.Get("Pref_Probe_Title") + "\" summary=\"S0025 (2.5 " + Strings.Get("mhz") + ")\"", screen);
			Assert.Equal("S0025", A1207Shared.AppSettings.Probe.Title);
			Assert.Contains("DC", Received(app));
		}

		[Fact]
		public void LeavingTheCalibrationWhileItRunsEndsItQuietly()
		{
			var app = Settings();
			app.Run("pref pref_probe", "item list 1", "tap btn_start_calibration");
			app.Until("tv_msg_hard_mode TextView \"" + Strings.Get("msg_confirm_calibration") + "\"");

			// Backing out once the confirmation message shows, then waiting 1.5 s, must neither
			// crash nor change the probe.
			var screen = app.Run("back", "wait 1500");

			Assert.StartsWith("[ProbeListActivity]", screen);
			Assert.Equal("S0073", A1207Shared.AppSettings.Probe.Title);
		}

		[Fact]
		public void AGaugeThatDoesNotAnswerTheCalibrationIsReported()
		{
			var app = Settings();
			// The gauge is set to ignore calibration requests before the start is tapped.
			app.Run("pref pref_probe", "item list 1", "gauge calibration off", "tap btn_start_calibration");

			// The timeout is raised to 20 s, as the error comes only after the app stops waiting
			// for the gauge.
			app.Until(() => app.Screen.Contains("toast: \"" + Strings.Get("msg_calibration_request_error") + "\""), "the calibration to time out", 20000);
			Assert.StartsWith("[CalibrationActivity]", app.Screen);
			Assert.Contains("btn_start_calibration Button", app.Screen);
			Assert.Equal("S0073", A1207Shared.AppSettings.Probe.Title);
		}

		[Fact]
		public void TheDeveloperSectionAndTheCodeScreen()
		{
			var app = Settings(connected: false);
			Assert.DoesNotContain("pref_section_developer", app.Screen);

			// Seven taps on the version reveal the developer section.
			var screen = app.Run(Enumerable.Repeat("pref pref_version", 7).ToArray());
			Assert.Contains("pref_section_developer PreferenceCategory", screen);

			screen = app.Run("pref pref_developer_enabled");
			Assert.StartsWith("[CodeScreenActivity]", screen);
			// A wrong code shows an error in the field and leaves the flag false.
			screen = app.Run("type edit_txt 1111", "tap action_btn");
			Assert.Contains("edit_txt AppCompatEditText \"1111\" error=\"" + Strings.Get("IncorrectCode") + "\"", screen);
			Assert.False(CoreLibrary.Settings.GetBoolean("pref_developer_enabled"));

			screen = app.Run("type edit_txt 1234", "tap action_btn");
			Assert.StartsWith("[MainActivity]", screen);
			Assert.True(CoreLibrary.Settings.GetBoolean("pref_developer_enabled"));

			// Once the flag is set, seven more taps leave the section hidden.
			Assert.DoesNotContain("pref_section_developer", app.Run(Enumerable.Repeat("pref pref_version", 7).ToArray()));
		}

		[Fact]
		public void InDebugModeTheTabsMeasureASavedPacket()
		{
			// The gauge measures 3, which the digit tab shows as 03.00.
			var app = new App(null, App.Gauge + ",bonded,thickness=3");
			app.Connect();
			app.Run("menu item_digit");
			app.Until("field_ascan_value TextView \"03.00\"");
			app.Run("tap btn_enter");
			// The enter tap must have saved exactly one packet file, or Single fails.
			var packet = Directory.GetFiles(Path.Combine(app.Storage, "sdcard/A1207/packets")).Single();
			// The gauge then measures 8, so a later 03.00 can only come from the saved packet.
			app.Run("menu item_ascan", "long displayed_mode", "tap algorithms_button", "dialog item 1", "gauge thickness 8");
			app.Run(new[] { "menu item_settings" }.Concat(Enumerable.Repeat("pref pref_version", 7)).ToArray());

			var screen = app.Run("pref pref_debug_enabled");
			Assert.Contains("toast: \"" + Strings.Get("err_debug") + "\"", screen);
			// After 300 ms for requests still under way, the count must stay the same over 500 ms,
			// showing that debug mode stops polling the gauge.
			app.Run("wait 300");
			var requests = app.Phone.Gauges[0].Gauge.Received.Count;
			app.Run("wait 500");
			Assert.Equal(requests, app.Phone.Gauges[0].Gauge.Received.Count);

			screen = app.Run("pref pref_debug_data");
			Assert.Contains("system picker: " + Android.Content.Intent.ActionOpenDocument, screen);
			screen = app.Run("pick " + packet);
			// The summary shows the picked file's path without the storage folder and its sdcard
			// part.
			Assert.Contains("pref_debug_data Preference \"" + Strings.Get("Pref_DebugData_Title") + "\" summary=\"/A1207/packets/" + Path.GetFileName(packet) + "\"", screen);

			screen = app.Run("menu item_ascan", "tap radio_plot", "tap btn_plus", "tap btn_plus", "tap btn_plus", "tap btn_plus");
			Assert.Contains("inftype_icon ImageView [theta]", screen);
			Assert.Contains("counter TextView \"03.00\"", screen);
			// Switching tabs back and forth must keep measuring the packet and not the live gauge.
			screen = app.Run("menu item_digit", "menu item_settings", "menu item_digit", "menu item_settings", "menu item_digit", "menu item_settings", "menu item_digit");
			Assert.Contains("field_ascan_value TextView \"03.00\"", screen);
		}

		[Fact]
		public void NumberPreferencesShowTheUnitAndStoreMillimetres()
		{
			// The app is started only so that ActivityThread.Application exists; both preferences
			// are built directly under keys of their own.
			Settings(connected: false);
			var context = ActivityThread.Application;
			var auto = new EditNumberAutoPreference(context, null) { Key = "test_auto" };
			var reverse = new EditReverseNumberAutoPreference(context, null) { Key = "test_reverse" };
			auto.OnAttachedToHierarchy(new PreferenceManager(context));
			reverse.OnAttachedToHierarchy(new PreferenceManager(context));

			// In the first start's unit, text is kept as typed.
			auto.Text = "2.5";
			reverse.Text = "2.5";
			Assert.Equal(("2.5", "2.5"), (auto.Text, reverse.Text));

			AppSettings.Unit = MeasureUnit.Inch;
			auto.Text = "0.5";
			Assert.Equal("0.50", auto.Text);
			Assert.Equal("12.7", Stored("test_auto"));
			// The reverse preference converts the other way: 25.4 shown in inches is stored as
			// 1.0.
			reverse.Text = "25.4";
			Assert.Equal("25.40", reverse.Text);
			Assert.Equal("1.0", Stored("test_reverse"));
		}
	}
}
