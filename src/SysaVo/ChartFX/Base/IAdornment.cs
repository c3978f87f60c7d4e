/*
 * Contract for an adornment tied to a host: it lays out its area through ref rectangles, reports
 * offsets toward another adornment, and draws through IGraphicsEx with paint state or straight
 * onto a Graphics.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IAdornment
	{
		IAdornmentHost Host { get; set; }
		Color Color { get; set; }
		AdornmentFlags Flags { get; }
		void RecalcLayout(AdornmentItem dataType, ref Rectangle ptBounds, ref Rectangle rc, int iData);
		void GetInternalOffset(IAdornment target, InternalBorder dataType, out int x, out int y);
		AdornmentFlags Draw(AdornmentItem dataType, IGraphicsEx graphicsex, ref Rectangle rc, ref AdornmentInfo adornmentInfo, ref PaintInfo paint);
		void Draw(Graphics g, Rectangle rc, Color backColor);
	}
}
