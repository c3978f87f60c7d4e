/*
 * Four corners numbered 0 to 3, with the top row before the bottom and left before right.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	internal enum Corner
	{
		
		TopLeft = 0,
		
		TopRight = 1,
		
		BottomLeft = 2,
		
		BottomRight = 3
	}
}
