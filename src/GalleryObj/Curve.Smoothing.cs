using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using SysaVo.ChartFX.Base;
using PaintMarkBase = SysaVo.ChartFX.Base.PaintMarkBase;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	public sealed partial class Curve
	{
		/// <summary>
		/// The bits of PaintMarkBase.m_flags that break the smoothed line at the current point: the paint loop sets
		/// them, and a new smoothed section starts at the point before.
		/// </summary>
		private static class Flags
		{
			// the segment from the point before leaves the plot area on both sides
			internal const PaintMarkFlags nBothSides = (PaintMarkFlags)0x0004;
			// the points turn back along the category axis (X values that are not in order)
			internal const PaintMarkFlags nDirection = (PaintMarkFlags)0x0008;
		}

		/// <summary>
		/// Computes the second derivatives of the natural cubic spline through polySeries[first..last] into splineKc
		/// (0 at both ends), as calcYValue reads them; splineXk and splineK hold the elimination.
		/// </summary>
		private void ComputeSplinePoints(PaintMarkBase pm, int first, int last)
		{
			// Clearing first leaves every second derivative at 0. A range too short to solve keeps
			// them all at 0, which is the natural spline through two points: a straight line.
			Array.Clear(splineKc, 0, splineKc.Length);
			first = Math.Max(first, 0);
			last = Math.Min(last, polySeries.Length - 1);
			// Fewer than three points leave no interior point to solve for. For example, first 0
			// and last 1 return here.
			if (last - first < 2)
				return;

			// Forward elimination of the tridiagonal system hPrev*M[i-1] + 2*(hPrev+hNext)*M[i] +
			// hNext*M[i+1] = d over the interior points only. M[first] and M[last] stay 0,
			// splineXk keeps the normalized upper diagonal, and splineK keeps the normalized right
			// side.
			for (int i = first + 1; i < last; i++)
			{
				double hPrev = Step(i - 1);
				double hNext = Step(i);
				double a = hPrev;
				double b = 2 * (hPrev + hNext);
				double d = 6 * ((polySeries[i + 1].Y - polySeries[i].Y) / hNext - (polySeries[i].Y - polySeries[i - 1].Y) / hPrev);
				// The first interior row has no row above it to eliminate, because its M[first]
				// term is 0.
				if (i > first + 1)
				{
					b -= a * splineXk[i - 1];
					d -= a * splineK[i - 1];
				}
				// The pivot is zero when the two signed steps cancel, for example hPrev 3 and
				// hNext -3 where X goes back. Using 1 keeps the divisions finite.
				if (b == 0)
					b = 1;
				splineXk[i] = hNext / b;
				splineK[i] = d / b;
			}

			// Back substitution starts at the last interior row, which has no unknown after it
			// because M[last] is 0.
			splineKc[last - 1] = splineK[last - 1];
			for (int i = last - 2; i > first; i--)
				splineKc[i] = splineK[i] - splineXk[i] * splineKc[i + 1];
		}

		// the distance along the category axis from polySeries[i] to the next point; repeated points count as 1
		private double Step(int i)
		{
			double h = polySeries[i + 1].X - polySeries[i].X;
			// The step is signed, so X values that go back give a negative step. Zero is replaced
			// because the step divides d.
			return h == 0 ? 1 : h;
		}

		/// <summary>
		/// Draws the smoothed section of nCount segments from polySeries[nStart], a line or, for CurveArea, the area
		/// down to the baseline. The section starts at the point nClipStart. In the hit-testing pass it draws one
		/// segment at a time and returns false at the first one hit, with m_nIndex on the point it starts at.
		/// </summary>
		private bool PaintSections(PaintMarkBase pm, int nStart, int nCount, int nClipStart)
		{
			// Keeps polySeries[nStart + nCount] in range. For example, with 10 points, nStart 7
			// and nCount 5 become 2.
			nCount = Math.Min(nCount, polySeries.Length - 1 - nStart);
			if (nCount < 1)
				return true;

			bool area = pm.m_attributesThis.m_nGallery == Gallery.CurveArea;
			// With bGdiSmooth, only an unfilled CurveArea falls back to the computed spline. It is
			// solved here for the whole section before any segment is drawn.
			bool gdiCurve = bGdiSmooth && (!area || bFill);
			if (!gdiCurve && bGdiSmooth)
				ComputeSplinePoints(pm, nStart, nStart + nCount);

			if (!pm.m_bDetecting)
			{
				DrawSection(pm, nStart, nCount, area, gdiCurve);
				return true;
			}

			// Drawing one segment at a time lets DetectCheck tell which segment was hit.
			for (int i = 0; i < nCount; i++)
			{
				DrawSection(pm, nStart + i, 1, area, gdiCurve);
				if (pm.DetectCheck())
				{
					// Turns the segment back into a point number. For example, nClipStart 4, i 2
					// and an increment of 1 give point 6.
					int point = nClipStart + i * pm.m_xyIncre;
					pm.m_nIndex = pm.m_data.GetDataIndex(pm.m_nCurSer, point);
					yLastDetection = pm.m_data.Values[pm.m_nIndex];
					return false;
				}
			}
			return true;
		}

		private void DrawSection(PaintMarkBase pm, int nStart, int nCount, bool area, bool gdiCurve)
		{
			if (!gdiCurve)
			{
				for (int i = nStart; i < nStart + nCount; i++)
					FillColorPolygon(pm, i, polySeries[i].X, polySeries[i].Y, polySeries[i + 1].X, polySeries[i + 1].Y);
				return;
			}

			if (!area)
			{
				pm.m_gx.DrawCurve(pm.m_penBorder, polySeries, nStart, nCount, DEFAULT_TENSION);
				return;
			}

			// The area is closed down to the baseline m_xyZero: the curve, down from its last
			// point, then back along the baseline, and CloseFigure adds the rise to the first
			// point.
			Point first = polySeries[nStart];
			Point last = polySeries[nStart + nCount];
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddCurve(polySeries, nStart, nCount, DEFAULT_TENSION);
				path.AddLine(last.X, last.Y, last.X, pm.m_xyZero);
				path.AddLine(last.X, pm.m_xyZero, first.X, pm.m_xyZero);
				path.CloseFigure();
				// The fill comes before the border, so the border is drawn over the fill.
				pm.m_gx.FillPath(pm.m_brushFill, path);
				pm.m_gx.DrawPath(pm.m_penBorder, path);
			}
		}
	}
}
