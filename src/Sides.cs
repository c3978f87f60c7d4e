/*
 * Side bits Top 1, Bottom 2 and Left 4, with All as their union, 7.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	internal enum Sides
	{
		
		None = 0,
		
		Top = 1,
		
		Bottom = 2,
		
		Left = 4,
		
		All = 7
	}
}
