/*
 * Interlace direction: none (zero, the default), horizontal or vertical.
 */
namespace SysaVo.ChartFX.Base
{
	public enum Interlaced
	{
		NoInterlace = 0,

		Horizontal = 1,

		Vertical = 2
	}
}
