/*
 * Adds the same lifecycle debug logging to the compat preference fragment. Subclasses still supply
 * the preference screen through PreferenceFragmentCompat's abstract OnCreatePreferences. Setup
 * callbacks log after the base call, teardown callbacks before it.
 */
using Android.OS;
using Android.Support.V7.Preferences;

namespace CoreLibrary
{
    public abstract class PreferenceFragment : PreferenceFragmentCompat
    {
        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            Utils.Log.Debug(Class + " - OnCreate");
        }

        public override void OnStart() {
            base.OnStart();
            Utils.Log.Debug(Class.ToString() + " - OnStart");
        }

        public override void OnResume() {
            base.OnResume();
            Utils.Log.Debug(Class.ToString() + " - OnResume");
        }

        public override void OnPause() {
            // Logging before base.OnPause puts this message ahead of anything the base logs while
            // pausing, which mirrors the order used for OnResume.
            Utils.Log.Debug(Class.ToString() + " - OnPause");
            base.OnPause();
        }

        public override void OnStop() {
            Utils.Log.Debug(Class.ToString() + " - OnStop");
            base.OnStop();
        }

        public override void OnDestroy() {
            Utils.Log.Debug(Class.ToString() + " - OnDestroy");
            base.OnDestroy();
        }
    }
}
