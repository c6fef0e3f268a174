/*
 * Two choices of hand side: RightHand is 1 and LeftHand is 2.
 */
namespace EVROLIN
{
    public enum LayoutPosition
    {
        RightHand = 1,
        LeftHand = 2
    }
}
