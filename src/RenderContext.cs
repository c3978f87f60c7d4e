using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The paint context of one chart: the view settings set up from the chart, with the helpers that draw markers
	/// and create pens for its elements.
	/// </summary>
	internal class RenderContext : ViewSettings
	{
		// the chart painted
		internal Chart Owner;

		/// <summary>
		/// A context for the chart: bDetecting for a hit-test pass, bPaint when it draws.
		/// </summary>
		internal RenderContext(Chart chart, bool bDetecting, bool bPaint)
		{
			Owner = chart;
			m_chart = chart;
			m_bDetecting = bDetecting;
			m_bPaint = bPaint;
			m_scaleInfo = chart.WP;
			m_cultureInfo = chart.WF;
			m_px3D = chart.Engine3D;
			m_b3DViewVal = chart.Chart3D && chart.View3D;
		}

		/// <summary>
		/// The pen of a line setting: its colour, or the chart's colour for the element, as the series and point show it.
		/// </summary>
		internal Pen KQ(Line line, ElementColor elem, int series, int point)
		{
			Color color = Owner.WP.GetElementColor(elem, line.lineInfo.Color);
			if (m_modeHighlight != HighlightModes.Normal)
				color = SetupForeColor(color, series, point, false);
			return line.lineInfo.CreatePen(color);
		}

		/// <summary>
		/// Makes the context ready to draw into m_gx.
		/// </summary>
		internal void BeginPaint(bool bPrint)
		{
			throw new NotImplementedException("data editor painting: J13");
		}

		/// <summary>
		/// Releases what BeginPaint and the selections created.
		/// </summary>
		internal void EndPaint()
		{
			throw new NotImplementedException("data editor painting: J13");
		}

		/// <summary>
		/// Puts the graphics back as BeginPaint found them.
		/// </summary>
		internal void Restore()
		{
			throw new NotImplementedException("data editor painting: J13");
		}

		/// <summary>
		/// Makes a series the object that what is drawn next belongs to.
		/// </summary>
		internal void KH(int series)
		{
			throw new NotImplementedException("data editor painting: J13");
		}

		/// <summary>
		/// Makes a point the object that what is drawn next belongs to.
		/// </summary>
		internal void KI(int point)
		{
			throw new NotImplementedException("data editor painting: J13");
		}

		/// <summary>
		/// Draws the selected series' or point's marker centred on (x, y), as the legend shows it.
		/// </summary>
		internal void DrawMarkerAsLegend(int x, int y, int size, int shape, bool border)
		{
			throw new NotImplementedException("data editor painting: J13");
		}
	}
}
