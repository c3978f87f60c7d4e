/*
 * A chart's Y axis is fixed from 0 to 100; a yellow stripe from 20 to 40 and a 3-pixel green
 * constant line at 80 are added, and the painted image is then checked at the pixel rows the axis
 * gives those values.
 */
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// stripes and constant lines drawn where their values put them on the Y axis
	public class StripeConstantLineTests
	{
		[Fact]
		public void StripeFillsItsBandAndConstantLineCrossesThePlotAtItsValue()
		{
			Chart chart = new Chart();
			chart.OpenData(COD.Values, 1, 4);
			// Points of 10, 30, 50 and 70, all inside the fixed axis range.
			for (int p = 0; p < 4; p++)
				chart.Values[0, p] = 10 + 20 * p;
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 100;
			Stripe stripe = new Stripe();
			stripe.From = 20;
			stripe.To = 40;
			stripe.Color = Color.Yellow;
			chart.Stripes.Add(stripe);
			ConstantLine line = new ConstantLine();
			line.Value = 80;
			line.Color = Color.Green;
			line.Width = 3;
			line.Text = "Target";
			chart.ConstantLines.Add(line);

			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				// A column just inside the plot's left edge.
				int x = plot.Left + 3;
				int y20 = chart.AxisY.ValueToPixel(20), y40 = chart.AxisY.ValueToPixel(40), y80 = chart.AxisY.ValueToPixel(80);
				Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(x, (y20 + y40) / 2).ToArgb());
				// Pixel rows grow downward, so y20 + 3 lies just below the band (under 20) and y40
				// - 3 just above it (over 40).
				Assert.NotEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(x, y20 + 3).ToArgb());
				Assert.NotEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(x, y40 - 3).ToArgb());
				Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(plot.Left + plot.Width / 3, y80).ToArgb());
				// Four pixels below the line's centre is past its 3-pixel width.
				Assert.NotEqual(Color.Green.ToArgb(), bitmap.GetPixel(plot.Left + plot.Width / 3, y80 + 4).ToArgb());
			}
		}
	}
}
