/*
 * A two-member enum: None is minus one and Enable is one.
 */
namespace CoreLibrary
{
    public enum BluetoothAction
    {
        None = -1,
        Enable = 1
    }
}
