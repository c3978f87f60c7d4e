/*
 * Holds a chart's per-render display state and answers the IDisplayInfo queries that the drawing
 * code makes. IDisplayInfo.GetMargins first recomputes the category axis range, pane assignment
 * and plot margins whenever PendingSetProps still has margin bits. CalculateMargins then clears
 * those bits so later calls reuse the cached margins. XScrToPrn scales pixel sizes only while
 * SetRedrawFlag(true) has raised PrnLogInvalid. GetInfoString expands %-token masks into tooltip
 * or image-map text, with per-token counters that step through successive points.
 */
using System;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using SysaVo.ChartFX.Internet;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed partial class ChartDisplayInfo : ScaleInfoBase, IDisplayInfo
	{
		/// <summary>
		/// InitState and SharedCounter are static, so only the first instance created in the
		/// process fills them through GetScreenDpi; later instances reuse those values.
		/// </summary>
		internal ChartDisplayInfo(Chart chart)
		{
			OwnerChart = chart;
			m_nValidated = 0;
			this.m_nLogY = this.m_nLogX = 0;
			m_nScrollPos = 0;
			m_xyDist = 0; m_zMax = 0; m_nRemainder = 0;
			m_dwFlags = (ScaleFlags)41;
			PendingSetProps = SetPropFlag.AllMargins;
			if (InitState == 0)
				RenderHelpers.GetScreenDpi(out InitState, out SharedCounter);
		}

		/// <summary>
		/// The second check runs only if the first layout pass left LogInvalid set, so a pass that
		/// invalidates itself gets exactly one retry. After that the flag is cleared whether or not
		/// it is still needed.
		/// </summary>
		internal void RenderLayers(IGraphicsEx gx, bool bSubDLL, ref Rectangle rcBounds, int iBack)
		{
			if ((m_dwFlags & ScaleFlags.LogInvalid) != 0)
				CalculateLayout(gx, ref rcBounds, bSubDLL);
			if ((m_dwFlags & ScaleFlags.LogInvalid) != 0)
				CalculateLayout(gx, ref rcBounds, bSubDLL);
			m_dwFlags &= ~ScaleFlags.LogInvalid;
		}

		internal void SetRedrawFlag(bool bValidated)
		{
			if (bValidated)
				m_dwFlags |= ScaleFlags.PrnLogInvalid;
			else
				m_dwFlags &= ~ScaleFlags.PrnLogInvalid;
		}

		/// <summary>
		/// Without X values the axis is categorical and spans the points with half a unit of
		/// padding on each side. For example, with StartFromZero set and 5 points the range is 0.5
		/// to 5.5. An inverted axis swaps the two ends so that min is greater than max.
		/// </summary>
		internal void ComputeAxisBounds()
		{
			Axis scale = OwnerChart.PrimaryXAxis;
			bool bData = HasValueData;
			if (!bData)
			{
				scale.scaleMin = ((scale.styleFlags & AxisInternalFlag.StartFromZero) != 0) ? 1 : scale.minValue;
				scale.scaleMin -= 0.5;
				scale.scaleMax = scale.scaleMin + OwnerChart.m_VisualData.pointCount;
				if ((scale.styleFlags & AxisInternalFlag.Invert) != 0)
				{
					double tmp = scale.scaleMin;
					scale.scaleMin = scale.scaleMax;
					scale.scaleMax = tmp;
				}
			}
			else
			{
				scale.scaleMin = scale.minValue; scale.scaleMax = scale.maxValue;
			}
		}

		/// <summary>
		/// True only when X values exist and the chart type also carries the PolarOrBollinger
		/// property; X values alone are not enough.
		/// </summary>
		internal bool HasValueData
		{
			get
			{
				return OwnerChart.m_VisualData.xArray.HasData && (OwnerChart.m_GlobalAttributes.m_dwTypeProp & ChartTypeEx.PolarOrBollinger) != 0;
			}
		}

		internal void UpdateOrientation()
		{
			m_bHorizontal = OwnerChart.m_GlobalAttributes.IsType((ChartType)512) || ( (OwnerChart.m_GlobalAttributes.m_dwTypeProp & ChartTypeEx.Hot) != 0 && !OwnerChart.AnySeriesHasOwn (null, MultiFlag.OuterMark) );
		}

		/// <summary>
		/// The watermark image is cached in a static field, so every chart shares it after the
		/// first load. Text alpha is fOpaque scaled to 0–255, so 0.5 gives 127. The version line is
		/// drawn at the bottom-right of m_rcControl and the serial line at the top-right.
		/// </summary>
		internal void DrawWatermark(IGraphicsEx IGraphicsEx, float fOpaque)
		{
			// Draw Watermark Image
			if (WatermarkImage == null)
				WatermarkImage = (Image)RenderHelpers.GetResourceObject("Watermark.png", true);
			Image img = WatermarkImage;
			if (img != null)
			{
				Rectangle r = m_rcChart;
				RenderHelpers.DrawImageByMode(IGraphicsEx, ref r, img, (ImageMode)4, OwnerChart.InsideColor, fOpaque);
				Version v = RenderHelpers.GetAssemblyVersion();
				string s = string.Format(OwnerChart.WF, "Chart FX {0}.{1}.{2}.{3}", v.Major, v.Minor, v.Build, v.Revision),
					s2 = string.Format(OwnerChart.WF, "Framework {0}.{1}.{2}.{3}", Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build, Environment.Version.Revision);
				r = m_rcControl;
				DrawText drawText = new DrawText(RenderHelpers.MakeColorArgb((int)(fOpaque * byte.MaxValue), 0, 0, 0), StringAlignment.Far, StringAlignment.Far);
				drawText.DrawString(IGraphicsEx, OwnerChart.Font, s2 + " - " + s, ref r);
				drawText.Dispose();
				string ser = "Serial # " + OwnerChart.WL.N2();
				drawText = new DrawText(RenderHelpers.MakeColorArgb((int)(fOpaque * byte.MaxValue), 0, 0, 0), StringAlignment.Far, StringAlignment.Near);
				drawText.DrawString(IGraphicsEx, OwnerChart.Font, ser, ref r);
				drawText.Dispose();
			}
		}

		/// <summary>
		/// Checks are ordered, so the first matching flag wins. sError is filled, as the hex form
		/// of all the flags, only for the invalid and fallback cases; for example, 255 becomes
		/// "FF".
		/// </summary>
		internal string GetLicenseStatus(RenderFlags nError, out string sError)
		{
			sError = null;
			int error = (int)nError;
			if ((nError & RenderFlags.LerLenFees) != 0)
				return "NoData";
			if ((nError & RenderFlags.LerStatus_r) != 0)
				return "LicExpired";
			if ((nError & RenderFlags.LerInvalidLic) != 0)
			{
				sError = error.ToString("X", OwnerChart.WF);
				return "LicInvalid";
			}
			sError = error.ToString("X", OwnerChart.WF);
			return "LicError";
		}

		/// <summary>
		/// The 15-pixel toolbar band matches the height that CalculateMargins adds to the bottom
		/// extent.
		/// </summary>
		internal Rectangle[] GetControlRects()
		{
			int nToolbarHeight = (OwnerChart.m_ToolBar != null) ? 15 : 0;
			return RenderHelpers.GetMarginBands(ref m_rcControl, ref m_rcChart, nToolbarHeight);
		}
		/// <summary>
		/// rcMargin is not a rectangle here: X, Y, Width and Height collect the measured left, top,
		/// right and bottom extents. Only sides flagged in PendingSetProps are recomputed.
		/// </summary>
		private void CalculateMargins(IGraphicsEx gx)
		{
			bool bCreateDC = false;
			// A temporary graphics object is created when none is passed or print scaling is
			// active, and it is disposed at the end.
			if (gx == null || (m_dwFlags & ScaleFlags.PrnLogInvalid) != 0)
			{
				gx = RenderHelpers.CreateGraphics(OwnerChart);
				bCreateDC = true;
			}
			Rectangle rcMargin = new Rectangle(0, 0, 0, 0);

			bool is3D = ((OwnerChart.m_GlobalAttributes.m_dwTypeProp & ChartTypeEx.Requires3D) != 0);
			if (is3D)
			{
				OwnerChart.m_Axes.MeasureAxesBounds(PendingSetProps, ref rcMargin, gx);
				if (OwnerChart.Chart3D)
				{
					// Scene depth goes onto the left and bottom extents, with a floor of 8 pixels
					// when scrolling. Without View3D, 0.7071 of it (cos 45°) also goes onto the
					// top and right. For example, a depth of 20 adds 14 to each of those.
					int n3dPix = XScrToPrn(OwnerChart.m_SceneDepth), n3dDist = n3dPix;
					if (OwnerChart.Scrollable)
						n3dDist = Math.Max(n3dDist, 8);
					rcMargin.X += n3dDist; rcMargin.Height += n3dDist;
					if (!OwnerChart.View3D)
					{
						int nPix = (int)(n3dDist * 0.7071);
						rcMargin.Y += nPix;
						rcMargin.Width += nPix;
					}
				}
			}
			if (OwnerChart.m_ConstantLines != null)
				OwnerChart.m_ConstantLines.MeasureBounds(PendingSetProps, ref rcMargin, gx);
			if (OwnerChart.m_Titles != null)
				OwnerChart.m_Titles.AdjustBounds(PendingSetProps, ref rcMargin, gx);
			RECT rcChartMargin = OwnerChart.XH.DockInsets, rcAuto;
			int nMargin;
			if (is3D)
				rcAuto = new RECT(50, 30, 30, 30);
			else
				rcAuto = new RECT(30, 30, 30, 30);
			// An explicit plot margin wins. Otherwise the dock inset plus the measured extent is
			// used, or the automatic default when the inset is 0. The result never goes below the
			// measured extent. For example, plot margin 0, inset 10 and measured 25 give 35, while
			// plot margin 20 with measured 25 gives 25.
			if ((PendingSetProps & SetPropFlag.Left) != 0)
			{
				nMargin = OwnerChart.m_PlotMargins.left;
				if (nMargin == 0)
				{
					nMargin = rcChartMargin.left;
					if (nMargin == 0)
						nMargin = rcAuto.left;
					else
						nMargin += rcMargin.X;
				}
				margins.left = Math.Max(nMargin, rcMargin.X);
			}
			if ((PendingSetProps & SetPropFlag.Top) != 0)
			{
				nMargin = OwnerChart.m_PlotMargins.top;
				if (nMargin == 0)
				{
					nMargin = rcChartMargin.top;
					if (nMargin == 0)
						nMargin = rcAuto.top;
					else
						nMargin += rcMargin.Y;
				}
				margins.top = Math.Max(nMargin, rcMargin.Y);
			}
			if ((PendingSetProps & SetPropFlag.Right) != 0)
			{
				nMargin = OwnerChart.m_PlotMargins.right;
				if (nMargin == 0)
				{
					nMargin = rcChartMargin.right;
					if (nMargin == 0)
						nMargin = rcAuto.right;
					else
						nMargin += rcMargin.Width;
				}
				margins.right = Math.Max(nMargin, rcMargin.Width);
			}
			if ((PendingSetProps & SetPropFlag.Bottom) != 0)
			{
				if (OwnerChart.m_ToolBar != null)
					rcMargin.Height += 15;

				nMargin = OwnerChart.m_PlotMargins.bottom;
				if (nMargin == 0)
				{
					nMargin = rcChartMargin.bottom;
					if (nMargin == 0)
						nMargin = rcAuto.bottom;
					else
						nMargin += rcMargin.Height;
				}
				margins.bottom = Math.Max(nMargin, rcMargin.Height);
			}
			if (bCreateDC)
				gx.Dispose();
			// Clearing these bits is what lets GetMargins skip recomputation until a margin change
			// is signalled again.
			PendingSetProps &= ~SetPropFlag.AllMargins;
		}

		internal bool IsChartType(ChartType cType)
		{
			return OwnerChart.m_GlobalAttributes.IsType(cType);
		}

		internal void NotifySetProp(SetPropFlag nFlag)
		{
			OwnerChart.OnSetProp(nFlag);
		}

		/// <summary>
		/// Chooses the iteration direction for series (z) and points (xy) so that 3D elements are
		/// visited in a depth-consistent order. Visibility of probe points on the negative X or Y
		/// side reverses the point order. Depth with an unseen back face reverses the series order.
		/// Single-depth side-by-side series follow the point direction.
		/// </summary>
		private void SetDrawOrder(ViewSettings points, int nFirstSeries, int nLastSeries)
		{
			this.m_zIncre = this.m_xyIncre = 1;
			if (points.m_b3DViewVal)
			{
				Point3D pt;
				if (m_bHorizontal)
				{
					if (points.m_px3D.IsVisible(0, -100, 0, out pt))
						this.m_xyIncre = -1;
				}
				else
				{
					if (points.m_px3D.IsVisible(-100, 0, 0, out pt))
						this.m_xyIncre = -1;
				}
				if (m_nDepth > 1 && !points.m_px3D.IsVisible(0, 0, 100, out pt))
					this.m_zIncre = -1;
				else if (m_nDepth == 1 && m_nSideBySide > 1)
					this.m_zIncre = this.m_xyIncre;
			}
			else if (m_nDepth > 1)
				this.m_zIncre = -1;

			if (this.m_zIncre < 0)
			{
				m_nFirstSer = nLastSeries;
				m_nLastSer = nFirstSeries;
			}
			else
			{
				m_nFirstSer = nFirstSeries;
				m_nLastSer = nLastSeries;
			}
			// An inverted X axis flips the point direction again after the 3D decision. For
			// example, with 10 marks a reversed order runs from index 9 down to 0.
			if ((OwnerChart.PrimaryXAxis.styleFlags & AxisInternalFlag.Invert) != 0)
				this.m_xyIncre = (short)-this.m_xyIncre;
			if (this.m_xyIncre < 0)
			{
				this.m_nFirstVal = m_nNumMark - 1;
				this.m_nLastVal = 0;
			}
			else
			{
				this.m_nFirstVal = 0;
				this.m_nLastVal = m_nNumMark - 1;
			}
		}

		// IDisplayInfo

		public override string GetInfoString(PaintMarkBase pms, string mask, HitType hitType, int nSeriesInfo, int nPointInfo, GetInfoStringFlag flags, object tag)
		{
			// Negative indexes are clamped for data lookups only; %S and %N still print the raw
			// values.
			int index = Math.Max(nSeriesInfo, 0), pntIndex = Math.Max(nPointInfo, 0);
			// A request for Html output becomes HtmlEncode only when the chart's image-map flags
			// allow Html, and that also enables RealValues for exported image maps.
			if ((flags & GetInfoStringFlag.Html) != 0)
			{
				if ((OwnerChart.m_ImageMapFlags & ChartInternalFlag.Html) != 0)
				{
					flags |= GetInfoStringFlag.HtmlEncode;
					if ((OwnerChart.m_ImageMapFlags & ChartInternalFlag.ExportImageMap) != 0)
						flags |= GetInfoStringFlag.RealValues;
				}
			}
			else if ((flags & GetInfoStringFlag.Console) != 0)
				flags |= GetInfoStringFlag.RealValues | GetInfoStringFlag.ShowLabels;
			string newln = null;
			if ((flags & GetInfoStringFlag.HtmlEncode) != 0)
				newln = "<br>";
			StringBuilder sb = new StringBuilder(128);
			Axis valAxis = OwnerChart.GetValueAxis(pms, index);
			ValueFormat vf = valAxis.GetValueFormat(true);
			SeriesAttributes sa = OwnerChart.GetSeriesAttributes(pms, index, MultiFlag.OuterMark);
			Gallery gal = sa.Gallery;
			GalleryProp gp = sa.GalleryProperties;
			ChartData cd = OwnerChart.m_VisualData;
			int nPoints = cd.pointCount;
			bool bIniData = cd.iniArray.HasData && (gp & GalleryProp.Initial) != 0;
			int nGroup = -1, nGroupSize;
			bool bOuter = OwnerChart.AnySeriesHasOwn(pms, MultiFlag.OuterMark);
			string percent = "N" + vf.decimalPlaces.ToString(OwnerChart.WF);
			bool isXY = OwnerChart.m_VisualData.xArray.HasData;
			// With no mask supplied, multi-data galleries ask their gallery type for a tooltip
			// mask keyed by hit type, XY and initial-data flags. Other galleries pick a mask id by
			// gallery and data kind, in the priority order below.
			if (mask == null)
			{
				if ((gp & GalleryProp.MultiData) != 0)
				{
					GalleryAttrFlag hitFlags = (GalleryAttrFlag)hitType;
					if (isXY)
						hitFlags |= GalleryAttrFlag.XY;
					if (bIniData)
						hitFlags |= GalleryAttrFlag.Initial;
					mask = (string)sa.GalleryType.GetAttr((int)sa.Gallery, GalleryAttribute.ToolTip, (int)hitFlags, null);
				}
				else
				{
					string maskId;
					if ((gp & GalleryProp.Expression) != 0)
						maskId = "Mask.Percentage";
					else if (gal == Gallery.OpenHighLowClose || gal == Gallery.Candlestick)
						maskId = "Mask.OHLC";
					else if (gal == Gallery.HighLow)
						maskId = "Mask.HLC";
					else if (bIniData)
						maskId = "Mask.Ini";
					else if (isXY)
						maskId = "Mask.XY";
					else if (hitType == HitType.PointOutline)
						maskId = "Mask.Between";
					else
						maskId = "Mask.Default";
					mask = OwnerChart.ic(maskId);
				}
			}
			// A group size supplied by the gallery overrides the series' own SeriesPerGroup count.
			object oGroupBy = sa.GalleryType.GetAttr((int)sa.Gallery, GalleryAttribute.GroupSize, 0, null);
			if (oGroupBy != null)
				nGroupSize = (int)oGroupBy;
			else
				nGroupSize = sa.SeriesPerGroup();
			// 1e108 marks total and max as not yet computed, so each is calculated at most once
			// per call.
			double total = 1e108, max = 1e108;
			// These counters advance each time their token is used, so repeated %v tokens read
			// successive points and wrap modulo nPoints. For example, with pntIndex 4 and 5
			// points, the second %v reads point 0.
			int nLabel = 0, nKeyData = 0, nXData = 0, nIniData = 0, nOneData = 0;
			int iMask = 0, maskLen = mask.Length;
			while (iMask < maskLen)
			{
				bool groupModifier = false;
				if (mask[iMask] == '%')
				{
					char format;
					int group = -1;
					iMask++;
					if (iMask < maskLen)
						format = mask[iMask];
					else
						format = '\0';
					// A digit or a–f after % is treated as literal text rather than a token, and a
					// token followed by a digit selects a member of the series group.
					bool isLiteral = (format >= '0' && format <= '9') || (format >= 'a' && format <= 'f');
					if (!isLiteral && iMask + 1 < maskLen && Char.IsDigit(mask[iMask + 1]))
					{
						// The group start is computed once per call. With outer marks it walks
						// back over preceding series that share this gallery; otherwise the index
						// is rounded down to a multiple of the group size. For example, index 7
						// with group size 3 gives 6.
						if (nGroup == -1)
						{
							if (bOuter)
							{
								nGroup = index;
								if (nGroup != 0)
									for (; nGroup > 0 && OwnerChart.GetSeriesAttributes(pms, nGroup - 1, MultiFlag.OuterMark).Gallery == gal; nGroup--)
										;
							}
							else
								nGroup = index / nGroupSize * nGroupSize;
						}
						// The digits are one-based: %v2 gives group offset 1. A digit beyond the
						// group size stops formatting and returns the text built so far.
						group = mask[iMask + 1] - '1';
						iMask++;
						if (group >= nGroupSize)
							break;
					}
					string s;
					double pcent;
					switch (format)
					{
						case 's':
							if (OwnerChart.ExistingSeriesLegend != null)
							{
								s = OwnerChart.ExistingSeriesLegend[group >= 0 ? nGroup + group : index];
								if (s == null || s.Length == 0)
									groupModifier = true;
								else
									sb.Append(RenderHelpers.EncodeInfoString(OwnerChart.WF, s, flags));
							}
							else
								groupModifier = true;
							break;

						case 'l':
							if (OwnerChart.PrimaryXAxis.labels != null)
							{
								// Without a group digit, %l uses its own counter. The counter
								// still advances when no labels exist, so later %l tokens keep
								// their positions.
								if (group < 0)
									group = nLabel++;
								s = OwnerChart.PrimaryXAxis.labels[(pntIndex + group) % nPoints];
								if (s == null || s.Length == 0)
									groupModifier = true;
								else
									sb.Append(RenderHelpers.EncodeInfoString(OwnerChart.WF, s, flags));
							}
							else
							{
								groupModifier = true;
								nLabel++;
							}
							break;

						case 'k':
							if (OwnerChart.PrimaryXAxis.keyLabels != null)
							{
								s = OwnerChart.PrimaryXAxis.keyLabels[(pntIndex + nKeyData) % nPoints];
								if (s == null || s.Length == 0)
									groupModifier = true;
								else
									sb.Append(RenderHelpers.EncodeInfoString(OwnerChart.WF, s, flags));
							}
							nKeyData++;
							break;

						case 'x':
							if (!isXY)
								break;
							sb.Append(OwnerChart.PrimaryXAxis.GetValueFormat(true).FormatNumber(cd.xArray[index, (pntIndex + nXData) % nPoints]));
							nXData++;
							break;

						case 'i':
							if (!bIniData)
								break;
							sb.Append(vf.FormatNumber(cd.iniArray[index, (pntIndex + nIniData) % nPoints]));
							nIniData++;
							break;

						case 'v':
							if (group >= 0)
								sb.Append(vf.FormatNumber(cd.valueArray[nGroup + group, pntIndex]));
							else
							{
								sb.Append(vf.FormatNumber(cd.valueArray[index, (pntIndex + nOneData) % nPoints]));
								nOneData++;
							}
							break;

						// The percentage uses the value format's decimal places. For example, a
						// value of 25 against a total of 200 prints 12.5 with that many decimals.
						// A zero total prints 0 instead of dividing.
						case 'p':
						case 't':
							if (total == 1e108)
								total = cd.MaxSeriesSum(index);
							if (format == 't')
								sb.Append(vf.FormatNumber(total));
							else
							{
								if (total != 0)
									pcent = cd.valueArray[group >= 0 ? nGroup + group : index, pntIndex] / total * 100;
								else
									pcent = 0;
								sb.Append(pcent.ToString(percent, OwnerChart.WF));
							}
							break;

						// Unlike %p and %t, the base here is SumAbsByPoint for the current point
						// rather than MaxSeriesSum for the series.
						case 'P':
						case 'T':
							if (max == 1e108)
								max = cd.SumAbsByPoint(pntIndex);
							if (format == 'T')
								sb.Append(vf.FormatNumber(max));
							else
							{
								if (max != 0)
									pcent = cd.valueArray[group >= 0 ? nGroup + group : index, pntIndex] / max * 100;
								else
									pcent = 0;
								sb.Append(pcent.ToString(percent, OwnerChart.WF));
							}
							break;

						case 'S':
							sb.Append(nSeriesInfo);
							break;

						case 'N':
							sb.Append(nPointInfo);
							break;

						case '%':
							sb.Append('%');
							break;

						case 'L':
							{
								// A tag passed in wins. Otherwise the lookup tries the point
								// attribute for this series, then the point attribute stored under
								// series -1 for this point, then the series attribute.
								object newTag = tag;
								if (newTag == null)
								{
									if (OwnerChart.m_PointAttributes != null)
									{
										PointAttributes pa = OwnerChart.m_PointAttributes.FindPointAttributes(index, pntIndex);
										if (pa == null)
											pa = OwnerChart.m_PointAttributes.FindPointAttributes(-1, pntIndex);
										if (pa != null)
											newTag = pa.Tag;
									}
									if (newTag == null && OwnerChart.m_SeriesAttributes != null)
									{
										SeriesAttributes sta = OwnerChart.m_SeriesAttributes.FindSeriesAttributes(index);
										if (sta != null)
											newTag = sta.Tag;
									}
								}
								if (newTag != null)
									sb.Append(RenderHelpers.EncodeInfoString(OwnerChart.WF, newTag.ToString(), flags));
							}
							break;

						default:
							// For a literal such as %0, '%' is written and the index is stepped
							// back, so the following character is copied as ordinary text. A lone
							// trailing % produces nothing.
							if (isLiteral)
							{
								sb.Append('%'); iMask--;
							}
							break;
					}
				}
				else if (newln != null && mask[iMask] == '\n')
					sb.Append(newln);
				else
					sb.Append(mask[iMask]);
				iMask++;
				// After an empty field, the spaces, newlines and dashes that follow it are skipped
				// so that no dangling separator is left.
				if (groupModifier)
				{
					// skip the separators that followed an empty field
					for (; iMask < maskLen; iMask++)
					{
						char c = mask[iMask];
						if (c != '\n' && c != ' ' && c != '-')
							break;
					}
				}
			}
			return sb.ToString();
		}

		public override Color GetSeriesColor(int series)
		{
			return OwnerChart.m_Palette.GetSeriesColor(series);
		}

		Font IDisplayInfo.Font
		{
			get { return OwnerChart.XA; }
		}
		void IDisplayInfo.Repaint()
		{
			NotifySetProp(SetPropFlag.Repaint);
		}
		void IDisplayInfo.UpdateMargin(SetPropFlag nFlags)
		{
			NotifySetProp(nFlags | SetPropFlag.Margin | SetPropFlag.Repaint);
		}
		/// <summary>
		/// The order matters: the axis range and pane assignment must be current before
		/// CalculateMargins measures axes. Left and top go into bounds, and right and bottom into
		/// decorationExtents.
		/// </summary>
		void IDisplayInfo.GetMargins(ref Size bounds, ref Size decorationExtents)
		{
			if ((PendingSetProps & SetPropFlag.AllMargins) != 0)
			{
				ComputeAxisBounds();
				OwnerChart.m_Axes.AssignAxesToPanes();
				CalculateMargins(null);
			}
			bounds.Width = margins.left;
			bounds.Height = margins.top;
			decorationExtents.Width = margins.right;
			decorationExtents.Height = margins.bottom;
		}
		Color IDisplayInfo.GetElementColor(ElementColor elem, Color color)
		{
			return GetElementColor(elem, color);
		}

		/// <summary>
		/// Radial graphs reduce every element color to white or black, using 0.75 brightness as the
		/// threshold.
		/// </summary>
		public override Color GetElementColor(ElementColor elem, Color color)
		{
			color = OwnerChart.m_Palette.GetElementColor(elem, color);
			if (OwnerChart.HasTypeFlag(ChartTypeEx.RadialGraph))
			{
				if (RenderHelpers.GetBrightness(color) > 0.75)
					return Color.White;
				else
					return Color.Black;
			}
			return color;
		}

		/// <summary>
		/// Scaling applies only while SetRedrawFlag(true) is in effect and m_nLogX is nonzero; the
		/// constructor sets m_nLogX to 0. The result is about n * m_nLogX / InitState.
		/// </summary>
		public int XScrToPrn(int n)
		{
			if ((m_dwFlags & ScaleFlags.PrnLogInvalid) != 0 && m_nLogX != 0)
				return RenderHelpers.MulDiv(n, m_nLogX, InitState);
			return n;
		}

		public void ScrollTo(int newPos)
		{
			if (newPos == m_nScrollPos)
				return;

			// With X data the stored position stays 0, while the data editor still receives the
			// magnitude of the requested position.
			m_nScrollPos = m_bUseXData ? 0 : newPos;

			if (newPos < 0)
				newPos = -newPos;

			if (OwnerChart.m_DataEditor != null && OwnerChart.m_DataEditor.IsCompact)
				OwnerChart.m_DataEditor.ScrollPosition = newPos;

			if (OwnerChart.m_DataEditorBar != null)
				OwnerChart.m_DataEditorBar.Invalidate();
		}

		/// <summary>
		/// The postback link is built once with a {0} placeholder and cached; the arguments are
		/// then substituted on each call. With no Page, null is returned and nothing is cached, so
		/// the next call tries again.
		/// </summary>
		public override string GetPostBackURL(string sArgs)
		{
			if (postBackTemplate == null)
			{
				if (OwnerChart.Page != null)
					postBackTemplate = OwnerChart.Page.GetPostBackClientHyperlink(OwnerChart, "{0}");
				if (postBackTemplate == null)
					return null;
			}
			return string.Format(OwnerChart.WF, postBackTemplate, sArgs);
		}

		internal Chart OwnerChart;
		internal SetPropFlag PendingSetProps;
		internal PaneCollection Panes;
		/// <summary>
		/// Cached plot margins per side, written by CalculateMargins and read by GetMargins.
		/// </summary>
		private RECT margins = new RECT(0, 0, 0, 0);
		/// <summary>
		/// Shared by every instance; zero means GetScreenDpi has not run yet, and InitState is the
		/// divisor in XScrToPrn.
		/// </summary>
		internal static int InitState = 0, SharedCounter;
		internal static Image WatermarkImage;
		internal ChangeFlags Layout;
		internal string postBackTemplate;
	}
}
