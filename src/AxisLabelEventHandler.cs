/*
 * Defines the delegate type for handlers that receive a sender object and an AxisLabelEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void AxisLabelEventHandler(object sender, AxisLabelEventArgs e);
}
