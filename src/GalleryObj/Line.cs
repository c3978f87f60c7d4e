using System;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	/// <summary>
	/// The Lines gallery: each series is a line through its points, with a marker at each point; a ribbon in 3D.
	/// Area and Curve draw their lines with its helpers.
	/// </summary>
	public sealed class Line : IGalleryType
	{
		// the current series' point before this one, where the next segment starts
		private int m_xPrev, m_yPrev;

		/// <summary>
		/// Initiates an instance of the <see cref="Line"/> class.
		/// </summary>
		public Line()
		{
		}

		#region IGalleryType methods

		void IGalleryType.Reset()
		{
		}

		int IGalleryType.GetNumSeries(int gallery)
		{
			return 1;
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return
				GalleryProp.XAxis |
				GalleryProp.YAxis |
				GalleryProp.Legend |
				GalleryProp.HasMarker |
				GalleryProp.HasLineStyle |
				GalleryProp.Points3D |
				GalleryProp.CanRotate |
				GalleryProp.CanExpandX;
		}

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int nSer, PaintMarkBase pm)
		{
			switch (attr)
			{
				case GalleryAttribute.PointLabels:
					return Chart.GetPointLabels(Gallery.Lines, nSer);
				case GalleryAttribute.BuiltIn:
					// no settings of its own: nothing to write in the page's Extensions
					return true;
			}
			return null;
		}

		// One point at a time, series by series: the segment from the point before, and the point's marker.
		void IGalleryType.Paint(int gallery, PaintMarkBase pm, out int iIncX, out int iIncY)
		{
			iIncX = 0;
			iIncY = 1;
			int x = pm.m_p3DMarker.x;
			int y = pm.m_p3DMarker.y;
			PaintSegment(pm, m_xPrev, m_yPrev, x, y, false);
			m_xPrev = x;
			m_yPrev = y;
		}

		#endregion

		#region helpers of the line galleries

		/// <summary>
		/// Draws the top of a 3D line segment from (x0, y0) to (x1, y1): its front and back edges across the
		/// series' depth (from m_p3DMarker.z, m_zWidth deep), and with fill the face between them too.
		/// </summary>
		internal static void Paint_3DLine(PaintMarkBase pb, int x0, int y0, int x1, int y1, bool fill)
		{
			int z0 = pb.m_p3DMarker.z;
			int z1 = z0 + pb.m_zWidth;
			if (fill)
			{
				Point3D[] face = new Point3D[4];
				face[0].x = x0;
				face[0].y = y0;
				face[0].z = z0;
				face[1].x = x1;
				face[1].y = y1;
				face[1].z = z0;
				face[2].x = x1;
				face[2].y = y1;
				face[2].z = z1;
				face[3].x = x0;
				face[3].y = y0;
				face[3].z = z1;
				pb.m_px3D.Polygon3D(pb.m_gx, face, 4, pb.m_brushFill, pb.m_penBorder);
				return;
			}
			pb.m_px3D.MoveTo3D(pb.m_gx, x0, y0, z0);
			pb.m_px3D.LineTo3D(pb.m_gx, pb.m_penBorder, x1, y1, z0);
			pb.m_px3D.MoveTo3D(pb.m_gx, x0, y0, z1);
			pb.m_px3D.LineTo3D(pb.m_gx, pb.m_penBorder, x1, y1, z1);
		}

		/// <summary>
		/// Draws, or hit-tests, the segment of a line from the point before (xPrev, yPrev) to the current point
		/// (x, y), with the current point's marker.
		/// </summary>
		internal static void PaintSegment(PaintMarkBase pm, int xPrev, int yPrev, int x, int y, bool curve2D)
		{
			if (IsGap(pm.m_dValue) || pm.m_nHidden == 1)
				return;
			if (pm.m_bPaint && !curve2D && HasPointBefore(pm))
			{
				// the line is no hot spot of its own: the markers are
				object current = pm.m_gx.CurrentObject;
				pm.m_gx.CurrentObject = null;
				if (pm.m_zWidth > 0)
					Paint_3DLine(pm, xPrev, yPrev, x, y, true);
				else
					pm.m_gx.DrawLine(pm.m_penLine != null ? pm.m_penLine : pm.m_penBorder, xPrev, yPrev, x, y);
				pm.m_gx.CurrentObject = current;
			}
			if (pm.m_bPaint && pm.m_nClipped == Outside.None && IsMarkerStep(pm))
				pm.DrawMarker(x, y, pm.m_p3DMarker.z);
		}

		// a value that leaves a gap in the line
		static bool IsGap(double value)
		{
			return value == double.MaxValue || ChartData.IsHiddenValue(value);
		}

		// the point before the current one, in drawing order, is drawn: the segment joins them
		static bool HasPointBefore(PaintMarkBase pm)
		{
			int before = pm.m_nCurVal - pm.m_xyIncre;
			if (before < Math.Min(pm.m_nFirstVal, pm.m_nLastVal) || before > Math.Max(pm.m_nFirstVal, pm.m_nLastVal))
				return false;
			IData data = pm.m_data;
			return !IsGap(data.Values[data.GetDataIndex(pm.m_nCurSer, before)]);
		}

		// the series' marker step shows a marker on the current point (a negative step counts from its end)
		static bool IsMarkerStep(PaintMarkBase pm)
		{
			int step = pm.m_attributesThis.m_nMarkerStep;
			int n = pm.m_nCurVal;
			if (step < 0)
			{
				step = -step;
				n += step - 1;
			}
			return step <= 1 || n % step == 0;
		}

		#endregion
	}
}
