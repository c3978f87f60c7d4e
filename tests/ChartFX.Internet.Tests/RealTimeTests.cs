/*
 * Checks the chart's real-time buffer. Appended points push the oldest out once BufferSize is
 * reached, and the X-axis labels follow the scroll. In RawOrder style, a loop-position line marks
 * the slot the next point fills. Append opens data with COD.Append so new points follow those
 * already held, and Series reads one series back over m_ChartData.Points.
 */
using System;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a real-time buffer keeps the last points; the loop-position line marks where the next one goes
	public class RealTimeTests
	{
		// appends the values to series 0 and 1 (the second series holds the value + 100)
		static void Append(Chart chart, params double[] values)
		{
			// The count passed is the number of new points; within this open, Values indexes 0
			// upward address the appended points, not the whole buffer.
			chart.OpenData(COD.Values | COD.Append, 2, values.Length);
			for (int p = 0; p < values.Length; p++)
			{
				chart.Values[0, p] = values[p];
				chart.Values[1, p] = values[p] + 100;
			}
			chart.CloseData(COD.Values);
		}

		static double[] Series(Chart chart, int series)
		{
			// Sized from the current point count, which the tests expect to stay within
			// BufferSize.
			double[] values = new double[chart.m_ChartData.Points];
			for (int p = 0; p < values.Length; p++)
				values[p] = chart.Values[series, p];
			return values;
		}

		[Fact]
		public void AppendedPointsScrollTheOldestOutOfTheBuffer()
		{
			Chart chart = new Chart();
			chart.RealTimeSettings.BufferSize = 5;
			Append(chart, 1, 2, 3);
			Assert.Equal(new double[] { 1, 2, 3 }, Series(chart, 0));

			Append(chart, 4, 5, 6, 7);
			// Seven points held in a buffer of five: the oldest two, 1 and 2, are gone.
			Assert.Equal(new double[] { 3, 4, 5, 6, 7 }, Series(chart, 0));
			Assert.Equal(new double[] { 103, 104, 105, 106, 107 }, Series(chart, 1));

			Append(chart, 8);
			Append(chart, 9, 10, 11, 12, 13, 14, 15);
			// The buffer held 3 to 7, adding 8 leaves 4 to 8, and adding 9 to 15 leaves only 11 to
			// 15.
			Assert.Equal(new double[] { 11, 12, 13, 14, 15 }, Series(chart, 0));
			Assert.Equal(5, chart.m_ChartData.Points);
		}

		[Fact]
		public void TheXLabelsFollowTheScroll()
		{
			Chart chart = new Chart();
			chart.RealTimeSettings.BufferSize = 10;
			Append(chart, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16);
			System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();
			chart.AxisX.Notify = true;
			chart.OnPaintAxisLabel += delegate(object sender, AxisLabelEventArgs e) { labels.Add(e.Label); };
			using (chart.PaintImage(new Size(400, 300)))
			{
			}
			// Ten labels, 6 to 15, one per kept point, continuing the count instead of restarting.
			Assert.Equal(new string[] { "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" }, labels.ToArray());
		}

		[Fact]
		public void TheLoopPositionLineIsDrawnAtTheCategoryTheNextPointGoesTo()
		{
			Chart chart = new Chart();
			chart.RealTimeSettings.BufferSize = 5;
			// RawOrder shows the points in storage order, so the newest values wrap to the front.
			chart.RealTimeSettings.Style = RealTimeStyle.RawOrder;
			chart.RealTimeSettings.LoopPos.Color = Color.Magenta;
			Append(chart, 1, 2, 3, 4, 5, 6, 7);
			// shown in the buffer's order: 6 7 3 4 5, the next point goes to category 2
			Assert.Equal(new double[] { 6, 7, 3, 4, 5 }, Series(chart, 0));

			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				double min, max;
				chart.AxisX.GetMinMax(out min, out max, false);
				// The category's pixel is measured on the layout the paint just produced.
				int x = chart.AxisX.ValueToPixel(min + 2);
				Rectangle plot = chart.WP.m_rcChart;
				int magenta = Color.Magenta.ToArgb();
				// Magenta at mid-height of the plot at that x, and nowhere else on that row beyond
				// one pixel either side.
				Assert.Equal(magenta, bitmap.GetPixel(x, plot.Top + plot.Height / 2).ToArgb());
				for (int other = plot.Left; other < plot.Right; other++)
				{
					if (Math.Abs(other - x) > 1)
						Assert.NotEqual(magenta, bitmap.GetPixel(other, plot.Top + plot.Height / 2).ToArgb());
				}
			}

			// scrolled in time order, there is no loop to show
			chart.RealTimeSettings.Style = RealTimeStyle.None;
			// With Style None, no magenta appears anywhere on the plot's middle row.
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				for (int other = plot.Left; other < plot.Right; other++)
					Assert.NotEqual(Color.Magenta.ToArgb(), bitmap.GetPixel(other, plot.Top + plot.Height / 2).ToArgb());
			}
		}
	}
}
