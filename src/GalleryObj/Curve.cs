/*
 * Draws smoothed curves, and filled curve areas, in two passes over a series. In the first pass
 * Paint only stores each point's pixel position in polySeries, after two border slots, and records
 * sections as four-integer entries in alClip. On the last value it pads the border slots from
 * neighbouring data and freezes the entries into iaClip. It then rewinds the current value so the
 * caller walks the series again. In the second pass each section is painted when its start value
 * is reached, and each segment is drawn from the previous point.
 */
using System;
using System.Collections;
using System.Drawing;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;
using PaintMarkBase = SysaVo.ChartFX.Base.PaintMarkBase;


namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	/// <summary>
	///	Defines an instance of a Curve type and its properties.
	/// </summary>
	[ DesignerSerializer ( "SysaVo.ChartFX.Designer.GalleryObjSerializer,ChartFX.Designer, Version=6.2.1342.0", typeof ( CodeDomSerializer ) ) ]
	public sealed partial class Curve : IGalleryType, IPersistable
	{
        private const float DEFAULT_TENSION = 0.5f;
        #region fields


        private double yLastDetection;
		int xDetectLast, yDetectLast, nSectionStart;
		int m_nNextPoint;
        private bool
			drawSegments;
        /// <summary>
        /// Pixel positions of collected points; the slots before the first point and after the last
        /// hold neighbouring data points or copies of the outermost point.
        /// </summary>
        Point []polySeries;
        /// <summary>
        /// Sized like polySeries; calcYValue reads splineKc as the per-point curvature coefficient.
        /// </summary>
        double []splineXk, splineK;
        double []splineKc;
		/// <summary>
		/// Section records, four integers each: detection flag, value index where the section
		/// starts, then first and end indexes into polySeries.
		/// </summary>
		ArrayList alClip;
		/// <summary>
		/// Array form of alClip used by the second pass; records are always added four at a time,
		/// so its length is a multiple of four.
		/// </summary>
		int [] iaClip;
		int iClipNum;
		int iClipStart;
		bool m_bNative;
		bool bFill;
		bool bGdiSmooth;
		int iBorder;
		int nClipEnd;
        #endregion

        #region constructor


        /// <summary>
        ///		Initiates an instance of the <see cref="Curve"/> class.
        /// </summary>
        public Curve ()
		{
			iBorder = 2;

			m_bNative = true;
		}

		#endregion


		#region IPersistable methods


		void IPersistable.Serialize (bool bReading, IPersistBase pb) 
		{
			pb.Serialize ("Native", ref m_bNative, true);
		}

		#endregion

		#region Properties


		/// <summary>
		///	Gets or sets whether to filter the data based on the Tolerance specified in AxisX. 
		/// </summary>
		[ NotifyParentProperty ( true ) ]
		[ EldevexDescription ( "Curve.Native" ) ]
		[ DefaultValue ( true ) ]
		public bool Native 
		{
			get 
			{
				return m_bNative;
			}
			set 
			{
				m_bNative = value;
			}
		}


		#endregion

		#region IGalleryType methods


		void IGalleryType.Reset () 
		{
			ResetState();
		}

		/// <summary>
		/// Runs on Reset, on a series' first paint after FillArrays has created alClip, and after
		/// the last value of the second pass. Each series therefore starts with no section records
		/// and collection restarts at the first slot after the border.
		/// </summary>
		internal void ResetState () 
		{
			m_nNextPoint = iBorder;
			nSectionStart = m_nNextPoint;
			drawSegments = false;
			if (alClip != null)
				alClip.Clear();
			iaClip = null;
			iClipNum = 0;
		}

		
		int IGalleryType.GetNumSeries (int gallery) 
		{
			return 1;
		}

		
		GalleryProp IGalleryType.GetProperties (int nGallery) 
		{
			if (nGallery == (int) Gallery.CurveArea)
				return
					GalleryProp.Filled |
					GalleryProp.HasMarker |
					GalleryProp.ForceMarker |
					GalleryProp.Points3D | 
					GalleryProp.CanRotate |
					GalleryProp.CanExpandX | 
					GalleryProp.NeedsAllPoints;

			return
				GalleryProp.HasMarker |
				GalleryProp.HasLineStyle |
				GalleryProp.Points3D | 
				GalleryProp.CanRotate |
				GalleryProp.CanExpandX | 
				GalleryProp.NeedsAllPoints;
		}

		
		object IGalleryType.GetAttr (int gallery, GalleryAttribute iAttr, int nSer, PaintMarkBase pm) 
		{
			switch (iAttr) 
			{
				case GalleryAttribute.PointLabels:
					// Curves share the point label setting of the Lines gallery.
					return Chart.GetPointLabels(Gallery.Lines, nSer);
			}
			return null;
		}

		
		void IGalleryType.Paint (int gallery, PaintMarkBase pm, out int iIncX, out int iIncY) 
		{
			iIncX = 0;
			iIncY = 1;

			if (pm.m_bFirst)
			{
				FillArrays(pm);
				ResetState();
				iClipStart = pm.m_nFirstVal;
			}

			int x = pm.m_p3DMarker.x;
			int y = pm.m_p3DMarker.y;

			if (!drawSegments)
			{
				// A value equal to double.MaxValue stores no point.
				if (pm.m_dValue == double.MaxValue)
					return;

				bool bAddPoint = true;
				// A hidden state of 1 starts a new section here; any other nonzero state closes
				// the current section and leaves this point out of polySeries.
				if (pm.m_nHidden != 0) 
				{
					bool bDetection = false;
					if (pm.m_nHidden == 1)
						bDetection = true;
					else 
					{
						bDetection = CheckClip(pm, true);
						bAddPoint = false;
					}
					if (bDetection) 
					{
						iClipStart = pm.m_nCurVal;
						nSectionStart = m_nNextPoint;
					}
				}
				// With both-sides or direction flags set, each point after the first closes a
				// section, and the next one starts a slot back so neighbouring sections share
				// their joining point.
				if (((pm.m_flags & (Flags.nBothSides | Flags.nDirection)) != 0) && m_nNextPoint != iBorder && bAddPoint && CheckClip(pm, false))
				{
					iClipStart = pm.m_nCurVal - pm.m_xyIncre;
					nSectionStart = m_nNextPoint - 1;
				}

				if (bAddPoint)
				{
					polySeries[m_nNextPoint].X = x;
					polySeries[m_nNextPoint].Y = pm.m_xyValue;
					nClipEnd = m_nNextPoint;
					m_nNextPoint++;
				}
				pm.m_nValues++;
				// The first pass ends here. The last section is recorded and the slot index
				// returns to the first data slot. m_nCurVal goes one step before the first value,
				// so the caller's next increment restarts at m_nFirstVal.
				if (pm.m_nCurVal == pm.m_nLastVal)
				{
					CheckClip(pm, true);
					drawSegments = true;
					m_nNextPoint = iBorder;
					pm.m_nCurVal = pm.m_nFirstVal - pm.m_xyIncre;
					pm.m_bHitMarker = false;
					iClipStart = pm.m_nFirstVal;
					SmoothPoints(pm);
				}
				iClipNum = 0;
				return;
			}

			// A section is painted once the value just passed matches the next record's start
			// value; stepping by four keeps iClipNum + 1 inside the array.
			if (iClipNum < iaClip.Length && iaClip[iClipNum + 1] == pm.m_nCurVal - pm.m_xyIncre)
			{
				PaintSections(pm, iClipNum, iClipNum + 4);
				iClipNum += 4;
			}

			Line.PaintSegment(
				pm, 
				xDetectLast, 
				yDetectLast,
				pm.m_p3DMarker.x,
				pm.m_p3DMarker.y,
				!pm.IsType(ChartType.ThreeDeeLine) && (pm.m_attributesThis.m_nGallery == Gallery.Curve || pm.m_attributesThis.m_nGallery == Gallery.CurveArea));

			// Mirrors the first pass, which stored no point for double.MaxValue.
			if (pm.m_dValue != double.MaxValue)
				m_nNextPoint++;
			if (pm.m_nCurVal == pm.m_nLastVal)
                ResetState();
			xDetectLast = x;
			yDetectLast = y;
			yLastDetection = pm.m_dValue;
		}

		#endregion

		private void FillArrays(PaintMarkBase pm) 
		{
            
			int iMarkNum = pm.m_scaleInfo.m_nNumMark;

			// 3D lines never use GDI smoothing. In 2D it depends on antialiasing support, and
			// Native set to false turns it off in either case.
			if (pm.IsType(ChartType.ThreeDeeLine))
				bGdiSmooth = false;
			else 
			{
				GraphicsExCaps gxa = pm.m_gx.Caps;
				bGdiSmooth = ((gxa & GraphicsExCaps.Antialiasing) != 0);
				bFill      = ((gxa & GraphicsExCaps.Path) != 0);
			}
			if (!m_bNative)
				bGdiSmooth = false;

			if (alClip == null)
				alClip = new ArrayList();
			// Arrays hold the marks plus two border slots at each end (10 marks give 14 slots) and
			// are reallocated only when that count changes.
			iMarkNum += iBorder * 2;
			if (polySeries == null || polySeries.Length != iMarkNum) 
			{
				polySeries = new Point[iMarkNum];
				splineXk = new double[iMarkNum];
				splineK = new double[iMarkNum];
				splineKc = new double[iMarkNum];
			}
		}

		/// <summary>
		/// Steps from iValueNum by m_xyIncre in the given direction, storing up to iBorder data
		/// points into polySeries just beyond iPoints. It skips entries equal to 1e108 and stops at
		/// either end of the data. Returns how many were stored.
		/// </summary>
		private int GetInitialPointsCount(PaintMarkBase pm, int iValueNum, int iPoints, int direction) 
		{
			int count = 0;
			while (count < iBorder) 
			{
				iValueNum += direction * pm.m_xyIncre;
				if (iValueNum < 0 || iValueNum >= pm.m_nPoint)
					break;

				int i = pm.m_data.GetDataIndex(pm.m_nCurSer, iValueNum);
				double dY = pm.m_data.Values[i];
				if (dY != 1e108) 
				{
					iPoints += direction;
					polySeries[iPoints].Y = pm.m_axis.ValueToPixel(dY);
					polySeries[iPoints].X = pm.GetMarkerPos(i, pm.m_nCurSer, iValueNum, out dY);
					count++;
				}
			}
			return count;
		}

		
		private bool CheckClip(PaintMarkBase pm, bool bDetection) 
		{
			// Ends under two slots apart make no section: nothing is recorded and false tells the
			// caller no boundary was made.
			if (Math.Abs(m_nNextPoint - nSectionStart) <= 1)
				return false;

			if (nSectionStart != m_nNextPoint)
			{
				alClip.Add(bDetection ? 1 : 0);	
				alClip.Add(iClipStart);
				alClip.Add(nSectionStart);
				alClip.Add(m_nNextPoint);
			}

			return true;
		}

		private void SmoothPoints(PaintMarkBase pm) 
		{
			int lastPoints = nClipEnd;
			int point = iBorder;
			int count;
			int firstPoint;
			Point pt;

			count = GetInitialPointsCount(pm, pm.m_nFirstVal, iBorder, -1);
			// Leading slots not filled from data copy the earliest point. With one neighbour
			// found, slot 1 holds it and slot 0 copies it; with none, slots 0 and 1 copy the first
			// collected point in slot 2.
			firstPoint = point - count;
			pt = polySeries[firstPoint];
			firstPoint--;
			for ( ; firstPoint >= 0; firstPoint--)
				polySeries[firstPoint] = pt;
			
			int lastCount = GetInitialPointsCount(pm, pm.m_nLastVal, lastPoints, 1);
			lastPoints += lastCount;
			if (lastPoints < polySeries.Length)
			{
				pt = polySeries[lastPoints];
				lastPoints++;
				for ( ; lastPoints < polySeries.Length; lastPoints++) 
					polySeries[lastPoints] = pt;
			}		
            // With GDI antialiasing available, spline coefficients are not computed here.
            if (!bGdiSmooth)
            {
                ComputeSplinePoints(pm, point - count, nClipEnd + lastCount);
            }

			iaClip = (int[]) alClip.ToArray(typeof(int));
		}

		private void PaintSections(PaintMarkBase pm, int nInitClip, int nEndClip)
		{
			if (pm.m_regionClip != null)
				pm.m_gx.Clip = pm.m_regionClip;
			nEndClip = Math.Min(iaClip.Length, nEndClip);
			int nSegments;
			for (int i = nInitClip; i < nEndClip; ) 
			{
				// nIsDetection = iaClip[i]
				i++;
				int nClipStart = iaClip[i];
				i++;
				int nStart = iaClip[i];
				i++;
				int nEnd = iaClip[i];
				i++;
				// A section from slot 2 to end slot 6 covers points 2 to 5, so 3 segments.
				// Sections under one segment are skipped, and a false result from the painting
				// overload stops the remaining records.
				nSegments = Math.Abs(nEnd - nStart) - 1;
				if (nSegments < 1)
					continue;
				if (!PaintSections(pm, nStart, nSegments, nClipStart))
					break;
			}
			if (pm.m_regionClip != null)
				pm.m_gx.Clip = pm.m_regionFull;
		}

		private double DistanceX (int iPoints) 
		{
			return (polySeries[iPoints+1].X - polySeries[iPoints].X);
		}

		private void FillColorPolygon(PaintMarkBase pm, int iIndex, int x1, int y1, int x2, int y2) 
		{
			int iPoints;
			int yCur = 0;

			// Skips the segment when both ends lie on the same side outside the X range;
			// multiplying by m_iXsig flips the comparisons for a reversed axis.
			if (x1 * pm.m_scaleInfo.m_iXsig < pm.m_xyXMin * pm.m_scaleInfo.m_iXsig && x2 * pm.m_scaleInfo.m_iXsig < pm.m_xyXMin * pm.m_scaleInfo.m_iXsig ||
				x1 * pm.m_scaleInfo.m_iXsig > pm.m_xyXMax * pm.m_scaleInfo.m_iXsig && x2 * pm.m_scaleInfo.m_iXsig > pm.m_xyXMax * pm.m_scaleInfo.m_iXsig)
				return;

			int z1, z2;
			z1 = z2 = pm.m_p3DMarker.z;
			
			Point3D pt3d;
			// Which depth gets the extra width depends on whether a point at z -100 is visible in
			// the current 3D view.
			if (!pm.m_px3D.IsVisible(0, 0, -100, out pt3d))
				z1 += pm.m_zWidth;
			else
				z2 += pm.m_zWidth;

			
			if (pm.IsType(ChartType.ThreeDeeLine))
			{
				Point3D ptMin, ptMax;
				Face detectColor, face1;

				int iDetect = pm.m_bDetecting ? x1 : x2;
				if (x1 > x2) 
				{
					RenderHelpers.SwapInts(ref x1, ref x2);
					RenderHelpers.SwapInts(ref y1, ref y2);
					face1 = pm.m_bDetecting ? Face.backRight : Face.frontRight;
				}
				else 
					face1 = pm.m_bDetecting ? Face.frontRight : Face.backRight;

				if (pm.m_attributesThis.m_nGallery == Gallery.CurveArea)
					detectColor = (Face.top | Face.left | Face.right | Face.back | Face.front);
				else 
				{
					detectColor = (Face.top | Face.left | Face.right);
					face1 = Face.none;//only the top, do not want the sides
				}

				ptMin.z = z1;
				ptMax.z = z2;

				y2 = y1;
				bool bTooLow = false;
				// 3D curves are built from boxes six pixels wide, each running from the previous
				// height to the spline height at its right edge.
				for (iPoints = x1; iPoints < x2; ) 
				{
					ptMin.x = iPoints;
					ptMin.y = y2;

					iPoints += 6;
					iPoints = Math.Min(iPoints, x2);
					ptMax.x = iPoints;

					y2 = calcYValue(iPoints, iIndex, pm);
					if (pm.m_attributesThis.m_nGallery == Gallery.CurveArea)
					{
						// In pixels m_xyMin is the lower plot edge and m_xyMax the upper one, so
						// each Min/Max pair clamps Y into the plot; the box then reaches down to
						// the zero line.
						y2   = Math.Min(y2, pm.m_xyMin);
						y2   = Math.Max(y2, pm.m_xyMax);
						ptMin.y = Math.Min(ptMin.y, pm.m_xyMin);		
						ptMin.y = Math.Max(ptMin.y, pm.m_xyMax);		
						ptMax.y = pm.m_xyZero;

						Face face = detectColor;
						if (ptMin.x == iDetect || ptMax.x == iDetect)
							face |= face1;

                        pm.m_px3D.Cube(
							pm.m_gx,
							ptMin, ptMax,
							pm.m_brushFill, pm.m_penBorder, 
							(pm.m_nClipped != Outside.None) ? pm.m_brushClipped : null,
							face,
							Flag3D.Nothing,
							0,
							y2 - ptMin.y
							);
					}
					else 
					{
						ptMax.y = y2;

						// High speed drawing: 
						// Now the drawing has been sectionized in parts as small as the two data points. 
						// Remove the a current data point being out of the range because 
						// we are going to clip each section independently.
						if (bTooLow || y2 > pm.m_xyMin || y2 < pm.m_xyMax) 
						{
							if (y2 == ptMin.y)
								continue;

							pm.m_nClipped = Outside.Low;
							// For a step that leaves the plot, linear interpolation finds where it
							// crosses the lower edge, and failing that the upper edge. If neither
							// crossing lies inside the step, it is skipped and the next step that
							// re-enters starts its box at the crossing.
							int x = (int) ((double) ((pm.m_xyMin - ptMin.y) * (iPoints - ptMin.x)) / (double) ((y2 - ptMin.y)) + ptMin.x);
							int y;
							if (x >= ptMin.x && x <= iPoints)
								y = pm.m_xyMin;
							else 
							{
								x = (int) ((double) ((pm.m_xyMax - ptMin.y) * (iPoints - ptMin.x)) / (double)((y2 - ptMin.y)) + ptMin.x);
								if (x >= ptMin.x && x <= iPoints)
									y = pm.m_xyMax;
								else 
								{
									bTooLow = true;
									continue;
								}
							}
							if (bTooLow) 
							{
								ptMin.x = x;
								ptMin.y = y;
							}
							else 
							{
								ptMax.x = x;
								ptMax.y = y;
							}
							bTooLow = y2 > pm.m_xyMin || y2 < pm.m_xyMax;
						}
                        else
                        {
                            bTooLow = false;
                        }

						pm.m_px3D.Cube(
							pm.m_gx,
							ptMin, ptMax,
							pm.m_brushFill, pm.m_penBorder, null,
							detectColor, 
							Flag3D.Nothing,
							ptMin.y - ptMax.y,
							ptMax.y - ptMin.y
							);
					}
				}

				if (pm.m_attributesThis.m_nGallery == Gallery.CurveArea && (pm.IsType(ChartType.PointLine) || pm.m_nCurVal == pm.m_nFirstVal + 1)) 
				{
					pm.m_px3D.MoveTo3D(pm.m_gx, x1, pm.m_xyZero, z1);
					pm.m_px3D.LineTo3D(pm.m_gx, pm.m_penBorder, x1, y1, z1);
					pm.m_px3D.LineTo3D(pm.m_gx, pm.m_penBorder, x1, y1, z2);
				}
			}
			else 
			{
				if (x1 > x2)
					RenderHelpers.SwapInts(ref x1, ref x2);

				x1 = Math.Max(pm.m_xyXMin, x1);
				x2 = Math.Min(pm.m_xyXMax, x2);

				bool bTooLow1, bTooLow2;
				bTooLow1 = bTooLow2 = true;
				int x=0, y=0;

				SmoothFlags flagsOld = pm.m_gx.Smooth;
				pm.m_gx.Smooth = SmoothFlags.None;
				for (iPoints = x1; iPoints <= x2; iPoints++) 
				{
					if (iPoints == x1) 
						yCur = y1;
					else 
						if (iPoints == x2) 
						yCur = y2;
					else 
						yCur = calcYValue(iPoints, iIndex, pm);

					if (yCur > pm.m_xyMin || yCur < pm.m_xyMax) 
					{
						yCur = Math.Min(yCur, pm.m_xyMin);
						yCur = Math.Max(yCur, pm.m_xyMax);
						bTooLow2 = true;
						pm.m_nClipped = Outside.Low;
					}
					else 
						bTooLow2 = false;
					if (iPoints == x1) 
					{
						x = iPoints;
						y = yCur;
					}
					// A piece is drawn unless this pixel and the previous one were both outside
					// the plot, so runs of clamped pixels do not trace the edge.
					if (!bTooLow1 || !bTooLow2) 
					{
						pm.m_gx.DrawLine(pm.m_penBorder, x, y, iPoints, yCur);
						x = iPoints;
						y = yCur;
					}
					if (pm.m_attributesThis.m_nGallery == Gallery.CurveArea)
						pm.m_gx.FillRectangle(pm.m_brushFill, iPoints, yCur, 1, pm.m_xyZero - yCur);

					bTooLow1 = bTooLow2;
				}
                pm.m_gx.Smooth = flagsOld;

				if (pm.m_attributesThis.m_nGallery == Gallery.CurveArea) 
				{
					pm.m_gx.DrawLine(pm.m_penBorder, x1, pm.m_xyZero, x2, pm.m_xyZero);
					// The left edge is closed on the first segment only; the right edge on the
					// last, or on every segment for point-line charts.
					if (pm.m_nCurVal == pm.m_nFirstVal+1)
						pm.m_gx.DrawLine(pm.m_penBorder, x1, pm.m_xyZero, x1, y1);
					if (pm.m_nCurVal == pm.m_nLastVal || pm.IsType(ChartType.PointLine))
						pm.m_gx.DrawLine(pm.m_penBorder, iPoints -1, pm.m_xyZero, iPoints-1, yCur);
				}
			}
		}


		/// <summary>
		/// t³ - t is zero at t = 0 and t = 1, so the curvature term vanishes at each stored point
		/// and the curve passes through it.
		/// </summary>
		private static double SplineValue(double t) 
		{
			return ((t * t * t) - t);
		}


		/// <summary>
		/// Evaluates the spline between polySeries[iPoints] and the next point at pixel x: linear
		/// interpolation plus a splineKc curvature term. Example: gap 10, x halfway (t = 0.5), both
		/// coefficients 0.6 add 100 * (-0.375 * 0.6 * 2) / 6 = -7.5 to the midpoint Y.
		/// </summary>
		private int calcYValue(int x, int iPoints, PaintMarkBase pm) 
		{
			double dVar;
			double dSlope = DistanceX(iPoints);
			if (dSlope == 0)
				dSlope = 1;
			dVar = (x - polySeries[iPoints].X) / dSlope;
			double dYValue = dVar * polySeries[iPoints+1].Y + (1.0 - dVar) * polySeries[iPoints].Y;
			double dCount = DistanceX(iPoints);
			double dPow = dCount*dCount*(SplineValue(dVar) * splineKc[iPoints+1] + SplineValue(1.0 - dVar) * splineKc[iPoints]) / 6.0;
			return (int) (dYValue + dPow);
		}

	} // class Curve


} // namespace SysaVo.ChartFX.Internet.Server.GalleryObj
