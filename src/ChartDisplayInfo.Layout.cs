using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed partial class ChartDisplayInfo
	{
		/// <summary>
		/// The chart this display context belongs to.
		/// </summary>
		internal Chart ChartControl
		{
			get { return OwnerChart; }
		}

		/// <summary>
		/// Sets the order the paint loop draws the series nFirstSeries..nLastSeries and the categories in
		/// (m_nFirstSer/m_nLastSer, m_nFirstVal/m_nLastVal, m_xyIncre, m_zIncre), as the view shows them.
		/// </summary>
		internal void SetSeriesDrawOrder(ViewSettings points, int nFirstSeries, int nLastSeries)
		{
			SetDrawOrder(points, nFirstSeries, nLastSeries);
		}

		// the gap between two panes, in screen pixels
		private const int PaneGap = 8;

		/// <summary>
		/// The layout of the plot inside m_rcControl: the scales from the data, the margins (GetMargins), the plot
		/// rectangle, the panes, the axes' pixels, and the categories: how many are shown from which one, and the
		/// pixels between two.
		/// </summary>
		internal override void LayoutPlot(IGraphicsEx gx, Rectangle rcBounds, bool bSubDLL)
		{
			Chart chart = OwnerChart;
			ChartData data = chart.m_VisualData;

			// A flip of orientation marks every margin for recomputation.
			bool wasHorizontal = m_bHorizontal;
			UpdateOrientation();
			if (wasHorizontal != m_bHorizontal)
				PendingSetProps |= SetPropFlag.AllMargins;
			// The layout is categorical only when the data has no X values.
			m_bUseXData = HasValueData;
			if (m_bUseXData)
				m_dwTypeProp &= ~TypeProp.Categorical;
			else
				m_dwTypeProp |= TypeProp.Categorical;

			// the scales follow the data
			data.UpdateAutoScale();
			ComputeAxisBounds();
			chart.m_Axes.AssignAxesToPanes();
			chart.m_Axes.UpdateScaleFlags();

			// the depth of the 3D scene, which the margins make room for
			int depth = chart.Chart3D ? Math.Max(8, Math.Min(rcBounds.Width, rcBounds.Height) / 12) : 0;
			// The margins make room for the depth, so a new depth marks them all for
			// recomputation.
			if (depth != chart.m_SceneDepth)
			{
				chart.m_SceneDepth = depth;
				PendingSetProps |= SetPropFlag.AllMargins;
			}
			m_zMax = XScrToPrn(depth);
			// the turned view fits the whole scene into the plot: there each series of a surface is a row that deep
			if (((GalleryProp)chart.m_GlobalAttributes.m_dwTypeProp & GalleryProp.HasPoints) != 0 && chart.View3D)
				m_zMax *= Math.Max(1, data.seriesCount);

			// the plot area: the control less the margins
			Size nearMargins = Size.Empty, farMargins = Size.Empty;
			((IDisplayInfo)this).GetMargins(ref nearMargins, ref farMargins);
			// The margins are clamped so that the plot rectangle is never inverted. Margins wider
			// than the bounds collapse it to zero size.
			int left = rcBounds.Left + Math.Min(nearMargins.Width, rcBounds.Width);
			int top = rcBounds.Top + Math.Min(nearMargins.Height, rcBounds.Height);
			int right = Math.Max(left, rcBounds.Right - farMargins.Width);
			int bottom = Math.Max(top, rcBounds.Bottom - farMargins.Height);
			m_rcChart = new RECT(left, top, right, bottom);

			LayoutPanes();

			// the axes over the plot: their views, steps and pixels
			RenderContext gr = new RenderContext(chart, false, false);
			gr.m_gx = gx;
			chart.m_Axes.CalculateAxisLayout(gr, 0, 0);

			// the categories in the view of the X axis
			Axis axisX = chart.PrimaryXAxis;
			// In a horizontal chart the categories run along the height.
			int extent = m_bHorizontal ? m_rcChart.Height : m_rcChart.Width;
			int points = Math.Max(0, data.pointCount);
			if (m_bUseXData || points == 0)
			{
				m_nScrollPos = 0;
				m_nNumMark = points;
			}
			else
			{
				// Worked example: scaleMin 0 and a view of 3..8 give firstValue 0.5, scroll
				// position round(3) = 3 and round(5) = 5 marks. The position stays within
				// 0..points-1, and the count is at least 1 and never runs past the last point.
				double lo = Math.Min(axisX.viewMin, axisX.viewMax), hi = Math.Max(axisX.viewMin, axisX.viewMax);
				double firstValue = Math.Min(axisX.scaleMin, axisX.scaleMax) + 0.5;
				m_nScrollPos = Math.Max(0, Math.Min(points - 1, (int)Math.Round(lo + 0.5 - firstValue)));
				m_nNumMark = Math.Max(1, Math.Min(points - m_nScrollPos, (int)Math.Round(hi - lo)));
			}
			// Worked example: 503 pixels over 10 marks give 50 pixels each with 3 left over. With
			// no marks the distance is the whole extent and the remainder is 0.
			m_xyDist = m_nNumMark > 0 ? extent / m_nNumMark : extent;
			m_nRemainder = extent - m_xyDist * Math.Max(1, m_nNumMark);
			// the category axis spans whole categories; the pixels left over stay at its far end
			if (!m_bUseXData && m_nNumMark > 0 && m_nRemainder > 0 && m_xyDist > 0)
				chart.m_Axes.CalculateAxisLayout(gr, m_xyDist * m_nNumMark, 0);

			// the series
			int series = Math.Max(0, data.seriesCount);
			int visible = 0;
			for (int i = 0; i < series; i++)
			{
				if (chart.GetSeriesAttributes(i, MultiFlag.DBVisible).Visible)
					visible++;
			}
			m_nVisibleSeries = visible;
			bool stacked = chart.m_GlobalAttributes.m_nStacked != Stacked.None;
			bool bars = ((GalleryProp)chart.m_GlobalAttributes.m_dwTypeProp & GalleryProp.Faces) != 0;
			// Only unstacked bars stand side by side, and only 3D unstacked non-bar series get a
			// row of depth. Each count is at least 1, even when no series is visible.
			m_nSideBySide = bars && !stacked ? Math.Max(1, visible) : 1;
			m_nDepth = chart.Chart3D && !bars && !stacked ? Math.Max(1, visible) : 1;
			m_bMultiStacked = false;
			// The sign is -1 for horizontal and +1 otherwise, and an inverted X axis flips it.
			int sig = m_bHorizontal ? -1 : 1;
			if ((axisX.styleFlags & AxisInternalFlag.Invert) != 0)
				sig = -sig;
			m_iXsig = sig;

			if ((PendingSetProps & SetPropFlag.AllMargins) != 0)
				m_dwFlags |= ScaleFlags.LogInvalid;
		}

		// the panes share the plot along the value axes: the first one at the far edge (top), PaneGap pixels apart
		private void LayoutPanes()
		{
			PaneCollection panes = OwnerChart.ExistingPanes;
			if (panes == null || panes.Count == 0)
				return;
			int active = 0;
			for (int i = 0; i < panes.Count; i++)
			{
				if (panes[i].assignedAxes != 0)
					active++;
			}
			if (active == 0)
				return;
			int extent = m_bHorizontal ? m_rcChart.Width : m_rcChart.Height;
			int gap = XScrToPrn(PaneGap);
			// Worked example: extent 400, gap 8 and 3 active panes give (400 - 16) / 3 = 128. The
			// far offsets are 0, 136 and 272, and the near offsets are 272, 136 and 0. The last
			// pane is pinned to the near edge, so it takes up any rounding.
			int size = Math.Max(1, (extent - gap * (active - 1)) / active);
			int k = 0;
			for (int i = 0; i < panes.Count; i++)
			{
				Pane pane = panes[i];
				// A pane with no axes gets zero offsets and takes no share of the extent.
				if (pane.assignedAxes == 0)
				{
					pane.nearOffset = pane.farOffset = 0;
					continue;
				}
				pane.farOffset = Math.Min(extent, k * (size + gap));
				pane.nearOffset = k == active - 1 ? 0 : Math.Max(0, extent - pane.farOffset - size);
				k++;
			}
		}
	}
}
