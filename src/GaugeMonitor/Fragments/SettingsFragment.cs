/*
 * Shows the gauge settings as a preference screen: it writes stored values into the editors, keeps
 * each summary in step with what is saved, opens pickers for material, probe and packet file, and
 * sends some changes to a connected gauge through MainApplication.Service. OnCreatePreferences
 * inflates the screen, caches the entries it updates later, attaches click handlers and fills the
 * first summaries. OnActivityCreated then copies the stored values into the editors. While the
 * fragment is resumed it listens for preference changes. Picker results come back through
 * OnActivityResult, matched by request code. Seven taps on the version entry show or hide the
 * developer category.
 */
using Android.Content;
using Android.OS;
using Android.Support.V7.Preferences;
using Android.Widget;
using CoreLibrary;
using CoreLibrary.Utils;
using GaugeMonitor.Controls;
using GaugeMonitor.Utils;
using A1207Shared;
using EVROLIN.Utils;
using EVROLIN;
using System;
using System.Text;
using Environment = Android.OS.Environment;
using PackageInfoFlags = Android.Content.PM.PackageInfoFlags;
using AppSettings = EVROLIN.AppSettings;
using EditTextPreference = GaugeMonitor.Controls.EditTextPreference;
using Log = CoreLibrary.Utils.Log;

namespace GaugeMonitor.Fragments
{
    public class SettingsFragment : PreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Number of taps on the version entry that toggles the developer category. The counter
        /// starts again after each toggle.
        /// </summary>
        protected const int MAX_CLICKS = 7;

        /// <summary>
        /// Taps since the last toggle. It is kept only in this fragment instance and is not saved.
        /// </summary>
        private int _clicks;

        /// <summary>
        /// Kept after being removed from the screen so that OnVersionPreferenceClick can add the
        /// same category back.
        /// </summary>
        private PreferenceCategory _developerCategory;

        private Preference _materialPreference;

        private Preference _probePreference;

        private Preference _versionPreference;

        private Preference _debugDataPreference;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The casts in UpdateSharedPreferences rely on the preferences that
            // OnCreatePreferences has already inflated.
            UpdateSharedPreferences();

            // Init runs only when this page is the one the user sees. Otherwise the Bluetooth and
            // swipe reset is skipped.
            if (UserVisibleHint)
            {
                Init();
            }

            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            // SET_PREFERENCES_INIT is true only while the XML is inflated and is set back to false
            // right after.
            Settings.SetBoolean(CoreLibrary.AppSettings.SET_PREFERENCES_INIT, true);
            AddPreferencesFromResource(Resource.Xml.fragment_settings);
            Settings.SetBoolean(CoreLibrary.AppSettings.SET_PREFERENCES_INIT, false);

            // Each of these keys must exist in fragment_settings. Handlers are attached below
            // without a null check, and the category cast expects a PreferenceCategory.
            _developerCategory = (PreferenceCategory)FindPreference(AppSettings.PREF_SECTION_DEVELOPER);
            _materialPreference = FindPreference(AppSettings.PREF_MATERIAL);
            _probePreference = FindPreference(A1207Shared.AppSettings.PREF_PROBE);
            _versionPreference = FindPreference(AppSettings.PREF_VERSION);
            _debugDataPreference = FindPreference(A1207Shared.AppSettings.PREF_DEBUG_DATA);

            Material material = AppSettings.Material;
            _materialPreference.PreferenceClick += OnMaterialPreferenceClick;
            SetMaterialSummary(material);

            Probe probe = A1207Shared.AppSettings.Probe;
            _probePreference.PreferenceClick += OnProbePreferenceClick;
            SetProbeSummary(probe);

            _versionPreference.PreferenceClick += OnVersionPreferenceClick;
            SetVersionSummary();

            _debugDataPreference.PreferenceClick += OnDebugDataPreferenceClick;
            SetDebugDataSummary();

            // The six scan limits start with their stored value formatted in the current unit. A
            // missing value shows as 0.
            SetNumberSummary(A1207Shared.AppSettings.PREF_ASCAN_MIN);
            SetNumberSummary(A1207Shared.AppSettings.PREF_ASCAN_MAX);
            SetNumberSummary(A1207Shared.AppSettings.PREF_BSCAN_MIN_Y);
            SetNumberSummary(A1207Shared.AppSettings.PREF_BSCAN_MIN_X);
            SetNumberSummary(A1207Shared.AppSettings.PREF_BSCAN_MAX_Y);
            SetNumberSummary(A1207Shared.AppSettings.PREF_BSCAN_MAX_X);

            // hide or show developer 
            if (!AppSettings.IsDeveloperPreferencesVisible)
            {
                // The category leaves the screen, but _developerCategory still holds it for a
                // later toggle.
                PreferenceScreen.RemovePreference(_developerCategory);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Registration here pairs with removal in OnPause, so this fragment listens only
            // between resume and pause.
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }

        /// <summary>
        /// Keeps the summaries in step with the stored values. A unit, mode or gain chosen on this
        /// page is also sent to a connected gauge, as the measuring pages do for their toggles.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Commands go to the gauge only when this page is visible and the service is
            // connected. Otherwise the change is only saved and shown.
            var connected = UserVisibleHint && MainApplication.IsServiceConnected;
            switch (key)
            {
                case A1207Shared.AppSettings.PREF_ASCAN_MIN:
                case A1207Shared.AppSettings.PREF_ASCAN_MAX:
                case A1207Shared.AppSettings.PREF_BSCAN_MIN_X:
                case A1207Shared.AppSettings.PREF_BSCAN_MAX_X:
                case A1207Shared.AppSettings.PREF_BSCAN_MIN_Y:
                case A1207Shared.AppSettings.PREF_BSCAN_MAX_Y:
                    SetNumberSummary(key);
                    break;
                case AppSettings.PREF_MEASURE_UNIT:
                    // The limits and the material velocity are shown in the unit.
                    foreach (var numberKey in new[] { A1207Shared.AppSettings.PREF_ASCAN_MIN, A1207Shared.AppSettings.PREF_ASCAN_MAX, A1207Shared.AppSettings.PREF_BSCAN_MIN_X, A1207Shared.AppSettings.PREF_BSCAN_MAX_X, A1207Shared.AppSettings.PREF_BSCAN_MIN_Y, A1207Shared.AppSettings.PREF_BSCAN_MAX_Y })
                        SetNumberSummary(numberKey);
                    SetMaterialSummary(AppSettings.Material);
                    if (connected)
                        MainApplication.Service.SetMetric((byte)(AppSettings.Unit == MeasureUnit.Inch ? 0 : 1));
                    break;
                case A1207Shared.AppSettings.PREF_TACT_MODE:
                    if (connected)
                    {
                        // Manual mode is sent as 1 and any other mode as 0. On switching to
                        // manual, the stored gain follows, so the gauge starts from the app's
                        // value.
                        MainApplication.Service.SetSel((byte)(A1207Shared.AppSettings.Mode == TactMode.Manual ? 1 : 0));
                        if (A1207Shared.AppSettings.Mode == TactMode.Manual)
                            MainApplication.Service.SetGain((sbyte)A1207Shared.AppSettings.Gain);
                    }
                    break;
                case A1207Shared.AppSettings.PREF_GAIN:
                    if (connected)
                        MainApplication.Service.SetGain((sbyte)A1207Shared.AppSettings.Gain);
                    break;
                case A1207Shared.AppSettings.PREF_DEBUG_DATA:
                    SetDebugDataSummary();
                    break;
                case A1207Shared.AppSettings.PREF_DEBUG_ENABLED:
                    // A saved packet replaces the live ones in debug mode, so the live connection
                    // stops, and StartMeasuring says why; leaving debug mode connects again.
                    if (Activity is MainActivity activity)
                    {
                        if (A1207Shared.AppSettings.IsDebugEnabled)
                            activity.CancelMeasuring();
                        // StartMeasuring runs whether debug was turned on or off. It is preceded
                        // by CancelMeasuring only when debug is now enabled.
                        activity.StartMeasuring();
                    }
                    break;
            }
        }

        /// <summary>
        /// The material, probe and packet file chosen on the screens opened from this page. A new
        /// material's velocity also goes to a connected gauge, as on connect.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // A cancelled picker or a result without data changes nothing. The base call still
            // runs.
            if (resultCode == (int)Android.App.Result.Ok && data != null)
            {
                switch (requestCode)
                {
                    case (int)ActivityRequest.SelectMaterial:
                        // The material comes back as a serialized string and is stored before its
                        // summary is refreshed.
                        var material = Material.Deserialize(data.GetStringExtra(CoreLibrary.AppSettings.EXTRA_MATERIAL));
                        AppSettings.Material = material;
                        SetMaterialSummary(material);
                        if (MainApplication.IsServiceConnected)
                            MainApplication.Service.SetSpeed((short)material.Value);
                        break;
                    case (int)ActivityRequest.SelectProbe:
                        // The probe is only stored and shown. Nothing is sent to the gauge here.
                        var probe = Probe.Deserialize(data.GetStringExtra(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE));
                        A1207Shared.AppSettings.Probe = probe;
                        SetProbeSummary(probe);
                        break;
                    case (int)ActivityRequest.SelectFile:
                        // The picker answers with a document uri: its id, "primary:PATH", names the
                        // file under the external storage.
                        var documentId = Android.Provider.DocumentsContract.GetDocumentId(data.Data);
                        // For an id such as "primary:Download/a.bin", the text after the first
                        // colon, "Download/a.bin", is joined to the external storage root. With no
                        // colon, IndexOf gives -1, so the whole id is kept.
                        Settings.SetString(A1207Shared.AppSettings.PREF_DEBUG_DATA, System.IO.Path.Combine(Environment.ExternalStorageDirectory.AbsolutePath, documentId.Substring(documentId.IndexOf(':') + 1)));
                        SetDebugDataSummary();
                        break;
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public void Init()
        {
            // Called when the page becomes visible. It also lets the pager swipe again.
            Helper.CancelBluetoothDiscovering();

            // reset swipe layout
            if (View != null)
            {
                // The pager is looked up from the root view, since it lies outside this fragment's
                // own views. If it is absent, nothing changes.
                var pager = View.RootView.FindViewById<CustomViewPager>(Resource.Id.pager);
                if (pager != null)
                {
                    pager.DisableSwipe = false;
                }
            }
        }

        /// <summary>
        /// Writes the stored settings into the editor widgets so that each one opens showing the
        /// current value. The list entries get their enum's integer as text, and the scan limits
        /// get their Visual values formatted in the current unit.
        /// </summary>
        protected void UpdateSharedPreferences()
        {
            var unit = AppSettings.Unit;

            var gainKey = A1207Shared.AppSettings.PREF_GAIN;
            ((EditTextPreference)FindPreference(gainKey)).Text = "" + A1207Shared.AppSettings.Gain;

            var measureUnitKey = AppSettings.PREF_MEASURE_UNIT;
            ((ListPreference)FindPreference(measureUnitKey)).Value = "" + (int)AppSettings.Unit;

            var modeKey = A1207Shared.AppSettings.PREF_TACT_MODE;
            ((ListPreference)FindPreference(modeKey)).Value = "" + (int)A1207Shared.AppSettings.Mode;

            var ascanMinKey = A1207Shared.AppSettings.PREF_ASCAN_MIN;
            ((EditTextPreference)FindPreference(ascanMinKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualAscanMin, unit);
            SetNumberSummary(ascanMinKey);

            var ascanMaxKey = A1207Shared.AppSettings.PREF_ASCAN_MAX;
            ((EditTextPreference)FindPreference(ascanMaxKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualAscanMax, unit);
            SetNumberSummary(ascanMaxKey);

            var bscanMinXKey = A1207Shared.AppSettings.PREF_BSCAN_MIN_X;
            ((EditTextPreference)FindPreference(bscanMinXKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualBscanMinX, unit);
            SetNumberSummary(bscanMinXKey);

            var bscanMaxXKey = A1207Shared.AppSettings.PREF_BSCAN_MAX_X;
            ((EditTextPreference)FindPreference(bscanMaxXKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualBscanMaxX, unit);
            SetNumberSummary(bscanMaxXKey);

            var bscanMinYKey = A1207Shared.AppSettings.PREF_BSCAN_MIN_Y;
            ((EditTextPreference)FindPreference(bscanMinYKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualBscanMinY, unit);
            SetNumberSummary(bscanMinYKey);

            var bscanMaxYKey = A1207Shared.AppSettings.PREF_BSCAN_MAX_Y;
            ((EditTextPreference)FindPreference(bscanMaxYKey)).Text = MathHelper.FormatMeasureValueAuto(A1207Shared.AppSettings.VisualBscanMaxY, unit);
            SetNumberSummary(bscanMaxYKey);
        }

        protected void SetMaterialSummary(Material item)
        {
            if (_materialPreference == null)
            {
                return;
            }

            // Metric is the default. In inches the velocity is converted and shown with its own
            // label and decimals.
            string text = GetText(Resource.String.ms_velocity);
            double value = item.Value;
            int precision = EVROLIN.Const.DEFAULT_DECIMALS_VELOCITY_METRIC;
            if (AppSettings.Unit == MeasureUnit.Inch)
            {
                text = GetText(Resource.String.i_velocity);
                value = MathHelper.VelocityMetricToAmerican(item.Value);
                precision = EVROLIN.Const.DEFAULT_DECIMALS_VELOCITY_AMERICAN;
            }

            // The summary reads as the translated material title, a dash, the formatted velocity
            // and its unit label.
            _materialPreference.Summary = Translator.TranslateMaterial(Activity, item.Title) + " - " + MathHelper.FormatNumber(value, precision) + " " + text;
        }

        protected void SetProbeSummary(Probe item)
        {
            if (_probePreference == null)
            {
                return;
            }

            // The frequency is shown with one decimal, followed by the localized MHz label.
            _probePreference.Summary = item.Title + " (" + MathHelper.FormatNumber(item.Frequency, 1) + " " + Activity.GetText(Resource.String.mhz) + ")";
        }

        protected void SetDebugDataSummary()
        {
            if (_debugDataPreference == null)
            {
                return;
            }

            // remove external storage dir name
            var path = Settings.GetString(A1207Shared.AppSettings.PREF_DEBUG_DATA, "")
                .Replace(Environment.ExternalStorageDirectory.AbsolutePath, "");

            _debugDataPreference.Summary = path;
        }

        protected void SetNumberSummary(string key)
        {
            var pref = FindPreference(key);
            // A missing or empty value reads as 0. The number is read even when the key has no
            // preference on screen.
            var value = Settings.GetStringAsNumber(key, 0);
            if (pref != null)
            {
                // SummaryFormatted takes a Java character sequence, so the formatted text is
                // wrapped in a Java string.
                pref.SummaryFormatted = new Java.Lang.String(MathHelper.FormatMeasureValueAuto(value, EVROLIN.AppSettings.Unit));
            }
        }

        protected void SetVersionSummary()
        {
            if (_versionPreference == null)
            {
                return;
            }

            // get app version
            string version = "0.0.0";
            try
            {
                // Flags 0 asks for the basic package info, which carries VersionName.
                version = Context.PackageManager.GetPackageInfo(Context.PackageName, (PackageInfoFlags)0).VersionName;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException e)
            {
                Log.Error(e.Message);
            };

            _versionPreference.Summary = version;
        }


        void OnMaterialPreferenceClick(object sender, Preference.PreferenceClickEventArgs e)
        {
            // No extras are passed. The chosen material returns through OnActivityResult.
            var intent = new Intent(Activity, typeof(MaterialListActivity));
            // The request code identifies the material result when it comes back to this fragment.
            StartActivityForResult(intent, (int)ActivityRequest.SelectMaterial);
        }

        void OnProbePreferenceClick(object sender, Preference.PreferenceClickEventArgs e)
        {
            // Outside MainActivity the tap does nothing.
            if (Activity is MainActivity activity)
            {
                // must be connected
                if (!MainApplication.IsServiceConnected)
                {
                    // Without a connection, the probe list is not opened. The user is sent to the
                    // connectivity tab with a short message.
                    activity.SelectTab(Page.Connectivity);
                    Toast.MakeText(Activity, Resource.String.connect_error_value_measurement, ToastLength.Short).Show();
                    return;
                }

                var intent = new Intent(Activity, typeof(ProbeListActivity));
                // The request code identifies the probe result.
                StartActivityForResult(intent, (int)ActivityRequest.SelectProbe);
            }
        }

        private void OnVersionPreferenceClick(object sender, Preference.PreferenceClickEventArgs preferenceClickEventArgs)
        {
            // For example, taps one to six only count, and the seventh toggles the category and
            // resets to zero. Seven more taps toggle it back.
            _clicks++;

            if (_clicks >= MAX_CLICKS)
            {
                // The visibility flag is saved in settings, so OnCreatePreferences applies the
                // same choice when the screen is built again.
                if (AppSettings.IsDeveloperPreferencesVisible)
                {
                    AppSettings.IsDeveloperPreferencesVisible = false;
                    PreferenceScreen.RemovePreference(_developerCategory);
                }
                else
                {
                    AppSettings.IsDeveloperPreferencesVisible = true;
                    PreferenceScreen.AddPreference(_developerCategory);
                }

                _clicks = 0;
            }
        }

        private void OnDebugDataPreferenceClick(object sender, Preference.PreferenceClickEventArgs e)
        {
            // ActionOpenDocument returns a document uri, which the SelectFile case turns into a
            // storage path.
            var intent = new Intent(Intent.ActionOpenDocument);
            intent.AddCategory(Intent.CategoryOpenable);
            // The octet-stream type lets the picker offer raw binary files. The request code
            // identifies the chosen document.
            intent.SetType("application/octet-stream");
            StartActivityForResult(intent, (int)ActivityRequest.SelectFile);
        }
    }
}
