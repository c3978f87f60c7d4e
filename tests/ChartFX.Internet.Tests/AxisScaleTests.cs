/*
 * Checks the axis scales against the data and the code. Each chart gets one series through
 * OpenData and CloseData, and then UpdateAutoScale is called directly, so Min, Max and the scroll
 * view can be read without painting. The later tests do paint a 400 by 300 picture. They find
 * pixels through ValueToPixel and the plot rectangle m_rcChart. The order of steps matters in each
 * test: Min or Max set before or after Fill is part of what is being checked.
 */
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the scale of the axes, as the data and the code set it (no picture needed)
	public class AxisScaleTests
	{
		static Chart ChartWith(params double[] values)
		{
			Chart chart = new Chart();
			Fill(chart, values);
			return chart;
		}

		// puts one series of values in the chart and lets the automatic scales follow them
		static void Fill(Chart chart, params double[] values)
		{
			chart.OpenData(COD.Values, 1, values.Length);
			for (int i = 0; i < values.Length; i++)
				chart.Values[0, i] = values[i];
			chart.CloseData(COD.Values);
			// The scale is recomputed from the new values here, because most tests read it without
			// painting a picture.
			chart.m_VisualData.UpdateAutoScale();
		}

		static void AssertView(Axis axis, double min, double max)
		{
			double viewMin, viewMax;
			axis.GetScrollView(out viewMin, out viewMax);
			// The comparison is to 9 decimal places, so a tiny floating-point difference in the
			// scale does not fail a test.
			Assert.Equal(min, viewMin, 9);
			Assert.Equal(max, viewMax, 9);
		}

		// automatic scale

		[Fact]
		public void AutoScaleRoundsTheDataRangeToStepsAndStartsAtZeroWhenZeroIsNear()
		{
			Chart chart = ChartWith(12, 87, 45);

			// The data runs from 12 to 87. The minimum is near zero, so the scale starts at 0, and
			// 87 rounds up to the step at 90.
			Assert.Equal(0, chart.AxisY.Min, 9);
			Assert.Equal(90, chart.AxisY.Max, 9);
		}

		[Fact]
		public void AutoScaleStaysCloseToADataRangeFarFromZero()
		{
			Chart chart = ChartWith(1003, 1009);

			// The range 1003 to 1009 lies far from zero, so the scale keeps the data's own ends
			// instead of reaching down to 0.
			Assert.Equal(1003, chart.AxisY.Min, 9);
			Assert.Equal(1009, chart.AxisY.Max, 9);
		}

		[Fact]
		public void AutoScaleTakesInNegativeValues()
		{
			Chart chart = ChartWith(-5, 42);

			// Here -5 stays as the minimum, and 42 rounds up to 45.
			Assert.Equal(-5, chart.AxisY.Min, 9);
			Assert.Equal(45, chart.AxisY.Max, 9);
		}

		[Fact]
		public void AutoScaleFollowsNewData()
		{
			Chart chart = ChartWith(12, 87, 45);
			Fill(chart, 150, 420);

			Assert.Equal(0, chart.AxisY.Min, 9);
			// The second Fill, with values up to 420, gives a scale of 0 to 450. The view follows
			// it too, instead of staying at the old 0 to 90.
			Assert.Equal(450, chart.AxisY.Max, 9);
			AssertView(chart.AxisY, 0, 450);
		}

		// a scale set by code

		[Fact]
		public void MinAndMaxSetByCodeWinOverTheData()
		{
			Chart chart = new Chart();
			chart.AxisY.Min = -100;
			chart.AxisY.Max = 500;
			Fill(chart, 12, 87, 45);

			// Setting Min and Max by code turns AutoScale off, so the later data from 12 to 87
			// leaves them as they were.
			Assert.False(chart.AxisY.AutoScale);
			Assert.Equal(-100, chart.AxisY.Min, 9);
			Assert.Equal(500, chart.AxisY.Max, 9);
			AssertView(chart.AxisY, -100, 500);
		}

		[Fact]
		public void MinSetAboveTheOldMaxGivesThatRangeUpright()
		{
			Chart chart = new Chart();
			chart.AxisY.Min = 200;
			chart.AxisY.Max = 300;
			// Min is set while Max still has its earlier value. The test expects the upright range
			// 200 to 300 once Max is set.
			Fill(chart, 250, 280);

			Assert.Equal(200, chart.AxisY.Min, 9);
			Assert.Equal(300, chart.AxisY.Max, 9);
			AssertView(chart.AxisY, 200, 300);
		}

		[Fact]
		public void MinSetByCodeKeepsTheScaleWhenTheDataChanges()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.AxisY.Min = -30;
			Fill(chart, 500, 900);

			// Only Min was set by code, yet Max stays at its old 90 even though the new data goes
			// up to 900.
			Assert.Equal(-30, chart.AxisY.Min, 9);
			Assert.Equal(90, chart.AxisY.Max, 9);
		}

		// scroll view and zoom

		[Fact]
		public void SetScrollViewGivesBackTheViewItWasSetTo()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.AxisY.SetScrollView(20, 60);

			AssertView(chart.AxisY, 20, 60);
		}

		[Fact]
		public void SetScrollViewKeepsTheViewInsideTheScale()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.AxisY.SetScrollView(-50, 60);

			// The requested start of -50 lies below the scale's 0, so the view is clamped to 0 to
			// 60.
			AssertView(chart.AxisY, 0, 60);
		}

		[Fact]
		public void SetScrollViewOnTheCategoryAxisCountsPoints()
		{
			Chart chart = ChartWith(12, 87, 45, 30, 60);
			chart.AxisX.SetScrollView(1, 3);

			// On the category axis the view is given in point positions, here 1 to 3.
			AssertView(chart.AxisX, 1, 3);
		}

		[Fact]
		public void ZoomWidensTheViewToTheMinorSteps()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.AxisY.Zoom(21, 59);

			// The zoom from 21 to 59 widens outward to the nearest minor steps, 20 and 60.
			AssertView(chart.AxisY, 20, 60);
		}

		[Fact]
		public void ZoomOffShowsTheWholeScaleAgain()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.AxisY.Zoom(21, 59);
			chart.AxisY.ZoomOff();

			AssertView(chart.AxisY, 0, 90);
		}

		// in the picture

		static bool IsBar(Color c)
		{
			// An opaque pixel that is mostly blue counts as part of a bar.
			return c.A > 200 && c.B > 150 && c.R < 120;
		}

		// the first row from the top in the column that holds a pixel of a bar, or -1
		static int BarTop(Bitmap bitmap, int x)
		{
			for (int y = 0; y < bitmap.Height; y++)
				if (IsBar(bitmap.GetPixel(x, y)))
					return y;
			return -1;
		}

		[Fact]
		public void AZoomedValueAxisKeepsTheBarsInsideThePlot()
		{
			Chart chart = ChartWith(12, 87, 45);
			chart.Gallery = Gallery.Bar;
			chart.AxisY.Zoom(21, 59);
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				// the bar of 87 stops at the top of the plot, the one of 45 at its value
				Assert.InRange(BarTop(bitmap, chart.AxisX.ValueToPixel(1)), plot.Top - 1, plot.Top + 1);
				Assert.InRange(BarTop(bitmap, chart.AxisX.ValueToPixel(2)), chart.AxisY.ValueToPixel(45) - 1, chart.AxisY.ValueToPixel(45) + 1);
			}
		}

		[Fact]
		public void AScrolledCategoryAxisPaintsThePointsOfItsView()
		{
			Chart chart = ChartWith(10, 20, 30, 40, 50, 60, 70, 80);
			chart.Gallery = Gallery.Bar;
			chart.AxisX.SetScrollView(4, 6);
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// The view from 4 to 6 holds three points. The column at position 4 shows the bar
				// of the value 50, and the column at 6 shows the bar of 70.
				Assert.Equal(3, chart.WP.m_nNumMark);
				int first = chart.AxisX.ValueToPixel(4), last = chart.AxisX.ValueToPixel(6);
				Assert.InRange(BarTop(bitmap, first), chart.AxisY.ValueToPixel(50) - 1, chart.AxisY.ValueToPixel(50) + 1);
				Assert.InRange(BarTop(bitmap, last), chart.AxisY.ValueToPixel(70) - 1, chart.AxisY.ValueToPixel(70) + 1);
			}
		}

		[Fact]
		public void EveryTickInsideASectionTakesTheSectionsGrid()
		{
			Chart chart = ChartWith(40, 180, 60);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 200;
			chart.AxisY.Step = 25;
			AxisSection section = new AxisSection();
			chart.AxisY.Sections.Add(section);
			section.From = 100;
			section.To = 150;
			section.Gridlines = true;
			section.Grid.Color = Color.Magenta;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// The column is sampled 3 pixels inside the plot, so it hits the gridline rather
				// than the axis line. With a step of 25, the ticks at 100, 125 and 150 all lie
				// within the section, including both of its ends.
				int x = ((Rectangle)chart.WP.m_rcChart).Left + 3;
				foreach (double value in new double[] { 100, 125, 150 })
					Assert.Equal(Color.Magenta.ToArgb(), bitmap.GetPixel(x, chart.AxisY.ValueToPixel(value)).ToArgb());
			}
		}

		[Fact]
		public void ASeriesOnASecondYAxisGetsItsScaleAndItsLabelsRightOfThePlot()
		{
			Chart chart = new Chart();
			chart.Series[1].YAxis = 1;
			chart.OpenData(COD.Values, 2, 4);
			for (int i = 0; i < 4; i++)
			{
				chart.Values[0, i] = 10 + i;
				chart.Values[1, i] = 1000 * (i + 1);
			}
			chart.CloseData(COD.Values);
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Axis second = chart.Axes[1];
				// The second series goes up to 4000, so its axis maximum must fall between 4000
				// and 8000. The first axis, for values 10 to 13, stays below 100.
				Assert.True(second.Max >= 4000 && second.Max < 8000 && chart.AxisY.Max < 100, second.Max + " " + chart.AxisY.Max);
				Rectangle plot = chart.WP.m_rcChart;
				int labels = 0;
				for (int y = plot.Top; y < plot.Bottom; y++)
					for (int x = plot.Right + 3; x < bitmap.Width - 2; x++)
					{
						Color c = bitmap.GetPixel(x, y);
						// Dark, fairly opaque pixels count as label ink. More than 50 of them
						// right of the plot means labels are drawn there.
						if (c.A > 40 && c.R + c.G + c.B < 200)
							labels++;
					}
				Assert.True(labels > 50, labels.ToString());
			}
		}
	}
}
