/*
 * Base activity for the app's screens: it sets the default font file, loads AppSettings from the
 * settings XML on creation and, while in the foreground, sends NFC NDEF messages of the shared
 * MIME type to MainActivity.
 */
using Android.App;
using Android.Content;
using CoreLibrary;
using MActivity = Android.App.Activity;

namespace GaugeMonitor {
	public abstract class Activity : CoreLibrary.Activity {
		protected override string DefaultFont {
			get { return "Lato_Bold.ttf"; }
		}

		protected override void OnCreate(Android.OS.Bundle bundle) {
			base.OnCreate(bundle);
			AppSettings.Init(this, Resource.Xml.fragment_settings);
		}

		protected override void OnResume() {
			base.OnResume();
			if (HasNFC()) {
				Intent intent = new Intent(this, typeof(MainActivity));
				// SingleTop with ClearTop brings an existing MainActivity forward instead of
				// stacking a new copy.
				intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
				IntentFilter ndefFilter = new IntentFilter();
				ndefFilter.AddAction(Android.Nfc.NfcAdapter.ActionNdefDiscovered);
				ndefFilter.AddCategory("android.intent.category.DEFAULT");
				ndefFilter.AddDataType(A1207Shared.Const.NFC_MIMETYPE);
				IntentFilter[] filter = new IntentFilter[] {
					ndefFilter
				};
				NfcAdapter.EnableForegroundDispatch(this, PendingIntent.GetActivity(this, 1, intent, 0), filter, null);
			}
		}

		protected override void OnPause() {
			// Foreground dispatch is disabled before base.OnPause runs, pairing with the enable in
			// OnResume.
			if (HasNFC()) {
				NfcAdapter.DisableForegroundDispatch(this);
			}
			base.OnPause();
		}
	}
}
