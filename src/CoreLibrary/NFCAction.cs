/*
 * None is minus one, and DeviceFound, the only other member, is one.
 */
namespace CoreLibrary
{
    public enum NFCAction
    {
        None = -1,
        DeviceFound = 1
    }
}
