/*
 * Defines the delegate type for handlers that receive a sender object and a PersonalizedEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void PersonalizedEventHandler(object sender, PersonalizedEventArgs e);
}
