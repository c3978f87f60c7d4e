/*
 * Display services for a chart: its font, repainting, margin updates and reads, element colours,
 * and one integer conversion (XScrToPrn).
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IDisplayInfo
	{
		Font Font { get; }
		void Repaint();
		void UpdateMargin(SetPropFlag nFlags);
		void GetMargins(ref Size bounds, ref Size decorationExtents);
		Color GetElementColor(ElementColor elem, Color color);
		int XScrToPrn(int n);
	}
}
