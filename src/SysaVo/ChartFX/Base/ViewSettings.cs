using System;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The paint context of a whole picture: what the axes, titles, stripes and constant lines draw with. It is also
	/// the <see cref="PaintMarkBase"/> the galleries get, so the graphics, the 3D engine, the highlight mode and the
	/// hit-test pass are the ones PaintMarkBase carries.
	/// </summary>
	internal class ViewSettings : PaintMarkBase
	{
		// the chart is drawn in true 3D (rotated view)
		internal bool m_b3DViewVal;

		internal ViewSettings()
		{
		}

		/// <summary>
		/// The colour of a series' or point's element as the highlight mode shows it: dimmed towards the plot's
		/// background in the Dim mode, unchanged otherwise.
		/// </summary>
		internal Color ApplyHighlight(Color color, int series, int point, bool border)
		{
			if ((m_modeHighlight & HighlightModes.Dim) == 0 || color.A == 0)
				return color;
			Color back = AreaColor.A != 0 ? AreaColor : Color.White;
			return Color.FromArgb(color.A, (color.R + back.R) / 2, (color.G + back.G) / 2, (color.B + back.B) / 2);
		}

		/// <summary>
		/// The colour of a text or line that belongs to a series or point, as the highlight mode shows it.
		/// </summary>
		internal Color SetupForeColor(Color color, int series, int point, bool border)
		{
			return ApplyHighlight(color, series, point, border);
		}

		/// <summary>
		/// Draws a line across the plot area at a value of an axis; returns its pixel, or -1 when the value is
		/// outside the plot. Without bDrawLine it only computes the pixel (the line's text still goes there).
		/// </summary>
		internal int TempValueMarker(bool bReverse, double value, Axis axis, bool bHorz, Line line, ElementColor elem, bool bDrawLine, int series, int point)
		{
			Rectangle plot = m_rcChart;
			int pixel = axis.ValueToPixel(value);
			if (bHorz ? pixel < plot.Left || pixel > plot.Right : pixel < plot.Top || pixel > plot.Bottom)
				return -1;
			if (bDrawLine && !m_bDetecting)
			{
				Color color = m_scaleInfo.GetElementColor(elem, line.Color);
				if (m_modeHighlight != HighlightModes.Normal)
					color = SetupForeColor(color, series, point, false);
				using (Pen pen = line.CreatePen(color))
				{
					if (bHorz)
						m_gx.DrawLine(pen, pixel, plot.Top, pixel, plot.Bottom);
					else
						m_gx.DrawLine(pen, plot.Left, pixel, plot.Right, pixel);
				}
			}
			return pixel;
		}

		/// <summary>
		/// Fills the band of the plot area between two pixels of a horizontal axis.
		/// </summary>
		internal void XYStripeArea(Brush brush, int px1, int px2)
		{
			Rectangle plot = m_rcChart;
			int left = Math.Max(Math.Min(px1, px2), plot.Left), right = Math.Min(Math.Max(px1, px2) + 1, plot.Right);
			if (right > left)
				m_gx.FillRectangle(brush, Rectangle.FromLTRB(left, plot.Top, right, plot.Bottom));
		}

		/// <summary>
		/// Fills the band of the plot area between two pixels of a vertical axis.
		/// </summary>
		internal void XZYStripeArea(Brush brush, int px1, int px2)
		{
			Rectangle plot = m_rcChart;
			int top = Math.Max(Math.Min(px1, px2), plot.Top), bottom = Math.Min(Math.Max(px1, px2) + 1, plot.Bottom);
			if (bottom > top)
				m_gx.FillRectangle(brush, Rectangle.FromLTRB(plot.Left, top, plot.Right, bottom));
		}
	}
}
