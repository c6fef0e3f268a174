/*
 * Abstract support-library fragment base that writes one debug log line per lifecycle callback,
 * tagged with the runtime Java class so subclasses log their own name. Setup callbacks call the
 * base first and then log; teardown callbacks log before handing off to the base.
 */
using Utils = CoreLibrary.Utils;

namespace CoreLibrary
{
    public abstract class Fragment : Android.Support.V4.App.Fragment
    {
        public override void OnCreate(Android.OS.Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Class is concatenated directly here, which yields the same text as the explicit
            // ToString calls below.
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
