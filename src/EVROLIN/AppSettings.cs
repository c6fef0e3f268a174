/*
 * Typed static properties over the shared key-value settings store. Each property reads or writes
 * one key and supplies a default when nothing is stored. Enum values are stored as their integer
 * in string form.
 */
using EVROLIN.Utils;

namespace EVROLIN {
	/// <summary>
	/// class with app user settings
	/// </summary>
	public class AppSettings : CoreLibrary.Settings {
		public const string PREF_SECTION_COMMON = "pref_section_common";
		public const string PREF_SECTION_DEVELOPER = "pref_section_developer";
		public const string PREF_MATERIAL = "pref_material";
		public const string PREF_APP_ORIENTAION = "pref_app_orientaion";
		public const string PREF_APP_LANGUAGE = "pref_app_language";
		public const string PREF_MEASURE_UNIT = "pref_measure_unit";
		public const string PREF_VERSION = "pref_version";
		public const string PREF_DEVELOPER_ENABLED = "pref_developer_enabled";


		public const string SET_FIRST_LAUNCH = "set_first_launch";
		public const string SET_DEVELOPER_PREFERENCES_VISIBLE = "set_developer_options_visible";
		public const string SET_MATERIALS = "set_materials";

		public static Material Material {
			set {
				CoreLibrary.Settings.SetString(PREF_MATERIAL, value);
			}
			get {
				// Reads the stored string back as a Material, with Const.DefaultMaterial as the
				// fallback.
				return CoreLibrary.Settings.GetStringAs<Material>(PREF_MATERIAL, Const.DefaultMaterial);
			}
		}

		public static MeasureUnit Unit {
			set {
				// Stores the enum's underlying integer as a string; for example, a member with
				// value 1 becomes "1", and the getter parses it back.
				CoreLibrary.Settings.SetString(PREF_MEASURE_UNIT, ((int) value).ToString());
			}
			get {
				// When nothing is stored the getter yields Mm.
				return (MeasureUnit)CoreLibrary.Settings.GetStringAsInteger(PREF_MEASURE_UNIT, (int) MeasureUnit.Mm);
			}
		}

		public static AppOrientaion AppOrientaion {
			set {
				CoreLibrary.Settings.SetString(PREF_APP_ORIENTAION, ((int)value).ToString());
			}
			get {
				// Same integer-as-string storage as Unit. When nothing is stored the getter yields
				// Auto.
				return (AppOrientaion) CoreLibrary.Settings.GetStringAsInteger(PREF_APP_ORIENTAION, (int) AppOrientaion.Auto);
			}
		}

		public static bool IsDeveloperPreferencesVisible {
			set {
				CoreLibrary.Settings.SetBoolean(SET_DEVELOPER_PREFERENCES_VISIBLE, value);
			}
			get {
				// Both developer flags default to false when nothing is stored. They use separate
				// keys, so one can be set without the other.
				return CoreLibrary.Settings.GetBoolean(SET_DEVELOPER_PREFERENCES_VISIBLE, false);
			}
		}

		public static bool IsDeveloperEnabled {
			set {
				CoreLibrary.Settings.SetBoolean(PREF_DEVELOPER_ENABLED, value);
			}
			get {
				return CoreLibrary.Settings.GetBoolean(PREF_DEVELOPER_ENABLED, false);
			}
		}

	}
}
