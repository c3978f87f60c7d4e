using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj {
	public sealed partial class Area {
		// the points of the series' area gathered so far in 2D: the tops from m_points[0], the bottoms from m_points[m_nCapacity]
		private int m_nCount;
		private int m_nCapacity;

		// Draws the series point by point: the area between the point before (m_x0, m_y0 on top, m_y1 at the bottom)
		// and this one. In 3D each segment is a solid (Paint_3DArea); in 2D the points are gathered in m_points and the
		// area is filled at the series' last point, or where a hidden value breaks it. When hit-testing, each segment is
		// drawn alone, so that a hit falls on the point that ends it.
		void IGalleryType.Paint (int bPrimary, PaintMarkBase pb, out int bAlways, out int bMarker) {
			bAlways = 0;
			bMarker = 1;

			bool horizontal = pb.m_scaleInfo != null && pb.m_scaleInfo.m_bHorizontal;
			int x = horizontal ? pb.m_p3DMarker.y : pb.m_p3DMarker.x;
			int yTop = pb.m_xyValue;
			int yBottom = pb.m_xyZero;
			bool b3D = pb.m_zWidth > 0;
			bool bFirst = pb.m_bFirst || pb.m_nCurVal == pb.m_nFirstVal;

			if (bFirst) {
				m_nCount = 0;
				m_dLastValue = ChartData.HiddenValue;
				// Capacity covers every value from first to last, and the array is reallocated
				// only when it is too small.
				int capacity = Math.Max (pb.m_nPoint, Math.Abs (pb.m_nLastVal - pb.m_nFirstVal) + 1);
				if (m_points == null || m_nCapacity < capacity) {
					m_nCapacity = capacity;
					m_points = new IntPoint[capacity * 2];
				}
			}

			// A hidden value closes the area gathered so far. Resetting m_dLastValue keeps the
			// next point from joining back across the gap.
			if (pb.m_nHidden == 1 || ChartData.IsHiddenValue (pb.m_dValue) || pb.m_dValue == double.MaxValue) {
				FillArea (pb, horizontal);
				m_dLastValue = ChartData.HiddenValue;
				return;
			}

			// A segment is drawn only when the point before was shown.
			if (!ChartData.IsHiddenValue (m_dLastValue)) {
				if (b3D) {
					Face lFlags = Face.PAll;
					if (!pb.m_bDetecting)
						lFlags |= pb.m_attributesThis.m_nBorderEffect;
					Paint_3DArea (pb, m_x0, m_y0, x, yTop, m_y1, yBottom, lFlags);
				}
				else if (pb.m_bDetecting) {
					Point[] segment = new Point[4];
					segment[0] = ToPoint (m_x0, m_y0, horizontal);
					segment[1] = ToPoint (x, yTop, horizontal);
					segment[2] = ToPoint (x, yBottom, horizontal);
					segment[3] = ToPoint (m_x1, m_y1, horizontal);
					pb.m_gx.FillPolygon (pb.m_brushFill, segment);
				}
			}

			// Points beyond the capacity are not gathered.
			if (!b3D && !pb.m_bDetecting && m_nCount < m_nCapacity) {
				m_points[m_nCount] = new IntPoint (x, yTop);
				m_points[m_nCapacity + m_nCount] = new IntPoint (x, yBottom);
				m_nCount++;
			}

			m_x0 = x;
			m_y0 = yTop;
			m_x1 = x;
			m_y1 = yBottom;
			m_dLastValue = pb.m_dValue;

			if (pb.m_nCurVal == pb.m_nLastVal)
				FillArea (pb, horizontal);
		}

		// Fills the 2D area of the points gathered so far, and starts again.
		private void FillArea (PaintMarkBase pb, bool horizontal) {
			int count = m_nCount;
			m_nCount = 0;
			// Fewer than 2 points enclose no area.
			if (count < 2)
				return;
			Point[] polygon = new Point[count * 2];
			for (int i = 0; i < count; i++) {
				polygon[i] = ToPoint (m_points[i].X, m_points[i].Y, horizontal);
				// The bottoms are taken in reverse, so the outline runs along the tops and back
				// along the bottoms. With 3 points the order is tops 0, 1, 2 and then bottoms 2,
				// 1, 0.
				IntPoint bottom = m_points[m_nCapacity + count - 1 - i];
				polygon[count + i] = ToPoint (bottom.X, bottom.Y, horizontal);
			}
			// The clip applies only around this fill and border, and is then set back to
			// m_regionFull.
			if (pb.m_regionClip != null)
				pb.m_gx.Clip = pb.m_regionClip;
			pb.m_gx.FillPolygon (pb.m_brushFill, polygon);
			if (pb.m_penBorder != null)
				pb.m_gx.DrawPolygon (pb.m_penBorder, polygon);
			if (pb.m_regionClip != null)
				pb.m_gx.Clip = pb.m_regionFull;
		}

		private static Point ToPoint (int x, int y, bool horizontal) {
			return horizontal ? new Point (y, x) : new Point (x, y);
		}
	}
}
