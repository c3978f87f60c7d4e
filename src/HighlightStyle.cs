using System;
using System.Drawing;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The look of the highlighted cells of the data editor while it paints them: font, text colour, fill and border.
	/// </summary>
	internal sealed class HighlightStyle
	{
		internal Font font;
		internal Color textColor;
		internal Brush fill;
		internal Pen border;

		/// <summary>
		/// Frees the brush and the pen.
		/// </summary>
		internal void Release()
		{
			// Fields are set to null after Dispose, so a second Release does nothing and the style
			// can be filled again.
			if (fill != null)
			{
				fill.Dispose();
				fill = null;
			}
			if (border != null)
			{
				border.Dispose();
				border = null;
			}
		}
	}
}
