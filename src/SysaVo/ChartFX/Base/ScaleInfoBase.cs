using System;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The layout state of the plot area that the scales, the paint loop and the galleries share: the plot and control
	/// rectangles, the category spacing, the visible range of series and points, and the drawing order.
	/// </summary>
	public abstract class ScaleInfoBase
	{
		// the state of the layout: the axis sides (low 4 bits), LogInvalid (lay out again), PrnLogInvalid (printer scale)
		internal ScaleFlags m_dwFlags;
		// the gallery's properties as the layout reads them
		internal TypeProp m_dwTypeProp;

		// the plot area and the whole control, in pixels
		internal RECT m_rcChart;
		internal RECT m_rcControl;

		// printer or export resolution (0 = the screen's)
		internal int m_nLogX, m_nLogY;
		/// <summary>
		/// The number of times CalculateLayout has run.
		/// </summary>
		internal int m_nValidated;

		// the categories: first visible one, pixels between two, the pixels left over, how many are visible
		internal int m_nScrollPos;
		internal int m_xyDist;
		internal int m_nRemainder;
		internal int m_nNumMark;
		// the depth of the 3D scene in pixels
		internal int m_zMax;

		// the categories run along the vertical axis
		internal bool m_bHorizontal;
		// the categories are placed by their X values
		internal bool m_bUseXData;
		// stacked series in more than one stack group
		internal bool m_bMultiStacked;
		// 1 when the categories run in the axis direction, -1 when they run against it
		internal int m_iXsig = 1;

		// the paint loop: rows of series in depth, series side by side, the series and points in drawing order
		internal int m_nDepth;
		internal int m_nSideBySide;
		internal int m_nVisibleSeries;
		internal int m_nFirstSer, m_nLastSer;
		internal int m_nFirstVal, m_nLastVal;
		internal short m_zIncre = 1, m_xyIncre = 1;

		internal ScaleInfoBase()
		{
		}

		/// <summary>
		/// Lays out the plot area inside rcBounds: margins, axes, the category spacing and the visible range. Clears
		/// <see cref="ScaleFlags.LogInvalid"/> when the layout holds.
		/// </summary>
		internal void CalculateLayout(IGraphicsEx gx, ref Rectangle rcBounds, bool bSubDLL)
		{
			// LogInvalid is cleared before LayoutPlot so that LayoutPlot can set it again to ask
			// for another pass; clearing it afterwards would lose that request.
			m_dwFlags &= ~ScaleFlags.LogInvalid;
			// m_rcControl must be set before LayoutPlot, which lays out inside it.
			m_rcControl = new RECT(rcBounds.Left, rcBounds.Top, rcBounds.Right, rcBounds.Bottom);
			LayoutPlot(gx, rcBounds, bSubDLL);
			// Counted even when LayoutPlot asked for another pass.
			m_nValidated++;
		}

		/// <summary>
		/// The chart's part of the layout, inside m_rcControl: the margins and the plot rectangle, the axes' pixels, the
		/// categories and the drawing order. It sets <see cref="ScaleFlags.LogInvalid"/> again when the layout must be
		/// done once more (the margins changed while it ran).
		/// </summary>
		internal abstract void LayoutPlot(IGraphicsEx gx, Rectangle rcBounds, bool bSubDLL);

		/// <summary>
		/// The text of a tooltip or a link for a series and point, with the mask's fields filled in.
		/// </summary>
		public abstract string GetInfoString(PaintMarkBase pms, string mask, HitType hitType, int nSeriesInfo, int nPointInfo, GetInfoStringFlag flags, object tag);

		/// <summary>
		/// The default colour of a series.
		/// </summary>
		public abstract Color GetSeriesColor(int series);

		/// <summary>
		/// The colour an element is drawn in: its own colour, or the chart's default for the element when it has none.
		/// </summary>
		public abstract Color GetElementColor(ElementColor elem, Color color);

		/// <summary>
		/// The script link that posts the page back to the chart with the given arguments.
		/// </summary>
		public abstract string GetPostBackURL(string sArgs);
	}
}
