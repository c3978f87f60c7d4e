/*
 * Defines the delegate type for handlers that receive a sender object and a
 * ConditionalAttributesEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void ConditionalAttributesEventHandler(object sender, ConditionalAttributesEventArgs e);
}
