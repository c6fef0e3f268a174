/*
 * Auto is 1, so OnlyVertically is 2 and OnlyHorizontally is 3.
 */
namespace EVROLIN
{
	public enum AppOrientaion
	{
		Auto = 1,
		OnlyVertically,
		OnlyHorizontally
	}
}
