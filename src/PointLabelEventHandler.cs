/*
 * Defines the delegate type for handlers that receive a sender object and a PointLabelEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void PointLabelEventHandler(object sender, PointLabelEventArgs e);
}
