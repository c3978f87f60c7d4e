using System;
using System.Collections;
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
			// The 3D view needs both Chart3D and View3D.
			m_b3DViewVal = chart.Chart3D && chart.View3D;
		}

		/// <summary>
		/// The pen of a line setting: its colour, or the chart's colour for the element, as the series and point show it.
		/// </summary>
		internal Pen CreateLinePen(Line line, ElementColor elem, int series, int point)
		{
			Color color = Owner.WP.GetElementColor(elem, line.lineInfo.Color);
			if (m_modeHighlight != HighlightModes.Normal)
				color = SetupForeColor(color, series, point, false);
			return line.lineInfo.CreatePen(color);
		}

		// what the painting changes and Restore puts back: the object drawn, the clip, the series' marker sizes
		private object savedObject;
		private Region savedClip;
		private Hashtable savedMarkerSizes;

		/// <summary>
		/// Makes the context ready to draw into m_gx: the chart's data, layout and fonts, the 3D engine started.
		/// </summary>
		internal void BeginPaint(bool bPrint)
		{
			m_data = m_chart.VisualDataValues;
			m_scaleInfo = Owner.WP;
			m_fontLabels = Owner.XA;
			m_nCurSer = m_nCurVal = 0;
			m_nOldSer = m_nOldVal = -1;
			// The object and clip are captured before the 3D engine starts, so Restore returns to
			// the state before painting.
			savedObject = m_gx.CurrentObject;
			savedClip = m_gx.Clip;
			if (m_px3D != null)
				m_px3D.BeginPaint(m_gx);
		}

		/// <summary>
		/// Releases what BeginPaint and the selections created.
		/// </summary>
		internal void EndPaint()
		{
			ReleaseObjects();
		}

		/// <summary>
		/// Puts the graphics back as BeginPaint found them, and the marker sizes the legend markers were drawn in.
		/// </summary>
		internal void Restore()
		{
			// Marker sizes are put back even when there is no graphics object.
			if (savedMarkerSizes != null)
			{
				foreach (DictionaryEntry entry in savedMarkerSizes)
					((SeriesAttributes)entry.Key).m_nMarkerSize = (short)entry.Value;
				savedMarkerSizes = null;
			}
			if (m_gx == null)
				return;
			m_gx.CurrentObject = savedObject;
			if (savedClip != null)
			{
				m_gx.Clip = savedClip;
				// The saved clip is used once, then disposed.
				savedClip.Dispose();
				savedClip = null;
			}
		}

		/// <summary>
		/// Makes a series the object that what is drawn next belongs to.
		/// </summary>
		internal void SetCurrentSeries(int series)
		{
			m_nCurSer = series;
			m_attributesThis = m_chart.GetSeriesAttributes(this, series, MultiFlag.UseDefaults);
			KeepMarkerSize();
			m_gx.CurrentObject = null;
		}

		/// <summary>
		/// Makes a point the object that what is drawn next belongs to.
		/// </summary>
		internal void SetCurrentPoint(int point)
		{
			m_nCurVal = point;
			// The attributes of the current series are kept. They are fetched only if no series
			// was selected.
			if (m_attributesThis == null)
				m_attributesThis = m_chart.GetSeriesAttributes(this, m_nCurSer, MultiFlag.UseDefaults);
			KeepMarkerSize();
			m_gx.CurrentObject = null;
		}

		// the legend markers are sized through m_attributesThis: its own size is put back by Restore
		private void KeepMarkerSize()
		{
			if (savedMarkerSizes == null)
				savedMarkerSizes = new Hashtable();
			// Only the first size seen per attributes object is kept. Later calls cannot overwrite
			// it with a size changed while drawing.
			if (!savedMarkerSizes.ContainsKey(m_attributesThis))
				savedMarkerSizes[m_attributesThis] = m_attributesThis.m_nMarkerSize;
		}

		/// <summary>
		/// Draws the selected series' or point's marker centred on (x, y), reaching size pixels from the centre, as the
		/// legend shows it: in the series' marker shape, a square for a series without markers.
		/// </summary>
		internal void DrawMarkerAsLegend(int x, int y, int size, int shape, bool border)
		{
			if (m_gx == null)
				return;
			// Brush and pen are selected the first time they are needed.
			if (m_brushFill == null)
				SelectObjects(true);
			// Without attributes, the marker is drawn as a square.
			MarkerShape marker = m_attributesThis != null ? m_attributesThis.m_nMarkerShape : MarkerShape.Rect;
			// The half-size is at least 1. Size 0 gives a 2x2 box, and size 5 gives a 10x10 box
			// from (x-5, y-5).
			int s = Math.Max(1, size), d = 2 * s;
			Point[] polygon = null;
			// The triangle points up. Shapes not handled here fall through to the square.
			if (marker == MarkerShape.Triangle)
				polygon = new Point[] { new Point(x, y - s), new Point(x + s, y + s), new Point(x - s, y + s) };
			else if (marker == MarkerShape.Diamond)
				polygon = new Point[] { new Point(x, y - s), new Point(x + s, y), new Point(x, y + s), new Point(x - s, y) };
			if (polygon != null)
			{
				m_gx.FillPolygon(m_brushFill, polygon);
				if (border)
					m_gx.DrawPolygon(m_penBorder, polygon);
			}
			else if (marker == MarkerShape.Circle)
			{
				m_gx.FillEllipse(m_brushFill, x - s, y - s, d, d);
				if (border)
					m_gx.DrawEllipse(m_penBorder, x - s, y - s, d, d);
			}
			else
			{
				m_gx.FillRectangle(m_brushFill, x - s, y - s, d, d);
				if (border)
					m_gx.DrawRectangle(m_penBorder, x - s, y - s, d, d);
			}
		}
	}
}
