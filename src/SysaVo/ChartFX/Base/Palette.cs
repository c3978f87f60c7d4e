using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The chart's colours: one for each series, in turn, and a default for each element that has no colour of its own.
	/// </summary>
	internal sealed class Palette
	{
		// the series colours, also the colours a colour command picks from
		internal Color[] seriesColors;
		// the element defaults, by ElementColor
		internal Color[] elementColors;

		internal Palette()
		{
			// Sixteen colours that repeat: series 16 takes the colour of series 0, series 17 that
			// of series 1.
			seriesColors = new Color[] {
				Color.FromArgb(65, 105, 225),
				Color.FromArgb(220, 20, 60),
				Color.FromArgb(34, 139, 34),
				Color.FromArgb(255, 140, 0),
				Color.FromArgb(147, 112, 219),
				Color.FromArgb(0, 128, 128),
				Color.FromArgb(255, 215, 0),
				Color.FromArgb(139, 69, 19),
				Color.FromArgb(255, 20, 147),
				Color.FromArgb(70, 130, 180),
				Color.FromArgb(107, 142, 35),
				Color.FromArgb(255, 127, 80),
				Color.FromArgb(112, 128, 144),
				Color.FromArgb(0, 139, 139),
				Color.FromArgb(210, 105, 30),
				Color.FromArgb(75, 0, 130)
			};
			// One slot for each ElementColor; a slot not filled below stays Color.Empty, and that
			// is what GetElementColor returns for it.
			elementColors = new Color[15];
			elementColors[(int)ElementColor.AxisGridLines] = Color.Silver;
			elementColors[(int)ElementColor.AxisText] = Color.Black;
			elementColors[(int)ElementColor.AxisAlternateColor] = Color.FromArgb(240, 240, 240);
			elementColors[(int)ElementColor.ConstLine] = Color.Red;
			elementColors[(int)ElementColor.ConstLineText] = Color.Black;
			elementColors[(int)ElementColor.FontColor] = Color.Black;
			elementColors[(int)ElementColor.Gridline] = Color.LightYellow;
			elementColors[(int)ElementColor.ToolMargin] = Color.WhiteSmoke;
			elementColors[(int)ElementColor.DataBack] = Color.White;
			elementColors[(int)ElementColor.DataText] = Color.Black;
			elementColors[(int)ElementColor.DataBackAlternate] = Color.WhiteSmoke;
			elementColors[(int)ElementColor.DataTextAlternate] = Color.Black;
			elementColors[(int)ElementColor.HeaderBack] = Color.LightGray;
			elementColors[(int)ElementColor.HeaderText] = Color.Black;
			elementColors[(int)ElementColor.DataGrid] = Color.Gray;
		}

		/// <summary>
		/// The palette colour at an index; the colours repeat.
		/// </summary>
		internal Color Get(int index)
		{
			// A negative index is folded to its positive, so -3 gives the colour of 3.
			if (index < 0)
				index = -index;
			return seriesColors[index % seriesColors.Length];
		}

		/// <summary>
		/// The default colour of a series.
		/// </summary>
		internal Color GetSeriesColor(int series)
		{
			return Get(series);
		}

		/// <summary>
		/// The colour of an element: its own colour, or the element's default when it has none.
		/// </summary>
		internal Color GetElementColor(ElementColor elem, Color color)
		{
			// Only Color.Empty counts as having no colour; Color.Transparent is kept as the
			// element's own colour.
			if (!color.IsEmpty)
				return color;
			int index = (int)elem;
			if (index >= 0 && index < elementColors.Length)
				return elementColors[index];
			// An element outside the table gets Color.Empty back, since color is empty here.
			return color;
		}
	}
}
