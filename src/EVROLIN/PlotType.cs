/*
 * Empty is set to 1, so Filled takes the implicit value 2.
 */
namespace EVROLIN
{
	public enum PlotType
	{
		Empty = 1,
		Filled
	}
}
