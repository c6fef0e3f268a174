/*
 * Mm is set to 1, so Inch takes the implicit value 2.
 */
namespace EVROLIN
{
	public enum MeasureUnit
	{
		Mm = 1,
		Inch
	}
}
