using System;
using System.Drawing;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The look of the highlighted cells of the data editor while it paints them: font, text colour, fill and border.
	/// </summary>
	internal sealed class HighlightStyle
	{
		internal Font rw;
		internal Color rx;
		internal Brush ru;
		internal Pen rv;

		/// <summary>
		/// Frees the brush and the pen.
		/// </summary>
		internal void CM()
		{
			if (ru != null)
			{
				ru.Dispose();
				ru = null;
			}
			if (rv != null)
			{
				rv.Dispose();
				rv = null;
			}
		}
	}
}
