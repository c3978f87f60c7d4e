using System;
using System.ComponentModel;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a chart without data at design time shows random data fitting its gallery
	public class SampleDataTests
	{
		// the pixels of the plot area that have the series' colour
		static int SeriesPixels(Chart chart, Bitmap bitmap, int series)
		{
			// Only exact matches of the series' colour count.
			int color = chart.WP.GetSeriesColor(series).ToArgb(), count = 0;
			Rectangle plot = chart.WP.m_rcChart;
			for (int x = plot.Left; x < plot.Right; x++)
				for (int y = plot.Top; y < plot.Bottom; y++)
					if (bitmap.GetPixel(x, y).ToArgb() == color)
						count++;
			return count;
		}

		// in the designer (a site in design mode) an empty chart fills itself; out of it, it stays empty
		[Fact]
		public void AnEmptyChartInTheDesignerPaintsRandomSeriesOfItsGallery()
		{
			Chart chart = new Chart();
			// The site's DesignMode of true is what makes the empty chart fill itself.
			chart.Site = new DesignSite();
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// The default gallery gets 2 series of 5 points.
				Assert.Equal(2, chart.m_ChartData.Series);
				Assert.Equal(5, chart.m_ChartData.Points);
				Assert.True(SeriesPixels(chart, bitmap, 0) > 20);
				Assert.True(SeriesPixels(chart, bitmap, 1) > 20);
			}

			// a candlestick chart gets its group of series (low, open, close, high) on each point
			chart = new Chart();
			chart.Gallery = Gallery.Candlestick;
			chart.Site = new DesignSite();
			chart.PaintImage(new Size(400, 300)).Dispose();
			ChartData data = chart.m_ChartData;
			// Series 0 is the low and 3 the high, and the open and close fall between them.
			Assert.Equal(4, data.Series);
			Assert.Equal(5, data.Points);
			for (int p = 0; p < 5; p++)
			{
				double low = chart.Values[0, p], high = chart.Values[3, p];
				Assert.True(low < high);
				Assert.InRange(chart.Values[1, p], low, high);
				Assert.InRange(chart.Values[2, p], low, high);
			}

			chart = new Chart();
			chart.PaintImage(new Size(400, 300)).Dispose();
			// With no site, painting adds no series.
			Assert.Equal(0, chart.m_ChartData.Series);
		}

		/// <summary>
		/// Only DesignMode matters here; every other member gives null.
		/// </summary>
		sealed class DesignSite : ISite
		{
			public IComponent Component { get { return null; } }
			public IContainer Container { get { return null; } }
			public bool DesignMode { get { return true; } }
			public string Name { get; set; }
			public object GetService(Type serviceType) { return null; }
		}
	}
}
