/*
 * Numeric IDs of chart commands, numbered 1 to 4; no member is zero.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public enum CommandID
	{
		ColorPicker = 1,

		AxisGridLines = 2,

		Labels = 3,

		PointKeepOutChartArea = 4
	}
}
