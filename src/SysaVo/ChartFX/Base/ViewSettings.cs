using System;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The paint context of a whole picture: what the axes, titles, stripes and constant lines draw with. It is also
	/// the <see cref="PaintMarkBase"/> the galleries get, so the graphics, the 3D engine, the highlight mode and the
	/// hit-test pass are the ones PaintMarkBase carries.
	/// </summary>
	internal class ViewSettings : PaintMarkBase
	{
		// the chart is drawn in true 3D (rotated view)
		internal bool m_b3DViewVal;

		internal ViewSettings()
		{
		}

		/// <summary>
		/// The colour of a series' or point's element as the highlight mode shows it.
		/// </summary>
		internal Color ApplyHighlight(Color color, int series, int point, bool border)
		{
			throw new NotImplementedException("highlighted colours: J6, J13");
		}

		/// <summary>
		/// The colour of a text or line that belongs to a series or point, as the highlight mode shows it.
		/// </summary>
		internal Color SetupForeColor(Color color, int series, int point, bool border)
		{
			throw new NotImplementedException("highlighted colours: J6, J13");
		}

		/// <summary>
		/// Draws a line across the plot area at a value of an axis; returns its pixel, or -1 when it is not drawn.
		/// </summary>
		internal int TempValueMarker(bool bReverse, double value, Axis axis, bool bHorz, Line line, ElementColor elem, bool bDrawLine, int series, int point)
		{
			throw new NotImplementedException("constant line painting: J6");
		}

		/// <summary>
		/// Fills the band of the plot area between two pixels of a horizontal axis.
		/// </summary>
		internal void XYStripeArea(Brush brush, int px1, int px2)
		{
			throw new NotImplementedException("stripe painting: J6");
		}

		/// <summary>
		/// Fills the band of the plot area, and of its 3D walls, between two pixels of a vertical axis.
		/// </summary>
		internal void XZYStripeArea(Brush brush, int px1, int px2)
		{
			throw new NotImplementedException("stripe painting: J6");
		}
	}
}
