using System;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the series (Lines, Bar) painted through their gallery at the pixels the axes give their values
	public class SeriesPaintTests
	{
		const int Width = 400, Height = 300;

		// a chart of the gallery with the series' values, on a Y axis from 0 to 100
		static Chart ChartWith(Gallery gallery, params double[][] series)
		{
			Chart chart = WithValues(gallery, series);
			// A fixed 0 to 100 axis makes Y(value) independent of the data.
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			return chart;
		}

		// a chart of the gallery with the series' values
		internal static Chart WithValues(Gallery gallery, params double[][] series)
		{
			Chart chart = new Chart();
			chart.Gallery = gallery;
			// The point count comes from the first series.
			chart.OpenData(COD.Values, series.Length, series[0].Length);
			for (int s = 0; s < series.Length; s++)
				for (int p = 0; p < series[s].Length; p++)
					chart.Values[s, p] = series[s][p];
			chart.CloseData(COD.Values);
			return chart;
		}

		// the whole chart painted as its image: frame, plot, axes and the series
		static Bitmap Paint(Chart chart)
		{
			return chart.PaintImage(new Size(Width, Height));
		}

		static int X(Chart chart, double point)
		{
			// category n (0 first) is centred at the X axis' low end + n + 0.5
			double min, max;
			chart.AxisX.GetMinMax(out min, out max, false);
			// For example, X(chart, 0.5) is the border between categories 0 and 1.
			return chart.AxisX.ValueToPixel(min + point + 0.5);
		}

		static int Y(Chart chart, double value)
		{
			return chart.AxisY.ValueToPixel(value);
		}

		static Color SeriesColor(Chart chart, int series)
		{
			return chart.WP.GetSeriesColor(series);
		}

		static void AssertColor(Color expected, Bitmap bitmap, int x, int y)
		{
			// Compared through ToArgb, because Color equality also compares whether the colour is
			// named.
			Assert.True(bitmap.GetPixel(x, y).ToArgb() == expected.ToArgb(), string.Format("({0},{1}) is {2}, not {3}", x, y, bitmap.GetPixel(x, y), expected));
		}

		static void AssertNotColor(Color color, Bitmap bitmap, int x, int y)
		{
			Assert.True(bitmap.GetPixel(x, y).ToArgb() != color.ToArgb(), string.Format("({0},{1}) is {2}", x, y, color));
		}

		// true when the colour is within a pixel of (x, y)
		static bool Near(Color expected, Bitmap bitmap, int x, int y)
		{
			// The 3 by 3 search absorbs one pixel of rounding in where a line falls. (x, y) must
			// stay a pixel away from the picture's edge.
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
					if (bitmap.GetPixel(x + dx, y + dy).ToArgb() == expected.ToArgb())
						return true;
			return false;
		}

		// true when the colour is somewhere in the picture's column x
		static bool ColumnHas(Color expected, Bitmap bitmap, int x)
		{
			for (int y = 0; y < bitmap.Height; y++)
				if (bitmap.GetPixel(x, y).ToArgb() == expected.ToArgb())
					return true;
			return false;
		}

		[Fact]
		public void LinesJoinThePointsOfASeriesAtTheirValuesAndLeaveAGapAtAHiddenValue()
		{
			Chart chart = ChartWith(Gallery.Lines,
				new double[] { 20, 60, 60, ChartData.HiddenValue, 40 },
				new double[] { 80, 80, 10, 10, 10 });
			using (Bitmap bitmap = Paint(chart))
			{
				Color first = SeriesColor(chart, 0), second = SeriesColor(chart, 1);
				// each point's marker, at its value
				AssertColor(first, bitmap, X(chart, 0), Y(chart, 20));
				AssertColor(first, bitmap, X(chart, 1), Y(chart, 60));
				AssertColor(first, bitmap, X(chart, 4), Y(chart, 40));
				AssertColor(second, bitmap, X(chart, 0), Y(chart, 80));
				AssertColor(second, bitmap, X(chart, 3), Y(chart, 10));
				// the segments between points: halfway up a rising one, along a level one
				Assert.True(Near(first, bitmap, X(chart, 0.5), Y(chart, 40)));
				Assert.True(Near(first, bitmap, X(chart, 1.5), Y(chart, 60)));
				Assert.True(Near(second, bitmap, X(chart, 0.5), Y(chart, 80)));
				// the hidden value breaks the line on both sides and has no marker
				Assert.True(ColumnHas(first, bitmap, X(chart, 1.5)));
				// X 2.5 and 3.5 lie on either side of the hidden point 3, so neither segment may
				// be drawn.
				Assert.False(ColumnHas(first, bitmap, X(chart, 2.5)));
				Assert.False(ColumnHas(first, bitmap, X(chart, 3)));
				Assert.False(ColumnHas(first, bitmap, X(chart, 3.5)));
			}
		}

		[Fact]
		public void BarsStandOnTheZeroLineAsTallAsTheirValuesSideBySide()
		{
			Chart chart = ChartWith(Gallery.Bar,
				new double[] { 50, 20, 90 },
				new double[] { 30, 70, 10 });
			using (Bitmap bitmap = Paint(chart))
			{
				Color first = SeriesColor(chart, 0), second = SeriesColor(chart, 1);
				int zero = Y(chart, 0);
				for (int p = 0; p < 3; p++)
				{
					// the category's first half holds series 0, its second half series 1
					int x0 = X(chart, p - 0.1), x1 = X(chart, p + 0.1);
					double v0 = chart.Values[0, p], v1 = chart.Values[1, p];
					// Pixel y grows as the value falls, so Y(v) + 2 is just inside the bar's top
					// and Y(v) - 2 just above it.
					AssertColor(first, bitmap, x0, Y(chart, v0) + 2);
					AssertColor(first, bitmap, x0, zero - 2);
					AssertNotColor(first, bitmap, x0, Y(chart, v0) - 2);
					AssertColor(second, bitmap, x1, Y(chart, v1) + 2);
					AssertColor(second, bitmap, x1, zero - 2);
					AssertNotColor(second, bitmap, x1, Y(chart, v1) - 2);
					// nothing below the zero line, nor between two categories
					AssertNotColor(first, bitmap, x0, zero + 2);
					AssertNotColor(second, bitmap, x1, zero + 2);
					// p + 0.5 is the border between two categories, where no bar may reach.
					AssertNotColor(second, bitmap, X(chart, p + 0.5), zero - 2);
					AssertNotColor(first, bitmap, X(chart, p + 0.5), zero - 2);
				}
			}
		}

		[Fact]
		public void StackedBarsStandOnTheSeriesBelowAndHorizontalBarsRunAcross()
		{
			Chart chart = ChartWith(Gallery.Bar, new double[] { 20, 40 }, new double[] { 30, 10 });
			chart.Stacked = Stacked.Normal;
			using (Bitmap bitmap = Paint(chart))
			{
				// one bar a category: series 1 from the top of series 0 to their sum
				int x = X(chart, 0);
				AssertColor(SeriesColor(chart, 0), bitmap, x, Y(chart, 20) + 2);
				AssertColor(SeriesColor(chart, 1), bitmap, x, Y(chart, 20) - 2);
				AssertColor(SeriesColor(chart, 1), bitmap, x, Y(chart, 50) + 2);
				AssertNotColor(SeriesColor(chart, 1), bitmap, x, Y(chart, 50) - 2);
			}

			chart = ChartWith(Gallery.Bar, new double[] { 20, 80 });
			chart.Horizontal = true;
			using (Bitmap bitmap = Paint(chart))
			{
				// the values run along the horizontal axis: the bar of 80 ends at its pixel
				Rectangle plot = chart.WP.m_rcChart;
				int end = chart.AxisY.ValueToPixel(80);
				// A bar ending past the middle shows that the value 80 runs along the horizontal
				// axis.
				Assert.True(end > plot.Left + plot.Width / 2);
				bool found = false;
				for (int y = plot.Top; y < plot.Bottom && !found; y++)
					found = bitmap.GetPixel(end - 2, y).ToArgb() == SeriesColor(chart, 0).ToArgb() && bitmap.GetPixel(end + 2, y).ToArgb() != SeriesColor(chart, 0).ToArgb();
				Assert.True(found);
			}
		}

		[Fact]
		public void ABarStandsOnItsInitialValueAndItsTooltipGivesBoth()
		{
			Chart chart = ChartWith(Gallery.Bar, new double[] { 60, 90 });
			// The ZVALUES are the initial values, so the bars span 20 to 60 and 40 to 90.
			chart.OpenData(COD.ZVALUES, 1, 2);
			chart.IniValues[0, 0] = 20;
			chart.IniValues[0, 1] = 40;
			chart.CloseData(COD.ZVALUES);
			using (Bitmap bitmap = Paint(chart))
			{
				Color color = SeriesColor(chart, 0);
				AssertColor(color, bitmap, X(chart, 0), Y(chart, 20) - 2);
				AssertNotColor(color, bitmap, X(chart, 0), Y(chart, 20) + 2);
				AssertColor(color, bitmap, X(chart, 1), Y(chart, 40) - 2);
				AssertNotColor(color, bitmap, X(chart, 1), Y(chart, 40) + 2);
			}
			Assert.Contains(": 40.00 - 90.00", ImageMapTests.Html(chart));
		}

		// something is drawn within a pixel of (x, y): it differs from the empty plot at the top of the column
		static bool Ink(Bitmap bitmap, int x, int y, int empty)
		{
			// The pixel at row empty of the same column serves as the colour of the empty plot.
			for (int dy = -1; dy <= 1; dy++)
				if (bitmap.GetPixel(x, y + dy).ToArgb() != bitmap.GetPixel(x, empty).ToArgb())
					return true;
			return false;
		}

		[Fact]
		public void AFallingOpenHighLowClosePointHasItsOpenTickLeftAndThreeSeriesDrawNothing()
		{
			// the gallery's series: low, close, open, high
			Chart chart = ChartWith(Gallery.OpenHighLowClose, new double[] { 10 }, new double[] { 18 }, new double[] { 24 }, new double[] { 30 });
			using (Bitmap bitmap = Paint(chart))
			{
				// The ticks are a quarter of a category either side of the centre. The open (24)
				// is above the close (18), so the point falls.
				int left = X(chart, -0.25), right = X(chart, 0.25), empty = Y(chart, 95);
				Assert.True(Ink(bitmap, left, Y(chart, 24), empty));
				Assert.False(Ink(bitmap, right, Y(chart, 24), empty));
				Assert.True(Ink(bitmap, right, Y(chart, 18), empty));
				Assert.False(Ink(bitmap, left, Y(chart, 18), empty));
			}
			// With only three series, painting must complete without throwing.
			chart = ChartWith(Gallery.OpenHighLowClose, new double[] { 10 }, new double[] { 18 }, new double[] { 24 });
			Paint(chart).Dispose();
		}

		[Fact]
		public void ACurveAreaDrawsNoStraightLinesBetweenItsPoints()
		{
			Chart chart = ChartWith(Gallery.CurveArea, new double[] { 80, 10, 80 });
			using (Bitmap bitmap = Paint(chart))
			{
				// the straight line from 80 to 10 would pass 45 halfway; the curve sags below it
				Color color = SeriesColor(chart, 0);
				// Halfway, the curve lies near 20, below the straight line's 45.
				Assert.True(Near(color, bitmap, X(chart, 0.5), Y(chart, 20)));
				Assert.False(Near(color, bitmap, X(chart, 0.5), Y(chart, 45)));
				Assert.False(Near(color, bitmap, X(chart, 1.5), Y(chart, 45)));
			}
		}

		[Fact]
		public void ASeriesTakesItsOwnMarkerShapeAndSize()
		{
			Chart chart = ChartWith(Gallery.Lines, new double[] { 50, 50, 50 });
			chart.Series[0].MarkerShape = MarkerShape.Circle;
			chart.Series[0].MarkerSize = 8;
			using (Bitmap bitmap = Paint(chart))
			{
				int x = X(chart, 1), y = Y(chart, 50);
				// the marker reaches 8 pixels up, and a circle leaves the corners of its square empty
				AssertColor(SeriesColor(chart, 0), bitmap, x, y - 6);
				AssertNotColor(SeriesColor(chart, 0), bitmap, x - 6, y - 6);
			}
		}

		[Fact]
		public void ASeriesWithAGalleryOfItsOwnIsDrawnWithIt()
		{
			Chart chart = ChartWith(Gallery.Lines, new double[] { 20, 20, 20 }, new double[] { 60, 60, 60 });
			chart.Series[1].Gallery = Gallery.Bar;
			using (Bitmap bitmap = Paint(chart))
			{
				// series 1 is a bar from the zero line up to its value, series 0 a line drawn over it
				AssertColor(SeriesColor(chart, 1), bitmap, X(chart, 1) + 6, Y(chart, 40));
				AssertColor(SeriesColor(chart, 1), bitmap, X(chart, 1) + 6, Y(chart, 5));
				AssertNotColor(SeriesColor(chart, 1), bitmap, X(chart, 1.5), Y(chart, 40));
				Assert.True(Near(SeriesColor(chart, 0), bitmap, X(chart, 1) + 6, Y(chart, 20)));
			}
		}

		[Fact]
		public void AHiddenSeriesIsNotPaintedAndTheOthersTakeItsPlace()
		{
			Chart chart = ChartWith(Gallery.Bar,
				new double[] { 50, 50 },
				new double[] { 30, 30 });
			// Hides series 0.
			chart.GetSeriesAttributes(null, 0, MultiFlag.UseDefaults).Visible = false;
			using (Bitmap bitmap = Paint(chart))
			{
				Color first = SeriesColor(chart, 0), second = SeriesColor(chart, 1);
				// series 1 alone fills the middle of its categories
				AssertColor(second, bitmap, X(chart, 0), Y(chart, 30) + 2);
				AssertNotColor(second, bitmap, X(chart, 0), Y(chart, 30) - 2);
				// The whole picture is scanned, so no pixel of series 0's colour may appear
				// anywhere.
				for (int x = 0; x < Width; x++)
					for (int y = 0; y < Height; y++)
						Assert.NotEqual(first.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
			}
		}
	}
}
