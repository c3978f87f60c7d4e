/*
 * Paints bar charts with the data editor visible and checks its grid in the bitmap. The grid's
 * bounds come from the chart's data editor bar, and the plot rectangle comes from WP.m_rcChart,
 * both read after PaintImage. Pixel counts inside the grid find the header background, markers in
 * the series' colours, dark value text and, when interlaced, the alternate text colour on the
 * alternate background.
 */
using System;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the data editor's grid drawn in the picture beside the plot
	public class DataEditorTests
	{
		/// <summary>
		/// Two series of three bars: 10 to 12 and 20 to 22.
		/// </summary>
		static Chart BarChart()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			chart.OpenData(COD.Values, 2, 3);
			for (int p = 0; p < 3; p++)
			{
				chart.Values[0, p] = 10 + p;
				chart.Values[1, p] = 20 + p;
			}
			chart.CloseData(COD.Values);
			return chart;
		}

		/// <summary>
		/// The area is clipped to the bitmap, so a rectangle that runs past its edges counts only
		/// the pixels that exist.
		/// </summary>
		static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> test)
		{
			int n = 0;
			for (int x = Math.Max(0, area.Left); x < Math.Min(bitmap.Width, area.Right); x++)
				for (int y = Math.Max(0, area.Top); y < Math.Min(bitmap.Height, area.Bottom); y++)
					if (test(bitmap.GetPixel(x, y)))
						n++;
			return n;
		}

		static bool Dark(Color c)
		{
			// A channel sum under 200 counts as text ink, so black text passes while the light
			// backgrounds do not.
			return c.R + c.G + c.B < 200;
		}

		[Fact]
		public void TheGridIsDrawnBelowThePlotWithHeadersMarkersAndValues()
		{
			Chart plain = BarChart();
			using (plain.PaintImage(new Size(400, 300)))
			{
			}
			// The plot's bottom without the editor is the reference for how far the grid pushes
			// the plot up.
			int plotBottom = ((Rectangle)plain.WP.m_rcChart).Bottom;

			Chart chart = BarChart();
			// The marker size is read before painting, so the check after painting shows the grid
			// left the series' own size unchanged.
			short markerSize = chart.GetSeriesAttributes(0, MultiFlag.UseDefaults).m_nMarkerSize;
			chart.DataEditor.Visible = true;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle grid = ((DockableBar)chart.m_DataEditorBar).Bounds;
				// the plot moved up to make room for the grid at the bottom
				Assert.True(((Rectangle)chart.WP.m_rcChart).Bottom < plotBottom);
				// The grid must be more than 20 pixels high, end within 10 pixels of the picture's
				// 300-pixel bottom, and start below the moved plot.
				Assert.True(grid.Height > 20 && grid.Bottom >= 290 && grid.Top > ((Rectangle)chart.WP.m_rcChart).Bottom);
				// the column headers' background, the series' markers in the row headers, the values' text
				Color header = chart.DataEditor.BackColorHeader;
				Assert.True(Count(bitmap, grid, c => c.ToArgb() == header.ToArgb()) > 50);
				for (int s = 0; s < 2; s++)
				{
					Color series = chart.WP.GetSeriesColor(s);
					Assert.True(Count(bitmap, grid, c => c.ToArgb() == series.ToArgb()) > 4, "no marker of series " + s);
				}
				Assert.True(Count(bitmap, grid, Dark) > 150);
			}
			// the markers were drawn in the grid's size without changing the series' own
			Assert.Equal(markerSize, chart.GetSeriesAttributes(0, MultiFlag.UseDefaults).m_nMarkerSize);
		}

		[Fact]
		public void InterlacedColumnsGetTheAlternateBackgroundAndTextTogether()
		{
			Chart chart = BarChart();
			chart.DataEditor.Visible = true;
			chart.DataEditor.Interlaced = Interlaced.Vertical;
			chart.DataEditor.BackColorDataAlternate = Color.Yellow;
			chart.DataEditor.TextColorDataAlternate = Color.Magenta;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle grid = ((DockableBar)chart.m_DataEditorBar).Bounds;
				int magenta = 0;
				for (int x = grid.Left; x < grid.Right; x++)
				{
					Rectangle column = new Rectangle(x, grid.Top, 1, grid.Height);
					// A range of magenta is used rather than the exact colour, so pixels blended
					// at the text's edges are counted too.
					int n = Count(bitmap, column, c => c.R > 200 && c.G < 80 && c.B > 200);
					magenta += n;
					// Each one-pixel column that holds alternate text must also hold some yellow,
					// the alternate background.
					Assert.True(n == 0 || Count(bitmap, column, c => c.ToArgb() == Color.Yellow.ToArgb()) > 0, "alternate text off the alternate background at x " + x);
				}
				Assert.True(magenta > 10);
			}
		}

		[Fact]
		public void DockedRightTheGridSitsBesideThePlot()
		{
			Chart chart = BarChart();
			chart.DataEditor.Visible = true;
			chart.DataEditor.Docked = Docked.Right;
			using (chart.PaintImage(new Size(600, 300)))
			{
				Rectangle grid = ((DockableBar)chart.m_DataEditorBar).Bounds;
				// The grid must be more than 20 wide with the plot ending left of it; the message
				// shows both rectangles on failure.
				Assert.True(grid.Width > 20 && ((Rectangle)chart.WP.m_rcChart).Right < grid.Left, grid + " " + (Rectangle)chart.WP.m_rcChart);
			}
		}
	}
}
