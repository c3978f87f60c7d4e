/*
 * Declares no members, so any value it holds comes from a cast.
 */
namespace SysaVo.ChartFX.Base
{
	public enum ImageToolTipStyle
	{
	}
}
