/*
 * Extends the shared settings with Android start-up work. Init fills defaults and picks a language
 * only on the first launch, then applies the stored orientation and language to the activity and
 * keeps its screen on. ApplyScreenOrientaion and ApplyLocalization read the stored preferences and
 * can also be called on their own after the user changes them.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using CoreLibrary.Utils;
using Java.Util;

namespace CoreLibrary {
    /// <summary>
    /// class with app user settings - extended from core settings
    /// </summary>
    public class AppSettings : EVROLIN.AppSettings {
        #region init
        public const string SET_RESULT_ACTICITY_LAUNCHED = "set_result_activity_launched";
        public const string SET_PREFERENCES_INIT = "set_preferences_init";
        public const string EXTRA_MATERIAL = "extra_material";

		/// <summary>
        /// init values after plattform start
		/// </summary>
		/// <param name="activity"></param>
		/// <param name="preferencesResourceId"></param>
        public static void Init(Android.App.Activity activity, int preferencesResourceId) {
            // The first-launch flag reads as true until it is stored. It is set to false only at
            // the end of this block, so an exception inside the block repeats the whole setup on
            // the next start.
            if(Settings.GetBoolean(SET_FIRST_LAUNCH, true)) {
                // Wipes every stored value before the resource defaults are loaded.
                Settings.Clear();

                // init the default settings from resourse file
                Settings.InitDefaultValues(preferencesResourceId, false);

                // set default language 
                string[] applicationLanguages = activity.Resources.GetStringArray(Resource.Array.app_language_keys);
                Java.Util.Locale androidLocales = Java.Util.Locale.Default;
                bool changed = false;
                // Each key is split at '_' and its second part is read, so every entry needs the
                // language_country form. For example, with device locale de/AT the key de_AT is
                // chosen over de_DE.
                foreach(var language in applicationLanguages) {
                    string[] countries = language.Split(new char[] { '_' });
                    if (countries[0] == androidLocales.Language && countries[1] == androidLocales.Country) {
                        Settings.SetString(PREF_APP_LANGUAGE, language);
                        changed = true;
                        break;
                    }
                }
                // With no exact match, the first key with the same language is taken whatever its
                // country. If no key shares the language, nothing is stored here and
                // ApplyLocalization falls back to what is stored or to Const.DEFAULT_LANGUAGE.
                if (!changed) { 
                    foreach (var language in applicationLanguages) {
                        string[] countries = language.Split(new char[] { '_' });
                        if (countries[0] == androidLocales.Language) {
                            Settings.SetString(PREF_APP_LANGUAGE, language);
                            break;
                        }
                    }
                }
                Settings.SetBoolean(SET_FIRST_LAUNCH, false);
            }

            // Orientation and language are applied on every call, not only on the first launch,
            // because they set state on the given activity.
            ApplyScreenOrientaion(activity);

			ApplyLocalization(activity);

			// set always on
			activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }

        /// <summary>
        /// change app orientation
        /// </summary>
		/// <param name="activity"></param>
        public static void ApplyScreenOrientaion(Android.App.Activity activity) {
            // Values outside these three cases leave the activity's requested orientation as it
            // was.
            switch (AppOrientaion) {
                case EVROLIN.AppOrientaion.Auto:
					activity.RequestedOrientation = ScreenOrientation.Unspecified;
                    break;
                case EVROLIN.AppOrientaion.OnlyVertically:
					activity.RequestedOrientation = ScreenOrientation.SensorPortrait;
                    break;
                case EVROLIN.AppOrientaion.OnlyHorizontally:
					activity.RequestedOrientation = ScreenOrientation.SensorLandscape;
                    break;
            }
		}

		/// <summary>
		/// change app language
		/// </summary>
		/// <param name="activity"></param>
		public static void ApplyLocalization(Android.App.Activity activity) {
            //change locale and language
            string[] countries = Settings.GetString(PREF_APP_LANGUAGE, EVROLIN.Const.DEFAULT_LANGUAGE).Split(new char[] { '_' });
            // Changes the process-wide default locale. For example, "de_AT" gives
            // Locale("de","AT"), and "en" gives an empty country.
            Java.Util.Locale.Default = new Java.Util.Locale(countries[0], countries.Length > 1 ? countries[1] : "");

			Configuration configuration = activity.Resources.Configuration;
            configuration.Locale = Java.Util.Locale.Default;

            //include new language - not necessary
			if (BuildHelper.IsAtLeastAPI25()) {
				// On API 25 and above the locale comes from the configuration context and is put
				// into the activity's own resources.
				Context context = activity.CreateConfigurationContext(configuration);
				activity.Resources.UpdateConfiguration(context.Resources.Configuration, activity.Resources.DisplayMetrics);
			}
			else {
				activity.Resources.UpdateConfiguration(configuration, activity.Resources.DisplayMetrics);
			}
		}
		#endregion
    }
}
