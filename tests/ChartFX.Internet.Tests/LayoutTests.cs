using System;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the chart painted into a picture: the plot area inside the margins, the axes and their labels in the
	// margins at the pixels of their scale, and the trial watermark
	public class LayoutTests
	{
		const int Width = 400, Height = 300;

		// a bar chart of one series whose Y axis runs from 0 to 90 in steps of 10
		static Chart BarChart()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			// The largest value, 87, with a step of 10, tops the axis at 90.
			double[] values = { 12, 87, 45, 60 };
			chart.OpenData(COD.Values, 1, values.Length);
			for (int i = 0; i < values.Length; i++)
				chart.Values[0, i] = values[i];
			chart.CloseData(COD.Values);
			chart.AxisY.Step = 10;
			return chart;
		}

		static Rectangle Plot(Chart chart)
		{
			return chart.WP.m_rcChart;
		}

		// a pixel of text: dark and opaque enough (the labels are black; grid and axis lines are silver)
		static bool IsInk(Color c)
		{
			// Black labels pass and silver lines fail: 192·3 = 576 is above 400.
			return c.A > 40 && c.R + c.G + c.B < 400;
		}

		// a pixel that something was drawn on: neither transparent nor white
		static bool IsMark(Color c)
		{
			// A pixel whose channels are all 240 or more counts as untouched.
			return c.A > 20 && (c.R < 240 || c.G < 240 || c.B < 240);
		}

		// the smallest rectangle that holds the ink pixels of the area, or Empty
		static Rectangle InkBounds(Bitmap bitmap, Rectangle area)
		{
			return Bounds(bitmap, area, IsInk);
		}

		static Rectangle Bounds(Bitmap bitmap, Rectangle area, Func<Color, bool> test)
		{
			// Leaves out the one-pixel frame at the picture's edge.
			area.Intersect(new Rectangle(1, 1, bitmap.Width - 2, bitmap.Height - 2));
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			for (int y = area.Top; y < area.Bottom; y++)
				for (int x = area.Left; x < area.Right; x++)
					if (test(bitmap.GetPixel(x, y)))
					{
						left = Math.Min(left, x);
						top = Math.Min(top, y);
						right = Math.Max(right, x);
						bottom = Math.Max(bottom, y);
					}
			// With no hit, left stays above right and the result is Empty. Right and bottom get
			// one added to make exclusive bounds.
			return left > right ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		[Fact]
		public void ThePlotAreaLiesInsideTheMarginsAndHasTheInsideColor()
		{
			Chart chart = BarChart();
			Color inside = Color.FromArgb(255, 200, 230, 250);
			chart.InsideColor = inside;

			using (Bitmap bitmap = chart.PaintImage(new Size(Width, Height)))
			{
				Rectangle plot = Plot(chart);
				// Each margin is more than 10 pixels.
				Assert.True(plot.Left > 10 && plot.Top > 10 && plot.Right < Width - 10 && plot.Bottom < Height - 10, plot.ToString());
				// above the bars, in the plot's corners
				Assert.Equal(inside.ToArgb(), bitmap.GetPixel(plot.Left + 3, plot.Top + 2).ToArgb());
				Assert.Equal(inside.ToArgb(), bitmap.GetPixel(plot.Right - 3, plot.Top + 2).ToArgb());
				// the margins are not the plot's
				Assert.NotEqual(inside.ToArgb(), bitmap.GetPixel(plot.Right + 5, plot.Top + 2).ToArgb());
				Assert.NotEqual(inside.ToArgb(), bitmap.GetPixel(plot.Left + 3, plot.Top - 5).ToArgb());
			}
		}

		[Fact]
		public void TheAxisLabelsLieInTheMarginsBetweenTheControlEdgeAndThePlot()
		{
			Chart chart = BarChart();
			chart.AxisX.Label[0] = "January";
			// A maximum of 123456 in steps of 20000 gives long labels that widen the left margin.
			chart.AxisY.Max = 123456;
			chart.AxisY.Step = 20000;

			using (Bitmap bitmap = chart.PaintImage(new Size(Width, Height)))
			{
				Rectangle plot = Plot(chart);
				// the Y labels: left of the plot, none cut by the control's edge
				Rectangle yLabels = InkBounds(bitmap, Rectangle.FromLTRB(0, plot.Top - 10, plot.Left, plot.Bottom + 10));
				Assert.False(yLabels.IsEmpty);
				// Labels must touch neither the outer pixel column nor the column beside the plot.
				Assert.True(yLabels.Left > 1 && yLabels.Right < plot.Left - 1, yLabels + " " + plot);
				// the X labels: below the plot, above the control's bottom edge
				Rectangle xLabels = InkBounds(bitmap, Rectangle.FromLTRB(plot.Left, plot.Bottom + 2, plot.Right + 30, Height));
				Assert.False(xLabels.IsEmpty);
				Assert.True(xLabels.Top > plot.Bottom + 2 && xLabels.Bottom < Height - 1, xLabels + " " + plot);
				// the widest label of each axis made its margin wider than the default one
				Assert.True(plot.Left > 50, plot.ToString());
			}
		}

		[Fact]
		public void TheYAxisMapsItsScaleOntoThePlotAndItsLabelsStandAtTheirValues()
		{
			Chart chart = BarChart();

			using (Bitmap bitmap = chart.PaintImage(new Size(Width, Height)))
			{
				Rectangle plot = Plot(chart);
				Axis axisY = chart.AxisY;
				Assert.Equal(0, axisY.Min, 9);
				Assert.Equal(90, axisY.Max, 9);
				// Pixels grow downward, so 0 maps to the bottom and 90 to the top. 45 falls
				// midway, compared with no decimal places.
				Assert.Equal(plot.Bottom, axisY.ValueToPixel(0));
				Assert.Equal(plot.Top, axisY.ValueToPixel(90));
				Assert.Equal((plot.Top + plot.Bottom) / 2.0, axisY.ValueToPixel(45), 0);

				// a label on the row of its step, none on the row half way between two steps
				Rectangle band = Rectangle.FromLTRB(0, 0, plot.Left - 2, Height);
				int at50 = axisY.ValueToPixel(50), at45 = axisY.ValueToPixel(45);
				Assert.False(InkBounds(bitmap, new Rectangle(band.Left, at50, band.Width, 1)).IsEmpty);
				// 45 lies halfway between the 40 and 50 steps.
				Assert.True(InkBounds(bitmap, new Rectangle(band.Left, at45, band.Width, 1)).IsEmpty);

				// the X axis: one slot per point across the plot
				Assert.Equal(4, chart.WP.m_nNumMark);
				// Four points give four slots of plot.Width / 4. Point 0 is centred in the first
				// slot, so -0.5 is the plot's left edge.
				Assert.Equal(plot.Width / 4, chart.WP.m_xyDist);
				Assert.Equal(plot.Left, chart.AxisX.ValueToPixel(-0.5));
			}
		}

		[Fact]
		public void ATrialChartCarriesTheWatermarkAndALicensedOneDoesNot()
		{
			Chart trial = BarChart();
			Chart licensed = BarChart();
			Assert.Equal(RenderFlags.Trial, trial.WL.ExpirationEvent);
			// A license whose result is Success removes the watermark.
			licensed.WL = new LicenseInfo("key", "0001", RenderFlags.Success, RenderFlags.Success);

			// the serial number in the control's top right corner, where nothing else is drawn
			Rectangle corner = new Rectangle(Width - 120, 1, 118, 16);
			using (Bitmap bitmap = trial.PaintImage(new Size(Width, Height)))
				Assert.False(Bounds(bitmap, corner, IsMark).IsEmpty);
			using (Bitmap bitmap = licensed.PaintImage(new Size(Width, Height)))
				Assert.True(Bounds(bitmap, corner, IsMark).IsEmpty);
		}
	}
}
