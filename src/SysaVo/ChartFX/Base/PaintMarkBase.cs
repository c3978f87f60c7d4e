namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The paint context that the chart hands to each gallery's Paint, point by point.
	/// </summary>
	public class PaintMarkBase
	{
	}
}
