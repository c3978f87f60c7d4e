/*
 * Paints one area-chart segment in 3D. Paint_3DArea takes two x positions, each with two y values.
 * It draws the filled face as one cube, or as two cubes where the segment crosses the zero line.
 * It then draws the top edge through Line.Paint_3DLine. The IGalleryType members report a single
 * series and a fixed set of gallery properties. They answer only the legend area-offset attribute
 * and return null for every other attribute.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Reflection;
using System.Resources;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj {
	public sealed partial class Area : IGalleryType {
		private int m_x0;
		private int m_y0;
		private int m_x1;
		private int m_y1;
		private IntPoint[] m_points;
		private double m_dLastValue;

		void IGalleryType.Reset () {
		}

		int IGalleryType.GetNumSeries (int bPrimary) {
			return 1;
		}

		GalleryProp IGalleryType.GetProperties (int bPrimary) {
			return GalleryProp.XAxis | GalleryProp.YAxis | GalleryProp.Legend | GalleryProp.Allows3D | GalleryProp.SideBySide | GalleryProp.SwapValues | GalleryProp.Faces | GalleryProp.Borders | GalleryProp.MultiColor;
		}

		Object IGalleryType.GetAttr (int bPrimary, GalleryAttribute attr, int idx, PaintMarkBase pPaintMark) {
			switch (attr) {
				case GalleryAttribute.OffsetLegendMultArea :
					return Chart.GetAreaOffset (Gallery.Area, idx);
				default :
					return null;
			}
		}

		/// <summary>
		/// Swapping keeps x0 at or left of x1. All three y values swap with it, so each still
		/// belongs to its own x.
		/// </summary>
		private void Paint_3DArea (PaintMarkBase pb, int x0, int y0, int x1, int y1, int y2, int y3, Face lFlags) {
			if (x0 > x1) {
				RenderHelpers.SwapInts (ref x0, ref x1);
				RenderHelpers.SwapInts (ref y0, ref y1);
				RenderHelpers.SwapInts (ref y2, ref y3);
			}
			// The segment spans depth from the current 3D marker z to z plus m_zWidth.
			Point3D p0_, p1_;
			p0_.z = pb.m_p3DMarker.z;
			p1_.z = pb.m_p3DMarker.z + pb.m_zWidth;

			int mid, xm;
			bool bCrossed = false;
			Brush brush = pb.m_nClipped != 0 ? pb.m_brushClipped : null;
			xm = pb.m_axis.ValueToPixel (pb.m_fZero);
			// The split is tried only on a crossover axis whose range includes zero. The segment
			// must also have nonzero width, so the slope never divides by zero, and IniValues must
			// hold no data.
			if ((pb.m_axis.Style & AxisStyle.Crossover) != 0 && pb.m_dMin <= 0 && pb.m_dMax >= 0
													&& x1 != x0 && !pb.m_data.IniValues.HasData) {
				// when crossing zero
				if ((y0 > xm && y1 < xm || y0 < xm && y1 > xm)) {
					// m and q describe the line y = m·x + q through one pair of y values. The
					// y2/y3 pair is used when it also crosses the zero pixel xm; otherwise the
					// y0/y1 pair is used.
					double m, q;
					if ((y2 > xm && y3 < xm || y2 < xm && y3 > xm)) {
						m = (double) (y3 - y2) / (x1 - x0);
						q = y2 - m * x0;
					}
					else {
						m = (double) (y1 - y0) / (x1 - x0);
						q = y0 - m * x0;
					}
					// mid is where that line meets xm. For example, x0=0, y0=10, x1=10, y1=30 and
					// xm=20 give m=2 and q=10, so mid=5. The two cubes then meet at (5, 20).
					mid = (int) ((xm - q) / m);

					p0_.x = x0;
					p0_.y = y0;
					p1_.x = mid;
					p1_.y = xm;
					if (y0 < xm)
						pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, lFlags, 0, y2 - xm, xm - y0);
					else
						pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, lFlags, 0, y2 > xm ? y2 - xm : 0, xm - y0);

					p0_.x = mid;
					p0_.y = xm;
					p1_.x = x1;
					p1_.y = y1;
					if (y1 > xm)
						pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, lFlags, 0, xm - y1, y3 > xm ? y3 - xm : 0);
					else
						pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, lFlags, 0, xm - y1, y3 - xm);
					bCrossed = true;
				}
			}

			if (!bCrossed) {
				p0_.x = x0;
				p0_.y = y0;
				p1_.x = x1;
				p1_.y = y3;
				pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, lFlags, Flag3D.TransparentLines, y2 - y3, y1 - y0);
			}

			Line.Paint_3DLine (pb, x0, y0, x1, y1, false);
		}
		public Area() {
		}
	}
}
