/*
 * Content inside a bar: it exposes its bar and size, answers bar events and hit tests, supplies
 * tooltip text and paints itself.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IBarClient
	{
		IBarImpl Bar { get; }
		Docked Docked { get; }
		int Width { get; }
		int Height { get; }
		int BarEvent(BarEvent nCommand, object pParam);
		void GetCompactDisplay(IGraphicsEx gx, Docked DockPos, ref Rectangle rArea, ref Size sizeAvail, ref Size sizeTotal);
		bool GetToolTipText(Point pt, ref string text);
		object HitTest(bool bClick, int x, int y, ref object obj, ref SysaVo.ChartFX.Internet.Server.HitType hit);
		bool PaintClient(PaintBar states, ref PaintInfo info);
		bool ShowToolTips();
	}
}
