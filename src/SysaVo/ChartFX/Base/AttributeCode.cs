/*
 * Codes 0 to 3 for a kind of attribute: colour, link, labels, bar contents.
 */
namespace SysaVo.ChartFX.Base
{
	public enum AttributeCode
	{
		Color = 0,

		Link = 1,

		Labels = 2,

		BarContents = 3
	}
}
