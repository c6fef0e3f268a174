/*
 * Values 10 to 13 match Android's BluetoothAdapter state constants; None is minus one.
 */
namespace CoreLibrary
{
    public enum BluetoothState
    {
        None = -1,
        Off = 10,
        TurningOn = 11,
        On = 12,
        TurningOff = 13
    }
}
