/*
 * Paints one bar per data point for the Bar, Cube and Gantt galleries. Paint works out the bar's
 * slot within the point's band and applies any side-by-side split. It chooses face flags for
 * stacked or plain bars, then calls PaintBar. It then moves m_xyIndex to the bar's centre, gets
 * the point position, and reports through bAlways and bMarker whether a marker is wanted. PaintBar
 * turns the bar's coordinates into a 3D cube or cylinder. It swaps the axes for horizontal charts
 * and clamps pyramid bars to the chart rectangle.
 */
using System;
using System.Drawing;
using System.Resources;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj {
	public sealed class Bar : IGalleryType {

		public Bar() {
		}
		void IGalleryType.Reset () {
		}

		int IGalleryType.GetNumSeries (int bPrimary) {
			return 1;
		}

		/// <summary>
		/// The bPrimary argument is read here as a Gallery value. Any gallery other than the three
		/// listed gets GalleryProp.None.
		/// </summary>
		GalleryProp IGalleryType.GetProperties (int gallery) {
			switch (gallery) {
				case (int) Gallery.Bar:
					return GalleryProp.XAxis | GalleryProp.YAxis | GalleryProp.InnerMarkers | GalleryProp.Legend 
							| GalleryProp.Faces | GalleryProp.Borders | GalleryProp.MultiColor;
				case (int) Gallery.Cube:
					return GalleryProp.YAxis | GalleryProp.InnerMarkers | GalleryProp.Legend 
						| GalleryProp.Faces  | GalleryProp.MultiColor;
				case (int) Gallery.Gantt:
					return GalleryProp.XAxis | GalleryProp.YAxis | GalleryProp.InnerMarkers 
							| GalleryProp.Legend | GalleryProp.RoundedBars 
							| GalleryProp.Faces | GalleryProp.Borders 
							| GalleryProp.MultiColor;
			}
			return GalleryProp.None;
		}
		
		Object IGalleryType.GetAttr (int bPrimary, GalleryAttribute attr, int idx, PaintMarkBase pPaintMark) {
			switch (attr) {
				case GalleryAttribute.OffsetLegendMultArea :
					return Chart.GetAreaOffset (Gallery.Bar, idx);
				default:
					return null;
			}
		}
		void IGalleryType.Paint (int bPrimary, PaintMarkBase pb, out int bAlways, out int bMarker) {
			int x0, xm, xWidth;
			int x1 = pb.m_xyValue;

			// dOffset is the spare space on each side of the bar. For example, m_xyDist=20 and
			// m_xyWidth=12 give (20-12+1)/2 = 4 by integer division.
			int dOffset = (pb.m_xyDist - pb.m_xyWidth + 1) / 2;			// extra space after and before where each bar can draw.
    		x0 = pb.m_xyIndex + pb.m_scaleInfo.m_iXsig * dOffset;		// data point index(0 origin) + signed land width of the marker
			// With several series side by side, the bar width is split into m_nSideBySide equal
			// slots, and this series takes slot m_nSide. For example, a width of 12 with 3 sides
			// and m_nSide=1 moves x0 by 4 and xm by 8, so xWidth becomes 4.
			if (pb.m_nSideBySide > 1) {
				xm = x0 + pb.m_scaleInfo.m_iXsig * RenderHelpers.MulDiv (pb.m_nSide + 1, pb.m_xyWidth, pb.m_nSideBySide);
				x0 += pb.m_scaleInfo.m_iXsig * RenderHelpers.MulDiv (pb.m_nSide, pb.m_xyWidth, pb.m_nSideBySide);
				xWidth = Math.Abs (xm - x0);
			}
			else {
				xWidth = Math.Max (pb.m_xyWidth / pb.m_nSideBySide, 1);
			}
			if (pb.m_bPaint) {
				Face lFlags;
				// A stacked bar gets only vertical faces. It gets a horizontal shaded top only
				// when it is the first segment; other segments get a light or shade line depending
				// on the sign of value times factor.
				if (pb.m_attributesThis.m_nStacked != 0 &&
						pb.IsType (ChartType.Stacked)) {
					lFlags = Face.PVertical | Face.AreaLightVertical | Face.AreaShadeVertical;
					if (!pb.m_bDetecting || pb.m_nCurSer == pb.m_nLastSer) {
						bool bFirst = pb.m_scaleInfo.m_bMultiStacked ? pb.m_dMarkerValue == pb.m_dValue : pb.m_nCurSer == pb.m_nFirstSer;
						if (bFirst)
							lFlags |= Face.AreaShadeHorizontal | Face.LineShadeHorizontal;
						else
							lFlags |= pb.m_dValue * pb.m_dFactor > 0 ? Face.LineLightVertical : Face.LineShadeVertical;
					}
				}
				else
					lFlags = Face.PAll;
				if (!pb.m_bDetecting)
					lFlags |= pb.m_attributesThis.m_nBorderEffect;

				int zBar = pb.m_xyZero;
				PaintBar (pb, x0, x1, xWidth, zBar, pb.m_p3DMarker.z, pb.m_zWidth, lFlags, pb.m_dValue);
			}
			// The index is moved to the bar's centre before GetPointPos, so the point position
			// falls mid-bar.
			pb.m_xyIndex = x0 + pb.m_scaleInfo.m_iXsig * xWidth / 2;	// data point index + sig land width of the bar / 2
			pb.GetPointPos ();
			// Only unstacked, non-multistacked bars ask for a marker (bAlways=0, bMarker=1). Every
			// other case returns bAlways=1, bMarker=0.
			if (pb.IsType (ChartType.Error) || !pb.IsType (ChartType.Stacked)) {
				if (pb.m_attributesThis.m_nStacked == 0 && !pb.m_scaleInfo.m_bMultiStacked) {
					bAlways = 0;
					bMarker = 1;
					return;
				}
			}
			bAlways = 1;
			bMarker = 0;
		}

		internal static void				PaintBar (	PaintMarkBase pb, int x0, int x1, int xWidth, int xm, int z0, int zWidth, Face lFlags, double dValue) {
			z0 = Math.Max (z0, 0);		// z can not be negative
			int xv;
			int dx;
			dx = Math.Abs (pb.m_xyZero - xm);

			xWidth = Math.Max (xWidth, 1);
			// When the value pixel equals the base, xm is nudged by one so that an unstacked,
			// borderless bar still spans a pixel.
			if (x1 == xm && !pb.IsType (ChartType.Stacked) && !pb.m_bBorders)
				xm++;
			
			// A pyramid bar's base sits one bar width past the last value, toward the zero side.
			// It is clamped to the chart rectangle, and nothing is drawn when the clamped base
			// equals x1.
			bool isPyramid = pb.m_attributesThis.m_nGallery == Gallery.Pyramid;
			xv = pb.m_xyLastValue + (xm < x1 ? -xWidth : xWidth);
			if (pb.m_scaleInfo.m_bHorizontal) {
				if (isPyramid) {
					xm = Math.Min (xv, pb.m_rcChart.Right);
					xm = Math.Max (xm, pb.m_rcChart.Left);
					if (xm == x1)
						return;
				}
				// Horizontal bars swap the roles of the two axes. xWidth becomes the bar's length
				// x1-xm, and x1 becomes the far edge across the band.
				int xe;
				xe	= xWidth - 1;
				xWidth = x1 - xm;
				x1	= x0 + pb.m_scaleInfo.m_iXsig * xe;
				RenderHelpers.SwapInts (ref x0, ref xm);
				x1--;
				xm--;
				// Shifting the flags two bits in each direction moves face bits between the XFace
				// and XFace2 positions. This keeps the faces matched to the rotated bar.
				lFlags = (lFlags & ~(Face.XFace|Face.XFace2)) 
					| ((Face)((uint)lFlags >> 2) & Face.XFace) | ((Face)((uint) lFlags << 2) & Face.XFace2);
			}
			else {
				if  (isPyramid) {
					xm = Math.Min (xv, pb.m_rcChart.Bottom);
					xm = Math.Max (xm, pb.m_rcChart.Top);
					if (xm == x1)
						return;
				}
			}

			Point3D p0_, p1_;
			p0_.x = x0;
			p0_.y = x1;
			p0_.z = z0;
			p1_.x = x0 + xWidth;
			p1_.y = xm;
			p1_.z = z0 + zWidth;

			Brush brush = pb.m_nClipped != 0 ? pb.m_brushClipped : null;
			Flag3D lOptions = 0;
			if (pb.m_scaleInfo.m_bHorizontal)
				lOptions |= Flag3D.Horizontal;
			if (pb.IsType (ChartType.Spark))
				lOptions |= Flag3D.Flat;
			// Cylinder bars use m_nCylSides, but while detecting they use a fixed 4 sides.
			// Otherwise a cube is drawn.
			if (pb.m_attributesThis.m_nCylSides != 0) {
				pb.m_px3D.Cylinder (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, 
					!pb.m_bDetecting ? pb.m_attributesThis.m_nCylSides : 4, lFlags, lOptions, 0, dx);
			}
			else {
				pb.m_px3D.Cube (pb.m_gx, p0_, p1_, pb.m_brushFill, pb.m_penBorder, brush, 
												lFlags, lOptions, 0, 0);
			}
		}
	}
}
