/*
 * Defines the delegate type for handlers that receive a sender object and an AxisEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void AxisEventHandler(object sender, AxisEventArgs e);
}
