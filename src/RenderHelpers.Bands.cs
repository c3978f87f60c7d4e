using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal partial class RenderHelpers
	{
		/// <summary>
		/// The bands between the control and the plot area: [0] left, [1] bottom (above the toolbar), [2] right, [3] top,
		/// the sides that ConstantLine.ComputeSetPropFlags reserves for its outside text.
		/// </summary>
		internal static Rectangle[] GetMarginBands(ref RECT rcControl, ref RECT rcChart, int nToolbarHeight)
		{
			// Math.Max keeps the bottom band at zero height instead of inverted when the toolbar
			// reaches up into the plot area.
			int bottom = rcControl.bottom - nToolbarHeight;
			return new Rectangle[] {
				Rectangle.FromLTRB(rcControl.left, rcChart.top, rcChart.left, rcChart.bottom),
				Rectangle.FromLTRB(rcChart.left, rcChart.bottom, rcChart.right, Math.Max(bottom, rcChart.bottom)),
				Rectangle.FromLTRB(rcChart.right, rcChart.top, rcControl.right, rcChart.bottom),
				Rectangle.FromLTRB(rcChart.left, rcControl.top, rcChart.right, rcChart.top)
			};
		}

		/// <summary>
		/// The bands of r around r2, as GetMarginBands orders them; a band thinner than prcMinSparing percent of r is left empty.
		/// </summary>
		internal static Rectangle[] CreateExpansionZones(ref RECT r, ref RECT r2, int prcMinSparing)
		{
			Rectangle[] zones = GetMarginBands(ref r, ref r2, 0);
			for (int i = 0; i < zones.Length; i++)
			{
				bool horz = (i & 1) == 0;
				// Even slots (left, right) are judged by width and odd slots (bottom, top) by
				// height. With prcMinSparing 10 and r 400 wide, a left band under 40 pixels
				// becomes empty.
				if ((horz ? zones[i].Width * 100 < r.Width * prcMinSparing : zones[i].Height * 100 < r.Height * prcMinSparing))
					zones[i] = Rectangle.Empty;
			}
			return zones;
		}
	}
}
