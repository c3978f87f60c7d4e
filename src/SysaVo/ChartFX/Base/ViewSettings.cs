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
		/// A point of the plot's front as the turned view (View3D) shows it; flat, the point itself.
		/// </summary>
		internal Point Front(int x, int y)
		{
			Point3D p;
			p.x = x;
			p.y = y;
			p.z = 0;
			return m_b3DViewVal ? m_px3D.Proyect(ref p) : new Point(x, y);
		}

		/// <summary>
		/// Draws a horizontal or vertical line across the plot area. In the turned view it lies on the back wall, as
		/// deep as the scene, and comes to it from the front along the side wall or the floor that the view looks at.
		/// </summary>
		internal void WallLine(Pen pen, int x1, int y1, int x2, int y2)
		{
			if (!m_b3DViewVal)
			{
				m_gx.DrawLine(pen, x1, y1, x2, y2);
				return;
			}
			Point3D normal;
			int z = m_scaleInfo.m_zMax;
			int x = y1 != y2 ? x1 : m_px3D.IsVisible(-100, 0, 0, out normal) ? Math.Max(x1, x2) : Math.Min(x1, x2);
			int y = y1 == y2 ? y1 : m_px3D.IsVisible(0, -100, 0, out normal) ? Math.Min(y1, y2) : Math.Max(y1, y2);
			m_px3D.MoveTo3D(m_gx, x, y, 0);
			m_px3D.LineTo3D(m_gx, pen, x, y, z);
			m_px3D.MoveTo3D(m_gx, x1, y1, z);
			m_px3D.LineTo3D(m_gx, pen, x2, y2, z);
		}

		/// <summary>
		/// Fills a rectangle of the plot area. In the turned view it lies on the back wall, and a band as wide as the
		/// plot goes on over the side wall the view looks at, a band as high as the plot over the floor.
		/// </summary>
		internal void FillWall(Brush brush, Rectangle r)
		{
			if (!m_b3DViewVal)
			{
				m_gx.FillRectangle(brush, r);
				return;
			}
			Point3D normal;
			int z = m_scaleInfo.m_zMax;
			int x = m_px3D.IsVisible(-100, 0, 0, out normal) ? r.Right : r.Left;
			int y = m_px3D.IsVisible(0, -100, 0, out normal) ? r.Top : r.Bottom;
			FillFace(brush, r.Left, r.Top, z, r.Right, r.Bottom, z);
			if (r.Width >= m_rcChart.Width)
				FillFace(brush, x, r.Top, 0, x, r.Bottom, z);
			if (r.Height >= m_rcChart.Height)
				FillFace(brush, r.Left, y, 0, r.Right, y, z);
		}

		// the face of the box between two corners that share x, y or z, through the 3D engine
		private void FillFace(Brush brush, int x0, int y0, int z0, int x1, int y1, int z1)
		{
			Point3D[] face = new Point3D[4];
			for (int k = 0; k < 4; k++)
			{
				bool across = k == 1 || k == 2, down = k >= 2;
				face[k].x = across ? x1 : x0;
				face[k].y = down ? y1 : y0;
				face[k].z = (x0 == x1 ? across : down) ? z1 : z0;
			}
			m_px3D.Polygon3D(m_gx, face, 4, brush, null);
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
						WallLine(pen, pixel, plot.Top, pixel, plot.Bottom);
					else
						WallLine(pen, plot.Left, pixel, plot.Right, pixel);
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
				FillWall(brush, Rectangle.FromLTRB(left, plot.Top, right, plot.Bottom));
		}

		/// <summary>
		/// Fills the band of the plot area between two pixels of a vertical axis.
		/// </summary>
		internal void XZYStripeArea(Brush brush, int px1, int px2)
		{
			Rectangle plot = m_rcChart;
			int top = Math.Max(Math.Min(px1, px2), plot.Top), bottom = Math.Min(Math.Max(px1, px2) + 1, plot.Bottom);
			if (bottom > top)
				FillWall(brush, Rectangle.FromLTRB(plot.Left, top, plot.Right, bottom));
		}
	}
}
