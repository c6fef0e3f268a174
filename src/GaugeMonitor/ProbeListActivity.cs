/*
 * Shows the probes listed in the probes.json asset. Tapping one opens CalibrationActivity for that
 * probe and waits for its result. When calibration ends with Ok, the probe string it returns is
 * passed back to this activity's caller and this activity closes. Any other outcome leaves it open
 * with its Canceled default.
 */
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using A1207Shared;
using GaugeMonitor.Adapters;
using GaugeMonitor.Classes;
using EVROLIN.Utils;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace GaugeMonitor
{
	[Activity(Label = "@string/App.ProbeName", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class ProbeListActivity : ResultActivity
	{		
		private Toolbar _toolbar;
		protected IList<Probe> Probes = new List<Probe>();
		protected ListView List;
		protected ProbeAdapter Adapter;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.ProbeList);
			// Canceled stays the result unless a calibration completes, so backing out reports no
			// probe.
			SetResult(Result.Canceled);

			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);

			_toolbar.NavigationClick += delegate { OnBackPressed(); };

			Probes = GetDefaultProbes();
			Adapter = new ProbeAdapter(this, Probes);
			
			List = FindViewById<ListView>(Resource.Id.list);
			List.Adapter = Adapter;
			List.ItemClick += ListViewOnItemClick;
		}
		
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) 
		{
			// The request code matches StartActivityForResult in ListViewOnItemClick. The probe
			// string from calibration is passed on unchanged under the same key.
			if (requestCode == (int) CoreLibrary.ActivityRequest.Calibration && resultCode == Result.Ok)
			{
				// An Ok calibration result must carry the probe string in its extras, because
				// data.Extras is read directly.
				var probeString = data.Extras.GetString(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE);
				var intent = new Intent();
				intent.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE, probeString);
				SetResult(Result.Ok, intent);
				Finish();
			}
			base.OnActivityResult(requestCode, resultCode, data);
		}
		
		private List<Probe> GetDefaultProbes()
		{
			string json;
			using (var sr = new StreamReader(Assets.Open("probes.json")))
			{
				json = sr.ReadToEnd();
			}

			return JsonSerializer.Deserialize<List<Probe>>(json);
		}

		private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var probe = Adapter.GetItem(e.Position);
			var intent = new Intent(this, typeof(CalibrationActivity));
			// The probe goes to calibration in its string form, and the request code lets
			// OnActivityResult recognise the reply.
			intent.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_PROBE, probe.ToString());
			StartActivityForResult(intent, (int) CoreLibrary.ActivityRequest.Calibration);
		}
	}
}
