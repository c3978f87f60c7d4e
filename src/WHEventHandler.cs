/*
 * Defines the delegate type for handlers that receive a sender object and a WHEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void WHEventHandler(object sender, WHEventArgs e);
}
