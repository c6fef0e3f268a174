/*
 * The Permissions helpers cast these values to int and pass them as request codes; All is 0.
 */
namespace CoreLibrary
{
    public enum PermissionRequest
    {
        All = 0,
        Storage = 1,
        BluetoothDevice = 2
    }
}
