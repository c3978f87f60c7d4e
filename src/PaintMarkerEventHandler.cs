/*
 * Defines the delegate type for handlers that receive a sender object and a PaintMarkerEventArgs.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public delegate void PaintMarkerEventHandler(object sender, PaintMarkerEventArgs e);
}
