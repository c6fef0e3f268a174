/*
 * Gives each activity request kind a fixed integer value; None is minus one and no member uses 2.
 */
namespace CoreLibrary
{
    public enum ActivityRequest
    {
        None = -1,
        EnableBT = 1,
        SelectGroup = 3,
        SelectCell = 4,
        SelectMaterial = 5,
        SelectProbe = 6,
        Calibration = 7,
        Code = 8,
        SelectFile = 9,
        SelectBscan = 10,
        SelectMap = 11,
        View = 12
    }
}
