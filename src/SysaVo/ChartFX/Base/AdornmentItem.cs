/*
 * Which part an adornment lays out or draws; DefaultBorder handles only Frame.
 */
namespace SysaVo.ChartFX.Base
{
	public enum AdornmentItem
	{
		Frame = 0,

		BackFrame = 3	// BaseFrame's ItemBack
	}
}
