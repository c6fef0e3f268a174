/*
 * Adds string keys for settings and intent extras on top of the shared settings class, plus a
 * single helper that checks and requests the storage-write and coarse-location permissions
 * together.
 */
namespace GaugeMonitor.Utils {
    public class AppSettings : A1207Shared.AppSettings {
        public const string SET_MEASURE_ENABLED = "set_measure_enabled";
        public const string SET_SCAN_ENABLED = "set_scan_enabled";

        public const string EXTRA_BT_ACTION = "extra_bt_action";
        public const string EXTRA_BT_DEVICE_ADDRESS = "extra_bt_device_address";
        public const string EXTRA_BT_MSG_TOAST = "extra_bt_message_toast";

        public const string EXTRA_GROUP_INDEX = "extra_group_index";
        public const string EXTRA_CELL_INDEX = "extra_cell_index";
        public const string EXTRA_PROBE = "extra_probe";
        public const string EXTRA_FILE = "extra_file";

        /// <summary>
        /// The activity is cast to CoreLibrary.Activity, so passing an activity of any other type
        /// throws InvalidCastException before any permission is checked.
        /// </summary>
        public static bool CheckAllPermissions(Android.App.Activity context) {
            return CoreLibrary.Utils.Permissions.CheckAndRequestMultiplePermissions(
                (CoreLibrary.Activity)context,
                new[] {
                    Android.Manifest.Permission.WriteExternalStorage,
                    Android.Manifest.Permission.AccessCoarseLocation,
                }, CoreLibrary.PermissionRequest.All);
        }
    }
}
