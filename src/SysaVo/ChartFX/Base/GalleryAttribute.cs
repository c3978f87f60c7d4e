/*
 * Codes 1 to 11 for gallery attributes; no member is zero, so default(GalleryAttribute) names none
 * of them.
 */
namespace SysaVo.ChartFX.Base
{
	public enum GalleryAttribute
	{
		ToolTip = 1,

		GroupSize = 2,

		BuiltIn = 3,

		BorderCount = 4,

		OffsetLegendMultArea = 5,

		SubType = 6,

		Reset = 7,

		NewDefaultValues = 8,

		PointLabels = 9,

		Components = 10,

		Design = 11
	}
}
