using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// How the data editor shows the series or the point that the chart highlights.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class HighlightGridSettings : IPersistable
	{
		private DataEditor m_editor;
		private bool m_on;

		// the highlighted series (a row) and point (a column); -1 = none
		internal int series;
		internal int point;

		internal HighlightGridSettings(DataEditor editor)
		{
			m_editor = editor;
			// Both at -1 means nothing is highlighted.
			series = point = -1;
		}

		void IPersistable.Serialize(bool saving, IPersistBase persist)
		{
			// the highlight is the state of the moment, not a setting: loading or resetting clears it
			if (!saving)
				SetHighlight(false);
		}

		/// <summary>
		/// The chart turned its highlight on or off (BarEvent.UpdateHighlight).
		/// </summary>
		internal void SetHighlight(bool on)
		{
			bool changed = on != m_on;
			m_on = on;
			// Turning off forgets the row and column, so a later SetHighlight(true) alone
			// highlights nothing until they are set again.
			if (!on)
				series = point = -1;
			// The editor repaints only on an actual change and only while it is attached to a bar.
			if (changed && ((IBarClient)m_editor).Bar != null)
				m_editor.Invalidate();
		}

		/// <summary>
		/// What to highlight: Enabled with the row (series) and the column (point), -1 standing for the whole
		/// column or row; Normal when nothing is highlighted.
		/// </summary>
		internal HighlightModes GetHighlight(out int row, out int column)
		{
			row = series;
			column = point;
			// Being on is not enough: with both values at -1 the result is still Normal.
			if (m_on && (series >= 0 || point >= 0))
				return HighlightModes.Enabled;
			return HighlightModes.Normal;
		}

		/// <summary>
		/// Fills the style the highlighted cells are painted with; the font is left as the editor set it.
		/// </summary>
		internal void FillStyle(HighlightStyle style)
		{
			style.textColor = SystemColors.HighlightText;
			// A new brush and pen are created on each call, and the style owns them until
			// HighlightStyle.Release frees them.
			style.fill = new SolidBrush(SystemColors.Highlight);
			style.border = new Pen(SystemColors.WindowFrame);
		}
	}
}
