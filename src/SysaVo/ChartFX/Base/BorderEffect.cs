/*
 * Border drawing styles numbered 0 to 8, with None at zero.
 */
namespace SysaVo.ChartFX.Base
{
	public enum BorderEffect
	{
		None = 0,

		Raised = 1,

		Sunken = 2,

		Etched = 3,

		Contrast = 4,

		Solid = 5,

		NonAmbientHighlight = 6,

		Bottom = 7,

		GridFlat = 8
	}
}
