/*
 * Base Android activity that looks up the device's Bluetooth and NFC adapters when created and
 * closes itself if Bluetooth is absent. Subclasses use the adapter properties and check helpers,
 * and call IntentEnableBT to ask the user to turn Bluetooth on.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Widget;

namespace CoreLibrary {

	public abstract class Activity : BaseActivity
	{

		public NfcAdapter NfcAdapter { get; private set; }
		public BluetoothAdapter BtAdapter { get; private set; }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            BtAdapter = BluetoothAdapter.DefaultAdapter;
            // Without Bluetooth the activity finishes and returns before the NFC lookup, so
            // NfcAdapter stays null.
            if (!this.HasBluetooth()) {
                // Device does not support Bluetooth
                Toast.MakeText(this, Resource.String.Error_Bluetooth_NotAvailable, ToastLength.Long).Show();
                Finish();
                return;
            }

            NfcAdapter = NfcAdapter.GetDefaultAdapter(this);
		}


		#region bluetooth logic
		public void IntentEnableBT() {
			Intent enableBluetoothIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
            // The request code identifies this result in OnActivityResult.
            StartActivityForResult(enableBluetoothIntent, (int) BluetoothAction.Enable);
		}

		#endregion

		#region device functionality verification

        public bool HasBluetooth() {
            return BtAdapter != null;
		}

		/// <summary>
		/// NfcAdapter is null on devices without NFC, or when OnCreate returned early.
		/// </summary>
		public bool HasNFC() {
			return (NfcAdapter != null);
		}

		public bool IsNFCIntent(Intent intent) {
			return (NfcAdapter.ActionNdefDiscovered.Equals(intent.Action));
		}

		#endregion

	}

}
