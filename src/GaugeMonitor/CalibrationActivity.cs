/*
 * Hosts a calibration fragment under a support toolbar for one probe, which arrives as a
 * serialized string in the launching intent. The result is set to Canceled first, so leaving the
 * screen by any route other than CalibrationComplete reports a cancel. CalibrationComplete returns
 * the probe, rewritten through ToString, under the same extra key with an Ok result and then
 * closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using A1207Shared;

namespace GaugeMonitor
{
    [Activity(
        Label = "@string/App.CalibrationName",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Locale | ConfigChanges.KeyboardHidden)]
    public class CalibrationActivity : ResultActivity
    {
        private Android.Support.V7.Widget.Toolbar _toolbar;

        private Probe _probe;

        private GaugeMonitor.Fragments.Calibration.CalibrationFragment _fragmentCalibration;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityCalibration);

            // Create your application here
            SetResult(Android.App.Result.Canceled);

            // //////////////////////
            // Support toolbar
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            // The toolbar's navigation button goes through the same back handling as the hardware
            // back key.
            _toolbar.NavigationClick += (s, e) => OnBackPressed();

            // //////////////////////
            // Create Calibration Fragment
            _fragmentCalibration = new GaugeMonitor.Fragments.Calibration.CalibrationFragment();
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.flay_main, _fragmentCalibration);
            transaction.Commit();

            // _probe must be set here before CalibrationComplete can run, since that method calls
            // ToString on it.
            string data = this.Intent.GetStringExtra(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE);
            _probe = Probe.Deserialize(data);
        }

        public void CalibrationComplete()
        {
            Intent data = new Intent();
            // The probe goes back under the same extra key it arrived with.
            data.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE, _probe.ToString());
            SetResult(Android.App.Result.Ok, data);

            Finish();
        }
    }
}
