/*
 * Stacking mode for series: None, Normal or Full.
 */
namespace SysaVo.ChartFX.Base
{
	public enum Stacked
	{
		None = 0,

		Normal = 1,

		Full = 2
	}
}
