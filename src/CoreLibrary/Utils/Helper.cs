/*
 * Reads the battery level as a percentage and cancels Bluetooth device discovery when the adapter
 * is on and scanning.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;

namespace CoreLibrary.Utils
{
	public class Helper
	{
		public static int GetBatteryLevel()
		{
			IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged);
			// Registering a null receiver only returns the last sticky battery broadcast, so
			// nothing stays registered.
			Intent res = Application.Context.RegisterReceiver(null, ifilter);
			
			int level = res.GetIntExtra("level", -1);
			int scale = res.GetIntExtra("scale", -1);
			// Example: level 45 on a scale of 50 gives floor(90.0), which is 90.
			return (int) (System.Math.Floor((level * 100.0f) / scale));
		}
		
		public static void CancelBluetoothDiscovering()
		{
			BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
			
			if (bluetoothAdapter != null && bluetoothAdapter.IsEnabled && bluetoothAdapter.IsDiscovering)
			{
				bluetoothAdapter.CancelDiscovery();
			}
		}
	}
}
