/*
 * Defines the delegate type for handlers that receive a sender object and a MouseEventArgsX.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void MouseEventHandlerX(object sender, MouseEventArgsX e);
}
