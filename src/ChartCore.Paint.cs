using System;
using System.Collections.Generic;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		// the part of a category's slot that the bars of the category fill
		const int BarVolume = 75;
		// the part of a row's depth that a series fills in 3D
		const int SeriesDepth = 75;

		/// <summary>
		/// Raised before the chart draws the marker of a point; a handler that draws the marker itself sets Handled.
		/// </summary>
		public event PaintMarkerEventHandler OnPaintValueMarker;

		/// <summary>
		/// Raises OnPaintValueMarker for the marker of a point at pt; true when a handler drew it.
		/// </summary>
		internal bool RaisePaintValueMarker(IGraphicsEx gx, int series, int point, Point pt)
		{
			// Copied to a local so that a handler removed between the null test and the call does
			// not leave a null to invoke.
			PaintMarkerEventHandler handler = OnPaintValueMarker;
			if (handler == null)
				return false;
			PaintMarkerEventArgs e = new PaintMarkerEventArgs(gx.Graphics, series, point, pt);
			handler(this, e);
			return e.isHandled;
		}

		/// <summary>
		/// Paints the series through the gallery, once the layout has placed the plot area and the axes.
		/// </summary>
		internal void PaintSeries(IGraphicsEx gx)
		{
			galleryPass = null;
			if (AnySeriesHasOwn(null, MultiFlag.OuterMark))
			{
				// some series have galleries of their own: a pass of the loop for each gallery, in the order of the series,
				// the galleries of markers (lines, scatter) over the others
				List<Gallery> painted = new List<Gallery>();
				// Two passes over the series: the first half paints galleries without markers, the
				// second those with markers, so markers end up on top. Example: Bar, Lines, Bar
				// paints Bar once (s=0), then Lines (s=4).
				for (int s = 0; s < 2 * m_VisualData.Series; s++)
				{
					galleryPass = GetSeriesAttributes(null, s % m_VisualData.Series, MultiFlag.OuterMark);
					// Skips a gallery already painted, or one whose HasMarker does not match the
					// current half.
					if (painted.Contains(galleryPass.Gallery) || ((galleryPass.GalleryProperties & GalleryProp.HasMarker) != 0) != (s >= m_VisualData.Series))
						continue;
					painted.Add(galleryPass.Gallery);
					RenderContext pass = new RenderContext((Chart)this, false, true);
					pass.m_gx = gx;
					PaintSeries(pass);
				}
				// Cleared so that any later paint uses the chart's own gallery.
				galleryPass = null;
				return;
			}
			RenderContext pm = new RenderContext((Chart)this, false, true);
			pm.m_gx = gx;
			PaintSeries(pm);
		}

		// while series have galleries of their own: a series of the gallery the loop's pass draws
		SeriesAttributes galleryPass;

		/// <summary>
		/// The paint loop: runs the visible series, point by point, through the gallery's IGalleryType.Paint with pm,
		/// in the order ChartDisplayInfo sets (SetDrawOrder), and draws the points' labels.
		/// </summary>
		/// <remarks>
		/// The gallery's two answers move the loop on: the first to the next series at the same point, the second to
		/// the next point of the same series; (0, 0) stops the loop (a hit when detecting). The loop reads m_nCurSer
		/// and m_nCurVal again after each call, since a gallery may move them (Curve goes over its series twice, the
		/// financial galleries go back to the first series of their group). m_nValues counts the calls still to come;
		/// a gallery that draws several points in one call takes them from it. A hidden value is a call that does not
		/// count: it comes with m_nHidden 1, m_dValue double.MaxValue and m_bPaint false, so that the galleries leave a gap.
		/// </remarks>
		internal void PaintSeries(RenderContext pm)
		{
			IGalleryType gallery = galleryPass != null ? galleryPass.GalleryType : m_GlobalAttributes.m_pGalleryType;
			ChartData data = m_VisualData;
			// Nothing is drawn for no gallery, no series, no points or no graphics.
			if (gallery == null || data == null || data.Series <= 0 || data.Points <= 0 || pm.m_gx == null)
				return;
			IGraphicsEx gx = pm.m_gx;
			ChartDisplayInfo display = WP;
			int galleryIndex = galleryPass != null ? galleryPass.GalleryIndex : m_GlobalAttributes.m_nGalleryIndex;
			GalleryProp props = gallery.GetProperties(galleryIndex);
			int nSeries = data.Series;

			pm.m_chart = this;
			pm.m_scaleInfo = display;
			pm.m_data = data;
			pm.m_px3D = Engine3D;
			pm.m_cultureInfo = WF;
			pm.m_fontLabels = XA;
			pm.m_cyLabel = XA.Height;
			pm.AreaColor = InsideColor;
			pm.m_bBorders = true;
			pm.m_nSerie = nSeries;
			pm.m_nPoint = data.Points;
			pm.m_bPointColors = (props & GalleryProp.Expression) != 0 || ((props & GalleryProp.MultiColor) != 0 && m_GlobalAttributes.IsType(ChartType.MultipleColors));

			// the series shown, and the slots they take: a stacked series goes into the slot of the series before it
			int group = Math.Max(1, gallery.GetNumSeries(galleryIndex));
			bool sideBySide = (props & GalleryProp.InnerMarkers) != 0 || group > 1;
			bool[] visible = new bool[nSeries];
			int[] slot = new int[nSeries];
			int slots = 0, visibleSeries = 0, firstSeries = -1, lastSeries = -1;
			for (int s = 0; s < nSeries; s++)
			{
				SeriesAttributes attributes = GetSeriesAttributes(null, s, MultiFlag.UseDefaults);
				visible[s] = attributes.Visible && (galleryPass == null || attributes.Gallery == galleryPass.Gallery);
				if (!visible[s])
					continue;
				bool newSlot;
				// The first visible series always opens slot 0. With groups, series share a slot
				// by index: group 4 puts series 0-3 in slot 0 and 4-7 in slot 1. Otherwise an
				// unstacked series opens a slot and a stacked one joins the previous slot. Hidden
				// series take no slot.
				if (lastSeries < 0)
					newSlot = true;
				else if (group > 1)
					newSlot = s / group != lastSeries / group;
				else
					newSlot = attributes.m_nStacked == Stacked.None;
				if (newSlot)
					slots++;
				slot[s] = slots - 1;
				visibleSeries++;
				if (firstSeries < 0)
					firstSeries = s;
				lastSeries = s;
			}
			if (visibleSeries == 0)
				return;
			bool b3D = Engine3D.Show3D;
			// a 3D pie is seen from the camera below its top (Pie tests the chart type's BottomMode)
			m_GlobalAttributes.m_nType = b3D ? m_GlobalAttributes.m_nType | ChartType.BottomMode : m_GlobalAttributes.m_nType & ~ChartType.BottomMode;
			// the point labels of the galleries that label their points' shares (Pie, Pyramid, Radar)
			m_GlobalAttributes.m_nType = PointLabels ? m_GlobalAttributes.m_nType | ChartType.PercentageLabel : m_GlobalAttributes.m_nType & ~ChartType.PercentageLabel;
			// the places of the series that the loop gives them (m_nSide, the rows of a 3D chart)
			display.m_nSideBySide = sideBySide ? slots : 1;
			// Rows of depth only in 3D when the series are not side by side. Example: 3 slots then
			// give 3 rows; side by side uses 1 row.
			display.m_nDepth = b3D && !sideBySide ? slots : 1;
			if (display.m_nNumMark <= 0)
				display.m_nNumMark = data.Points;
			display.SetSeriesDrawOrder(pm, firstSeries, lastSeries);

			pm.m_nFirstSer = display.m_nFirstSer;
			pm.m_nLastSer = display.m_nLastSer;
			// the categories in view, from the first one scrolled to
			int scroll = Math.Max(0, display.m_nScrollPos);
			// A negative scroll counts as 0. Both ends are clamped to 0..Points-1, so the range
			// always holds at least one point.
			pm.m_nFirstVal = Math.Max(0, Math.Min(display.m_nFirstVal + scroll, data.Points - 1));
			pm.m_nLastVal = Math.Max(0, Math.Min(display.m_nLastVal + scroll, data.Points - 1));
			pm.m_xyIncre = display.m_xyIncre;
			pm.m_nSideBySide = display.m_nSideBySide;

			// the category axis
			Axis axisX = PrimaryXAxis;
			pm.m_axisX = axisX;
			double xLow, xHigh;
			axisX.GetMinMax(out xLow, out xHigh, false);
			pm.m_dXLow = xLow;
			int px0 = axisX.ValueToPixel(xLow), px1 = axisX.ValueToPixel(xHigh);
			pm.m_xyXMin = Math.Min(px0, px1);
			pm.m_xyXMax = Math.Max(px0, px1);
			bool xData = display.HasValueData;
			// The pixels of one category unit. It is 0 when x comes from data, and negative on a
			// reversed axis, hence the Abs below.
			int step = xData ? 0 : axisX.ValueToPixel(xLow + 1) - px0;
			// An explicit m_xyDist wins. Otherwise the step is used, else the plot width divided
			// by the marks (600 px / 12 = 50), with 1 as the floor.
			pm.m_xyDist = display.m_xyDist > 0 ? display.m_xyDist : Math.Max(1, step != 0 ? Math.Abs(step) : (pm.m_xyXMax - pm.m_xyXMin) / Math.Max(1, display.m_nNumMark));
			// Bars fill BarVolume percent of the slot: 50 px gives 37 (integer division).
			pm.m_xyWidth = sideBySide ? Math.Max(1, pm.m_xyDist * BarVolume / 100) : pm.m_xyDist;

			// the depth of the series
			int zMax = display.m_zMax > 0 ? display.m_zMax : m_SceneDepth;
			if (b3D && zMax > 0)
			{
				// Example: zMax 90 with 3 rows gives zDist 30 and zWidth 22.
				pm.m_zDist = Math.Max(1, zMax / Math.Max(1, display.m_nDepth));
				pm.m_zWidth = Math.Max(1, pm.m_zDist * SeriesDepth / 100);
				// side by side, a series is no deeper than the gap between two categories shows (the oblique view
				// moves the back 0.7 of the depth across)
				if (sideBySide)
					pm.m_zWidth = Math.Max(1, Math.Min(pm.m_zWidth, (pm.m_xyDist - pm.m_xyWidth) * 14 / 10));
			}
			else
				pm.m_zDist = pm.m_zWidth = 0;

			// the plot area, for the galleries that clip to it
			pm.m_rcChart = display.m_rcChart;
			// Restored to gx in the finally, then disposed together with the plot-area region.
			pm.m_regionFull = gx.Clip;
			pm.m_regionClip = new Region(pm.m_rcChart);

			bool labels = (props & (GalleryProp.YAxis | GalleryProp.HasMarker)) != 0;
			bool paint = pm.m_bPaint;
			// -1 when the draw order runs from the last series back to the first.
			int stepSer = pm.m_nFirstSer > pm.m_nLastSer ? -1 : 1;
			int points = Math.Abs(pm.m_nLastVal - pm.m_nFirstVal) + 1;
			bool[] started = new bool[nSeries];
			// the points' labels, drawn over all the series once they are painted
			SortedDictionary<int, PointLabel> pointLabels = new SortedDictionary<int, PointLabel>();
			int selected = -1;

			Engine3D.BeginPaint(gx);
			try
			{
				// One call per visible value: 3 visible series over 10 points gives 30. Hidden
				// values do not decrement it.
				pm.m_nValues = visibleSeries * points;
				pm.m_nCurSer = pm.m_nFirstSer;
				pm.m_nCurVal = pm.m_nFirstVal;
				SkipHiddenSeries(pm, visible, stepSer);
				// The guard bounds the loop even if the galleries' moves never bring m_nValues to
				// 0.
				for (int guard = 4 * nSeries * points + 64; pm.m_nValues > 0 && guard > 0; guard--)
				{
					if (!InSeriesRange(pm, pm.m_nCurSer, stepSer) || !InPointRange(pm, pm.m_nCurVal))
						break;
					int series = pm.m_nCurSer, point = pm.m_nCurVal;
					// Series state is loaded only when the series changes. Setting selected to -1
					// forces a reload on the next call.
					bool newSeries = series != selected;
					if (newSeries)
					{
						pm.SelectSeries(series);
						pm.m_nThisCluster = pm.GetReqSeries(series);
						pm.m_xyMin = pm.m_axis.ValueToPixel(pm.m_dMin);
						pm.m_xyMax = pm.m_axis.ValueToPixel(pm.m_dMax);
						// The zero line clamped into the axis range: min 10, max 50 gives 10.
						pm.m_fZero = Math.Max(pm.m_dMin, Math.Min(pm.m_dMax, 0));
						pm.m_rcChart = SeriesRect(display.m_rcChart, props, visible, series);
						selected = series;
					}
					pm.m_bFirst = !started[series];
					started[series] = true;
					// Set again on each call because LoadPoint clears m_bPaint for a hidden value.
					pm.m_bPaint = paint;
					pm.m_nSide = sideBySide ? slot[series] : 0;
					// Example: zDist 30, zWidth 22, slot 2 gives 60 + 4 = 64, which centers the
					// series in its row.
					pm.m_p3DMarker.z = b3D ? (sideBySide ? 0 : slot[series]) * pm.m_zDist + (pm.m_zDist - pm.m_zWidth) / 2 : 0;
					bool hidden = LoadPoint(pm, data, visible, slot, xData);
					if (pm.SelectPoint(series, point, false) || newSeries)
						pm.SelectObjects(newSeries);
					Engine3D.SelectMarker(gx, series, point);
					// a gallery that draws a group of series as one point (HiLow) says whose attributes draw this part of it
					object drawn = group > 1 ? gallery.GetAttr(galleryIndex, GalleryAttribute.Components, series, pm) : null;
					// This part is drawn with another series' attributes, so the next call has to
					// reselect.
					if (drawn is int && (int)drawn != series)
					{
						pm.m_attributesThis = GetSeriesAttributes(pm, (int)drawn, MultiFlag.UseDefaults);
						pm.SelectObjects(true);
						selected = -1;
					}

					int valuesBefore = pm.m_nValues;
					int incSer, incVal;
					gallery.Paint(galleryIndex, pm, out incSer, out incVal);
					if (incSer == 0 && incVal == 0)
						break;

					// A label is kept only when the gallery drew exactly this one point and did
					// not move the loop. The key (series * Points + point) sorts by series then
					// point, and a second visit replaces the first.
					if (labels && !hidden && paint && pm.m_nValues == valuesBefore && pm.m_nCurSer == series && pm.m_nCurVal == point && pm.HasPointLabel())
					{
						Point3D marker = pm.m_p3DMarker;
						PointLabel label;
						label.series = series;
						label.point = point;
						label.value = pm.m_dValue;
						label.position = Engine3D.Proyect(ref marker);
						pointLabels[series * data.Points + point] = label;
					}
					if (!hidden)
						pm.m_nValues--;

					pm.EndLoop(incSer, incVal);
					// A point step that leaves the range wraps to the first point of the next
					// series. A series step that leaves the range wraps to the first series and
					// moves on m_xyIncre points.
					if (incVal != 0)
					{
						if (!InPointRange(pm, pm.m_nCurVal))
						{
							pm.m_nCurVal = pm.m_nFirstVal;
							pm.m_nCurSer += stepSer;
						}
						SkipHiddenSeries(pm, visible, stepSer);
					}
					else
					{
						SkipHiddenSeries(pm, visible, stepSer);
						if (!InSeriesRange(pm, pm.m_nCurSer, stepSer))
						{
							pm.m_nCurSer = pm.m_nFirstSer;
							SkipHiddenSeries(pm, visible, stepSer);
							pm.m_nCurVal += pm.m_xyIncre;
						}
					}
				}

				// Drawn after every series, so no series covers a label.
				foreach (PointLabel label in pointLabels.Values)
				{
					if (label.series != selected)
					{
						pm.SelectSeries(label.series);
						pm.m_fZero = Math.Max(pm.m_dMin, Math.Min(pm.m_dMax, 0));
						selected = label.series;
					}
					pm.m_nCurSer = label.series;
					pm.m_nCurVal = label.point;
					pm.m_dValue = label.value;
					pm.SelectPoint(label.series, label.point, true);
					Point pt = label.position;
					pm.ShowPointLabel(ref pt, true);
				}
			}
			finally
			{
				// Runs even when a gallery throws, so the clip, regions and 3D state are always
				// put back.
				Engine3D.SelectMarker(gx, null);
				gx.Clip = pm.m_regionFull;
				pm.m_regionClip.Dispose();
				pm.m_regionFull.Dispose();
				pm.m_regionClip = pm.m_regionFull = null;
				pm.ReleaseObjects();
				Engine3D.EndPaint(gx);
			}
		}

		// a point's label waiting for the series to be painted
		struct PointLabel
		{
			internal int series, point;
			internal double value;
			internal Point position;
		}

		// loads the current point into pm: its value (stacked on the series before it in its slot), the pixels of
		// its category and of its value, and its marker position; true for a hidden value
		bool LoadPoint(PaintMarkBase pm, ChartData data, bool[] visible, int[] slot, bool xData)
		{
			int series = pm.m_nCurSer, point = pm.m_nCurVal;
			pm.m_nClipped = Outside.None;
			pm.m_nHidden = 0;
			pm.m_dFactor = 1;
			pm.BeginLoop();
			// the running sum counts the points a gallery loads itself (Pyramid, Pie), not this one
			pm.m_dAcumMax = 0;

			int center;
			if (xData)
			{
				double x;
				center = pm.GetMarkerPos(pm.m_nIndex, series, point, out x);
				pm.m_xyIndex = center - WP.m_iXsig * pm.m_xyDist / 2;
			}
			else
			{
				// 0.5 is the middle of the category's slot and 0 its start.
				center = pm.CategoryPixel(point, 0.5);
				pm.m_xyIndex = pm.CategoryPixel(point, 0);
			}

			bool hidden = ChartData.IsHiddenValue(pm.m_dValue);
			if (hidden)
			{
				pm.m_nHidden = 1;
				pm.m_dValue = double.MaxValue;
				pm.m_dMarkerValue = double.MaxValue;
				pm.m_bPaint = false;
				pm.m_xyZero = pm.m_xyLastValue = pm.m_xyValue = pm.m_axis.ValueToPixel(pm.m_fZero);
			}
			else
			{
				double value = pm.m_dValue, bottom = pm.m_fZero, top = value;
				if ((pm.m_attributesThis.GalleryProperties & GalleryProp.Initial) != 0)
					bottom = data.iniArray[pm.m_nIndex];
				if (pm.m_attributesThis.m_nStacked != Stacked.None)
				{
					double total;
					double below = StackBelow(data, visible, slot, series, point, value, out total);
					// Full stacking gives shares of the slot's total size. Example: values 10 and
					// 30 give series 1 a bottom of 25 and a top of 100. A zero total skips the
					// division.
					if (pm.m_attributesThis.m_nStacked == Stacked.Full && total != 0)
					{
						below = below * 100 / total;
						value = value * 100 / total;
					}
					bottom = below;
					top = below + value;
					pm.m_dMarkerValue = top;
				}
				pm.m_dFactor = value < 0 ? -1 : 1;
				// Only the top marks the point clipped; the bottom is just clamped.
				pm.m_xyValue = ClippedPixel(pm, top, true);
				pm.m_xyZero = pm.m_xyLastValue = ClippedPixel(pm, bottom, false);
			}

			if (WP.m_bHorizontal)
			{
				pm.m_p3DMarker.x = pm.m_xyValue;
				pm.m_p3DMarker.y = center;
			}
			else
			{
				pm.m_p3DMarker.x = center;
				pm.m_p3DMarker.y = pm.m_xyValue;
			}
			return hidden;
		}

		// the rectangle of a series that the gallery draws whole in the plot (Pie): several series each get a cell of a
		// table of the plot (GalleryProp.UseForTables); stacked (GalleryProp.Simple), each is a ring inside the one before
		static Rectangle SeriesRect(Rectangle plot, GalleryProp props, bool[] visible, int series)
		{
			int index = 0, count = 0;
			for (int s = 0; s < visible.Length; s++)
				if (visible[s])
				{
					if (s < series)
						index++;
					count++;
				}
			if (count < 2 || (props & (GalleryProp.UseForTables | GalleryProp.Simple)) == 0)
				return plot;
			if ((props & GalleryProp.Simple) != 0)
			{
				// Example: a 300x200 plot with 4 series gives index 2 an inset of 2 * 200 / 8 = 50
				// px on each side.
				int inset = index * Math.Min(plot.Width, plot.Height) / (2 * count);
				plot.Inflate(-inset, -inset);
				return plot;
			}
			// A near-square table: 5 series take 3 columns and 2 rows, and index 4 lands at column
			// 1, row 1.
			int columns = (int)Math.Ceiling(Math.Sqrt(count)), rows = (count + columns - 1) / columns;
			int column = index % columns, row = index / columns;
			return Rectangle.FromLTRB(plot.Left + column * plot.Width / columns, plot.Top + row * plot.Height / rows,
				plot.Left + (column + 1) * plot.Width / columns, plot.Top + (row + 1) * plot.Height / rows);
		}

		// the pixel of a value on the series' axis, inside the axis' range; a value out of it clips the point
		static int ClippedPixel(PaintMarkBase pm, double value, bool clip)
		{
			if (value > pm.m_dMax || value < pm.m_dMin)
			{
				if (clip)
					pm.m_nClipped = Outside.Low;
				value = Math.Max(pm.m_dMin, Math.Min(pm.m_dMax, value));
			}
			return pm.m_axis.ValueToPixel(value);
		}

		// the sum of the values the series stands on at the point: those of the visible series before it in its
		// slot that have the same sign; total is the sum of the sizes of the slot's values there
		static double StackBelow(ChartData data, bool[] visible, int[] slot, int series, int point, double value, out double total)
		{
			double below = 0;
			total = 0;
			for (int s = 0; s < visible.Length; s++)
			{
				if (!visible[s] || slot[s] != slot[series])
					continue;
				double v = data.NoHiddenValue(data.GetDataIndex(s, point));
				total += Math.Abs(v);
				// Only values of the same sign stack, and 0 counts as positive. The total includes
				// the series itself and those after it.
				if (s < series && (v < 0) == (value < 0))
					below += v;
			}
			return below;
		}

		static bool InSeriesRange(PaintMarkBase pm, int series, int stepSer)
		{
			// Works in both draw directions, first-to-last and last-to-first.
			return stepSer > 0 ? series >= pm.m_nFirstSer && series <= pm.m_nLastSer : series <= pm.m_nFirstSer && series >= pm.m_nLastSer;
		}

		static bool InPointRange(PaintMarkBase pm, int point)
		{
			return point >= Math.Min(pm.m_nFirstVal, pm.m_nLastVal) && point <= Math.Max(pm.m_nFirstVal, pm.m_nLastVal);
		}

		static void SkipHiddenSeries(PaintMarkBase pm, bool[] visible, int stepSer)
		{
			while (InSeriesRange(pm, pm.m_nCurSer, stepSer) && !visible[pm.m_nCurSer])
				pm.m_nCurSer += stepSer;
		}
	}
}
