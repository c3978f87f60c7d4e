using System;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a point's own colour, the first matching condition's attributes, and the user legend of the conditions
	public class AttributesTests
	{
		/// <summary>
		/// one series of bars with the Y axis fixed at 0 to 100, so a value's pixel row does not
		/// depend on an automatic scale
		/// </summary>
		static Chart BarChart(params double[] values)
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			chart.OpenData(COD.Values, 1, values.Length);
			for (int p = 0; p < values.Length; p++)
				chart.Values[0, p] = values[p];
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			return chart;
		}

		// the pixel in the middle of a bar, halfway up
		static Color BarPixel(Chart chart, Bitmap bitmap, int point, double value)
		{
			// halfway up the bar keeps the sampled pixel clear of its top edge and the axis line
			// at its base; for a value of 60 the row is that of 30
			return bitmap.GetPixel(BarX(chart, point), chart.AxisY.ValueToPixel(value / 2));
		}

		static int BarX(Chart chart, int point)
		{
			double min, max;
			chart.AxisX.GetMinMax(out min, out max, false);
			// point p fills the category range from min + p to min + p + 1, so its middle is min +
			// p + 0.5; with min 0, point 2 is at 2.5
			return chart.AxisX.ValueToPixel(min + point + 0.5);
		}

		// the pixels of the colour from column x to the right edge, above the footer line
		static int CountInk(Bitmap bitmap, int x, Color color)
		{
			int n = 0;
			// starts at column x and runs to the right edge; the last 20 rows of the picture are
			// never counted
			for (; x < bitmap.Width; x++)
				for (int y = 0; y < bitmap.Height - 20; y++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						n++;
			return n;
		}

		[Fact]
		public void APointsOwnColourPaintsItsBarOnly()
		{
			Chart chart = BarChart(40, 60, 80);
			// only series 0, point 1; bar 0 is checked against the series colour to show the
			// point's colour did not spread to it
			chart.Point[0, 1] = new PointAttributes();
			chart.Point[0, 1].Color = Color.Lime;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Assert.Equal(Color.Lime.ToArgb(), BarPixel(chart, bitmap, 1, 60).ToArgb());
				Assert.Equal(chart.WP.GetSeriesColor(0).ToArgb(), BarPixel(chart, bitmap, 0, 40).ToArgb());
			}
		}

		[Fact]
		public void APointColouredForAllSeriesIsThatColourInEach()
		{
			Chart chart = BarChart(40, 60, 80);
			// reopening with 2 series adds a second series of 3 points; only its point 1 is
			// written
			chart.OpenData(COD.Values, 2, 3);
			chart.Values[1, 1] = 50;
			chart.CloseData(COD.Values);
			// a single index sets the point for every series at once
			chart.Point[1].Color = Color.Lime;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// the row at 20 lies below the tops of both bars of point 1 (60 and 50); counting
				// where a lime run starts counts bars rather than pixels, so 2 means one bar in
				// each series
				int lime = 0, y = chart.AxisY.ValueToPixel(20);
				for (int x = 0; x < bitmap.Width; x++)
					if (bitmap.GetPixel(x, y).ToArgb() == Color.Lime.ToArgb() && (x == 0 || bitmap.GetPixel(x - 1, y).ToArgb() != Color.Lime.ToArgb()))
						lime++;
				Assert.Equal(2, lime);
			}
		}

		[Fact]
		public void AConditionColoursTheBarsItMatchesAndTheLegendListsIt()
		{
			Chart chart = BarChart(30, 70, 40, 90);
			// set up through the collection's indexer, after the data: nothing is applied until the chart is painted
			ConditionalAttributes above = chart.ConditionalAttributes[0];
			above.Color = Color.Red;
			above.Condition.From = 50;
			above.Legend = "Above fifty";
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Assert.Equal(Color.Red.ToArgb(), BarPixel(chart, bitmap, 1, 70).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), BarPixel(chart, bitmap, 3, 90).ToArgb());
				Assert.Equal(chart.WP.GetSeriesColor(0).ToArgb(), BarPixel(chart, bitmap, 0, 30).ToArgb());
				Assert.Equal(chart.WP.GetSeriesColor(0).ToArgb(), BarPixel(chart, bitmap, 2, 40).ToArgb());
				// the legend, right of the plot: the condition's red marker and its text
				int right = ((Rectangle)chart.WP.m_rcChart).Right;
				// lower bounds rather than exact counts, since the legend's size and text
				// placement are not fixed here
				Assert.True(CountInk(bitmap, right + 2, Color.Red) > 10, "no red marker right of the plot");
				Assert.True(CountInk(bitmap, right + 2, Color.Black) > 20, "no legend text right of the plot");
			}
			// without the user legend: no marker right of the last bar, which keeps its colour
			chart.ConditionalAttributes.UserLegend = false;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Assert.Equal(Color.Red.ToArgb(), BarPixel(chart, bitmap, 3, 90).ToArgb());
				Assert.Equal(0, CountInk(bitmap, BarX(chart, 3) + 35, Color.Red));
			}
		}

		[Fact]
		public void RemovingTheLastConditionTakesBackItsColourAndItsLegend()
		{
			Chart chart = BarChart(30, 70);
			chart.ConditionalAttributes[0].Color = Color.Red;
			chart.ConditionalAttributes[0].Condition.From = 50;
			chart.ConditionalAttributes[0].Legend = "Above fifty";
			// painted once so the condition has been applied before it is removed; the second
			// picture shows that the removal undoes it
			chart.PaintImage(new Size(400, 300)).Dispose();
			chart.ConditionalAttributes.RemoveAt(0);
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Assert.Equal(chart.WP.GetSeriesColor(0).ToArgb(), BarPixel(chart, bitmap, 1, 70).ToArgb());
				Assert.Equal(0, CountInk(bitmap, BarX(chart, 1) + 35, Color.Red));
			}
		}

		[Fact]
		public void ACollectionWithoutAChartTakesTheUserLegendSetting()
		{
			ConditionalAttributesCollection conditions = new ConditionalAttributesCollection();
			// with no chart owning the collection, the setting is kept on the collection itself
			conditions.UserLegend = true;
			Assert.True(conditions.UserLegend);
		}

		[Fact]
		public void AConditionSetBeforeTheDataColoursTheMarkersOfTheValuesItMatches()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Lines;
			ConditionalAttributes low = new ConditionalAttributes();
			low.Color = Color.Lime;
			low.Condition.To = 20;
			chart.ConditionalAttributes.Add(low);
			chart.OpenData(COD.Values, 1, 4);
			double[] values = { 10, 60, 15, 80 };
			for (int p = 0; p < 4; p++)
				chart.Values[0, p] = values[p];
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				double min, max;
				chart.AxisX.GetMinMax(out min, out max, false);
				for (int p = 0; p < 4; p++)
				{
					// inside the marker, on the side away from the lines that leave it (below a valley, above a peak)
					int y = chart.AxisY.ValueToPixel(values[p]) + (p % 2 == 0 ? 3 : -3);
					Color marker = bitmap.GetPixel(chart.AxisX.ValueToPixel(min + p + 0.5), y);
					Color expected = values[p] <= 20 ? Color.Lime : chart.WP.GetSeriesColor(0);
					Assert.True(expected.ToArgb() == marker.ToArgb(), "point " + p + " is " + marker);
				}
			}
		}

		[Fact]
		public void TheFirstMatchingConditionWinsAndASeriesFilterKeepsAConditionToItsSeries()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			chart.OpenData(COD.Values, 2, 2);
			chart.Values[0, 0] = 80;
			chart.Values[0, 1] = 30;
			chart.Values[1, 0] = 80;
			chart.Values[1, 1] = 30;
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			// above 50 in red; from 0 up in lime, but only in the second series
			chart.ConditionalAttributes[0].Color = Color.Red;
			chart.ConditionalAttributes[0].Condition.From = 50;
			chart.ConditionalAttributes[1].Color = Color.Lime;
			chart.ConditionalAttributes[1].Condition.From = 0;
			// condition 1 is limited to the second series; both conditions match 80 there, and the
			// first in the collection gives red
			chart.ConditionalAttributes[1].Series = 1;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Assert.Equal(Color.Red, Found(chart, bitmap, 0, 80));
				Assert.Equal(chart.WP.GetSeriesColor(0), Found(chart, bitmap, 0, 30));
				Assert.Equal(Color.Red, Found(chart, bitmap, 1, 80));
				Assert.Equal(Color.Lime, Found(chart, bitmap, 1, 30));
			}
		}

		// which of the colours the bar of the series with that value is painted in, in the picture's row halfway up it
		static Color Found(Chart chart, Bitmap bitmap, int series, double value)
		{
			// in this chart point 0 holds 80 and point 1 holds 30 in both series, so the value
			// picks the point
			int point = value > 50 ? 0 : 1;
			// only these four colours are looked for, and the first pixel in the half that has one
			// of them decides; edges and background are passed over, and Color.Empty means none
			// was found
			Color[] colours = { Color.Red, Color.Lime, chart.WP.GetSeriesColor(0), chart.WP.GetSeriesColor(1) };
			int y = chart.AxisY.ValueToPixel(value / 2);
			// the two bars of the category side by side: the first series' on the left half of the slot
			int centre = BarX(chart, point), half = (BarX(chart, 1) - BarX(chart, 0)) / 2;
			int from = series == 0 ? centre - half : centre, to = series == 0 ? centre : centre + half;
			for (int x = from; x < to; x++)
				foreach (Color colour in colours)
					if (bitmap.GetPixel(x, y).ToArgb() == colour.ToArgb())
						return colour;
			return Color.Empty;
		}
	}
}
