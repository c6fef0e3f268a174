/*
 * While any subclass is in the foreground, a shared boolean setting is true; it is set after
 * resume and cleared before pause.
 */
using Android.App;

namespace GaugeMonitor
{
	public abstract class ResultActivity : Activity
	{
		protected override void OnResume()
		{
			base.OnResume();
			CoreLibrary.Settings.SetBoolean(CoreLibrary.AppSettings.SET_RESULT_ACTICITY_LAUNCHED, true);
		}

		protected override void OnPause()
		{
			CoreLibrary.Settings.SetBoolean(CoreLibrary.AppSettings.SET_RESULT_ACTICITY_LAUNCHED, false);
			base.OnPause();
		}
	}
}
