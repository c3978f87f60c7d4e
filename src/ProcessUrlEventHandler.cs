/*
 * Defines the delegate type for handlers that receive a sender object and a ProcessUrlEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void ProcessUrlEventHandler(object sender, ProcessUrlEventArgs e);
}
