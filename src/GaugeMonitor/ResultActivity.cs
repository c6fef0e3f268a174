using Android.App;

namespace GaugeMonitor
{
	public abstract class ResultActivity : Activity
	{
		protected override void OnResume()
		{
			base.OnResume();
			// This flag is true only while a derived activity is in the foreground.
			CoreLibrary.Settings.SetBoolean("set_result_activity_launched", true);
		}

		protected override void OnPause()
		{
			CoreLibrary.Settings.SetBoolean("set_result_activity_launched", false);
			base.OnPause();
		}
	}
}
