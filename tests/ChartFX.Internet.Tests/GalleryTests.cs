/*
 * Checks how choosing a gallery sets the chart's gallery object, its type properties in
 * m_GlobalAttributes and its series per group. It also checks that gallery objects, borders and
 * backgrounds added to Extensions take over, and how several galleries paint, hit-test and label.
 * Painting checks draw a 400 by 300 picture and sample pixels at fractions of WP.m_rcChart, the
 * plot rectangle left by PaintImage. The samples are compared with the series colours from
 * WP.GetSeriesColor. TwoWayGallery is a minimal IGalleryType whose gallery numbers are found by
 * searching past Gantt. Data and tooltip helpers come from SeriesPaintTests and ImageMapTests.
 */
using System;
using System.Drawing;
using System.Web.UI;
using SysaVo.ChartFX.Borders;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using SysaVo.ChartFX.Internet.Server.GalleryObj;
using Xunit;

namespace ChartFX.Internet.Tests
{
	public class GalleryTests
	{
		// a gallery of the page's own, with two subtypes (two gallery numbers)
		class TwoWayGallery : IGalleryType
		{
			/// <summary>
			/// It holds no state, so there is nothing to reset.
			/// </summary>
			public void Reset()
			{
			}

			public int GetNumSeries(int index)
			{
				// Index 0 groups one series and index 1 groups two; the test selects index 1 and
				// expects 2.
				return index + 1;
			}

			public GalleryProp GetProperties(int index)
			{
				// Index 0 reports HasMarker and index 1 reports Filled, and the chart takes the
				// selected one as its properties.
				return index == 0 ? GalleryProp.HasMarker : GalleryProp.Filled;
			}

			public object GetAttr(int index, GalleryAttribute attr, int n, PaintMarkBase pm)
			{
				// Only BorderCount is answered, with 2; every other attribute gives null.
				return attr == GalleryAttribute.BorderCount ? (object)2 : null;
			}

			/// <summary>
			/// Draws nothing and steps to the next point of series 0.
			/// </summary>
			public void Paint(int index, PaintMarkBase pm, out int nextSeries, out int nextPoint)
			{
				nextSeries = 0;
				nextPoint = 1;
			}
		}

		static GalleryProp Properties(Chart chart)
		{
			// The chart's raw type properties, read as GalleryProp flags for masking.
			return (GalleryProp)chart.m_GlobalAttributes.m_dwTypeProp;
		}

		[Fact]
		public void ChoosingAGalleryGivesTheChartItsObjectItsPropertiesAndItsSeriesGroup()
		{
			Chart chart = new Chart();
			// A new chart starts with Lines and its Line object.
			Assert.Equal(Gallery.Lines, chart.Gallery);
			Assert.IsType<SysaVo.ChartFX.Internet.Server.GalleryObj.Line>(chart.GalleryObj);

			chart.Gallery = Gallery.HighLow;
			HiLow hiLow = Assert.IsType<HiLow>(chart.GalleryObj);
			// HighLow groups 3 series; Candlestick then reuses the same HiLow object and groups 4.
			Assert.Equal(3, chart.GetSeriesAttributes(null, 0, MultiFlag.UseDefaults).SeriesPerGroup());
			chart.Gallery = Gallery.Candlestick;
			Assert.Same(hiLow, chart.GalleryObj);
			Assert.Equal(4, chart.GetSeriesAttributes(null, 0, MultiFlag.UseDefaults).SeriesPerGroup());

			chart.Gallery = Gallery.Bar;
			// Bar's properties include XAxis, and Cube's do not.
			Assert.NotEqual(GalleryProp.None, Properties(chart) & GalleryProp.XAxis);
			chart.Gallery = Gallery.Cube;
			Assert.Equal(GalleryProp.None, Properties(chart) & GalleryProp.XAxis);

			// a pie's setting changes the chart's gallery properties, and the doughnut keeps it
			chart.Gallery = Gallery.Pie;
			Pie pie = (Pie)chart.GalleryObj;
			Assert.Equal(GalleryProp.UseForTables, Properties(chart) & (GalleryProp.UseForTables | GalleryProp.Simple));
			// Stacking the pie swaps UseForTables for Simple; the doughnut below reuses the same
			// Pie object and keeps Simple.
			pie.Stacked = true;
			Assert.Equal(GalleryProp.Simple, Properties(chart) & (GalleryProp.UseForTables | GalleryProp.Simple));
			chart.Gallery = Gallery.Doughnut;
			Assert.Same(pie, chart.GalleryObj);
			Assert.Equal(GalleryProp.Simple, Properties(chart) & (GalleryProp.UseForTables | GalleryProp.Simple));
		}

		[Fact]
		public void AGalleryObjectOfTheExtensionsMarkupDrawsTheChartsGallery()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Pie;
			Pie pie = new Pie();
			pie.Stacked = true;
			((IParserAccessor)chart.Extensions).AddParsedSubObject(pie);
			Assert.Same(pie, chart.GalleryObj);
			Assert.Equal(Gallery.Pie, chart.Gallery);
			Assert.Equal(GalleryProp.Simple, Properties(chart) & (GalleryProp.UseForTables | GalleryProp.Simple));

			chart.Gallery = Gallery.Bar;
			chart.Gallery = Gallery.Doughnut;
			Assert.Same(pie, chart.GalleryObj);
		}

		[Fact]
		public void AGalleryOfTheExtensionsGetsItsOwnNumbersAndLeavesWithThem()
		{
			Chart chart = new Chart();
			TwoWayGallery mine = new TwoWayGallery();
			chart.Extensions.Add(mine);
			// Searches gallery numbers from one past Gantt until one maps to this gallery, failing
			// past 99. That number is its index 0, and the next number must give index 1.
			int first = (int)Gallery.Gantt + 1, index;
			while (chart.Extensions.GetGalleryByIndex(first, out index) != mine)
				Assert.True(++first < 100);
			chart.Extensions.GetGalleryByIndex(first + 1, out index);
			Assert.Equal(1, index);

			// Selecting the second number gives the Filled properties and 2 series per group from
			// index 1.
			chart.Gallery = (Gallery)(first + 1);
			Assert.Same(mine, chart.GalleryObj);
			Assert.Equal(GalleryProp.Filled, Properties(chart));
			Assert.Equal(2, chart.GetSeriesAttributes(null, 0, MultiFlag.UseDefaults).SeriesPerGroup());

			// Removing the selected gallery from Extensions puts the chart back on Lines and a
			// Line object.
			chart.Extensions.Remove(mine);
			Assert.Equal(Gallery.Lines, chart.Gallery);
			Assert.IsType<SysaVo.ChartFX.Internet.Server.GalleryObj.Line>(chart.GalleryObj);
		}

		/// <summary>
		/// Four series of six points, value 10+5s+i, so series 3 point 5 holds 30.
		/// </summary>
		static Chart Filled(Gallery gallery)
		{
			Chart chart = new Chart();
			chart.Gallery = gallery;
			chart.OpenData(COD.Values, 4, 6);
			for (int s = 0; s < 4; s++)
				for (int i = 0; i < 6; i++)
					chart.Values[s, i] = 10 + 5 * s + i;
			chart.CloseData(COD.Values);
			return chart;
		}

		// the galleries that stand on axes draw their labels left of the plot; Pie and Pyramid draw no axes
		[Theory]
		[InlineData(Gallery.Curve, true)]
		[InlineData(Gallery.Bubble, true)]
		[InlineData(Gallery.HighLow, true)]
		[InlineData(Gallery.Surface, true)]
		[InlineData(Gallery.Pie, false)]
		[InlineData(Gallery.Pyramid, false)]
		public void TheGalleriesOnAxesDrawTheirLabelsBesideThePlot(Gallery gallery, bool axes)
		{
			Chart chart = Filled(gallery);
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				bool ink = false;
				// Searches every plot row between x 2 and two pixels left of the plot for one
				// dark, mostly opaque pixel (alpha over 40, channel sum under 200), stopping at
				// the first one.
				for (int y = plot.Top; y < plot.Bottom && !ink; y++)
					for (int x = 2; x < plot.Left - 2 && !ink; x++)
					{
						Color c = bitmap.GetPixel(x, y);
						ink = c.A > 40 && c.R + c.G + c.B < 200;
					}
				Assert.Equal(axes, ink);
			}
		}

		[Fact]
		public void TheFinancialTooltipsNameEachValueAndARadarsLastPointHasItsOwn()
		{
			// the gallery's series: low, close, high
			string map = ImageMapTests.Html(SeriesPaintTests.WithValues(Gallery.HighLow, new double[] { 30 }, new double[] { 33 }, new double[] { 38 }));
			// Given low 30, close 33 and high 38, the tooltip lists High, Low and Close in that
			// order.
			Assert.Contains("High: 38.00\nLow: 30.00\nClose: 33.00", map);
			map = ImageMapTests.Html(SeriesPaintTests.WithValues(Gallery.Radar, new double[] { 10, 20, 30, 40 }));
			// The radar's last point, 40, gets a tooltip of its own.
			Assert.Contains(": 40.00\"", map);
		}

		static Color At(Bitmap bitmap, double x, double y, Rectangle plot)
		{
			// x and y are fractions of the plot's width and height, so 0.5, 0.5 is its centre.
			return bitmap.GetPixel(plot.Left + (int)(x * plot.Width), plot.Top + (int)(y * plot.Height));
		}

		[Fact]
		public void SeveralPiesEachGetACellOfThePlotOrStackedARingOfOnePie()
		{
			// each series is one whole slice of its point's colour
			Chart chart = SeriesPaintTests.WithValues(Gallery.Pie, new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 }, new double[] { 0, 0, 1 });
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				Color back = At(bitmap, 0.75, 0.75, plot);
				Assert.Equal(chart.WP.GetSeriesColor(0).ToArgb(), At(bitmap, 0.25, 0.25, plot).ToArgb());
				Assert.Equal(chart.WP.GetSeriesColor(1).ToArgb(), At(bitmap, 0.75, 0.25, plot).ToArgb());
				Assert.Equal(chart.WP.GetSeriesColor(2).ToArgb(), At(bitmap, 0.25, 0.75, plot).ToArgb());
				Assert.Equal(back.ToArgb(), At(bitmap, 0.5, 0.5, plot).ToArgb());
			}
			((Pie)chart.GalleryObj).Stacked = true;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				Rectangle plot = chart.WP.m_rcChart;
				// Stacked pies are rings sampled at 5r/6, r/2 and r/6 right of the centre for
				// series 0, 1 and 2, so series 0 is outermost.
				int r = plot.Height / 2;
				for (int s = 0; s < 3; s++)
					Assert.Equal(chart.WP.GetSeriesColor(s).ToArgb(), At(bitmap, 0.5 + (5 - 2 * s) * r / 6.0 / plot.Width, 0.5, plot).ToArgb());
			}
		}

		// a click in a doughnut's hole hits no slice, a click on its ring hits one, whatever the ring's thickness
		[Fact]
		public void ADoughnutsHitTestFindsTheRingItPaints()
		{
			Chart chart = SeriesPaintTests.WithValues(Gallery.Doughnut, new double[] { 10, 20, 30, 40 });
			IGalleryTypeHitTest pie = (Pie)chart.GalleryObj;
			((Pie)pie).DoughnutThickness = 20;
			chart.PaintImage(new Size(400, 300)).Dispose();
			Rectangle plot = chart.WP.m_rcChart;
			// A render context over the painted plot with series 0 selected, for calling HitTest
			// directly.
			RenderContext pm = new RenderContext(chart, true, false);
			pm.m_rcChart = plot;
			pm.SelectSeries(0);
			int x = plot.Left + plot.Width / 2, y = plot.Top + plot.Height / 2, r = plot.Height / 2;
			IUIObject uio = null;
			// With thickness 20, a point half the radius out falls in the hole and hits nothing,
			// while nine tenths out lies on the ring.
			Assert.False(pie.HitTest((int)Gallery.Doughnut, pm, x + r / 2, y, ref uio));
			Assert.True(pie.HitTest((int)Gallery.Doughnut, pm, x + r * 9 / 10, y, ref uio));
		}

		static int DarkPixels(Chart chart)
		{
			int dark = 0;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
				for (int x = 0; x < 400; x++)
					for (int y = 20; y < 280; y++)
					{
						Color c = bitmap.GetPixel(x, y);
						// Counts pixels with a channel sum under 150 in rows 20 to 279 across the
						// full width.
						dark += c.R + c.G + c.B < 150 ? 1 : 0;
					}
			return dark;
		}

		[Fact]
		public void APiesPointLabelsShowItsPercentages()
		{
			Chart chart = SeriesPaintTests.WithValues(Gallery.Pie, new double[] { 10, 20, 30, 40 });
			int without = DarkPixels(chart);
			chart.PointLabels = true;
			// Turning labels on must add more than 50 dark pixels, the printed percentages.
			Assert.True(DarkPixels(chart) > without + 50);
		}

		[Fact]
		public void APyramidsSlicesHaveAreasInProportionToTheirValues()
		{
			Chart chart = SeriesPaintTests.WithValues(Gallery.Pyramid, new double[] { 40, 30, 20, 10 });
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// from the apex down, slice n ends where the area above holds the share of the points up to n
				Rectangle plot = chart.WP.m_rcChart;
				// Cumulative shares 0.4, 0.7 and 0.9 of the total 100. The area from the apex
				// grows as the square of the depth, so slice ends sit at their square roots, such
				// as 0.632 for the first. Each slice is sampled midway between its ends.
				double[] ends = { 0, Math.Sqrt(0.4), Math.Sqrt(0.7), Math.Sqrt(0.9), 1 };
				for (int p = 0; p < 4; p++)
					Assert.Equal(chart.WP.GetSeriesColor(p).ToArgb(), At(bitmap, 0.5, (ends[p] + ends[p + 1]) / 2, plot).ToArgb());
				// Just below the plot, the last slice's colour must no longer be found.
				Assert.NotEqual(chart.WP.GetSeriesColor(3).ToArgb(), bitmap.GetPixel(plot.Left + plot.Width / 2, plot.Bottom + 3).ToArgb());
			}
		}

		// a border and a background in the Extensions markup become the chart's and frame its picture
		[Fact]
		public void ABorderAndABackgroundOfTheExtensionsMarkupFrameThePicture()
		{
			Chart chart = Filled(Gallery.Bar);
			ImageBorder border = new ImageBorder();
			border.Width = 8;
			border.Color = Color.DarkGreen;
			GradientBackground back = new GradientBackground();
			back.Color = Color.White;
			back.Color2 = Color.Navy;
			((IParserAccessor)chart.Extensions).AddParsedSubObject(border);
			((IParserAccessor)chart.Extensions).AddParsedSubObject(back);
			Assert.Same(border, chart.BorderObject);
			Assert.Same(back, chart.BackObject);

			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// Three pixels in from the left and right edges at mid-height lie inside the
				// 8-pixel border.
				Assert.Equal(Color.DarkGreen.ToArgb(), bitmap.GetPixel(3, 150).ToArgb());
				Assert.Equal(Color.DarkGreen.ToArgb(), bitmap.GetPixel(396, 150).ToArgb());
				// inside the border, the margin fades from white at the top to navy at the bottom
				Color top = bitmap.GetPixel(10, 11), bottom = bitmap.GetPixel(10, 288);
				// Inside the border, the top must be near white and the bottom dark with blue, as
				// the gradient runs from white to navy.
				Assert.True(top.R > 200 && bottom.R < 80 && bottom.B > 100, top + " " + bottom);
			}
		}

		// an object named by "type, assembly", or null where there is none to make
		[Fact]
		public void ATypeNameGivesItsObjectOrNull()
		{
			// Only a full "type, assembly" name gives an object; a name without its assembly, the
			// String type and an unknown assembly each give null.
			Assert.IsType<ImageBorder>(RenderHelpers.CreateInstanceFromTypeName("SysaVo.ChartFX.Borders.ImageBorder, " + typeof(ImageBorder).Assembly.GetName().Name));
			Assert.Null(RenderHelpers.CreateInstanceFromTypeName("SysaVo.ChartFX.Borders.ImageBorder"));
			Assert.Null(RenderHelpers.CreateInstanceFromTypeName("System.String, mscorlib"));
			Assert.Null(RenderHelpers.CreateInstanceFromTypeName("Some.Type, NoSuchAssembly"));
		}
	}
}
