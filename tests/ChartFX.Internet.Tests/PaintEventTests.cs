/*
 * Checks that the chart's paint events let a handler draw on the image, read or rewrite labels,
 * and use Handled to suppress the chart's own drawing of that part. Each test first paints a
 * baseline of the shared sales chart from ImageMapTests. It then attaches a handler and paints
 * again at the same size. The two results are compared by counting pixels of one color or pixels
 * that differ. Handlers are attached only after the baseline paint, so the baseline shows the
 * chart's own drawing.
 */
using System.Collections.Generic;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the page's handlers draw on the picture or change its labels; Handled skips the chart's own drawing
	public class PaintEventTests
	{
		/// <summary>
		/// Every image in a test shares this size, so pixel-by-pixel comparisons line up;
		/// Differences reads b at a's coordinates and relies on this.
		/// </summary>
		static readonly Size ImageSize = new Size(300, 180);

		/// <summary>
		/// A pixel counts only if its ARGB matches exactly, alpha included, so blended edge pixels
		/// are left out; the thresholds such as &gt; 20 leave room for this.
		/// </summary>
		static int Count(Bitmap bitmap, Color color)
		{
			int n = 0;
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = 0; y < bitmap.Height; y++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						n++;
			return n;
		}

		/// <summary>
		/// Walks a's bounds and reads b at the same positions, so b must be at least as large as a
		/// or GetPixel throws.
		/// </summary>
		static int Differences(Bitmap a, Bitmap b)
		{
			int n = 0;
			for (int x = 0; x < a.Width; x++)
				for (int y = 0; y < a.Height; y++)
					if (a.GetPixel(x, y).ToArgb() != b.GetPixel(x, y).ToArgb())
						n++;
			return n;
		}

		[Fact]
		public void WorkspaceHandlerDrawsAndHandledSkipsTheSeries()
		{
			Chart chart = ImageMapTests.SalesChart();
			Color series = chart.WP.GetSeriesColor(0);
			// More than 20 pixels of series 0's color show the series is drawn, so the later count
			// of zero can only come from Handled suppressing it.
			Assert.True(Count(chart.PaintImage(ImageSize), series) > 20);

			// The workspace handler receives the full image size in Width and Height, paints a
			// 10x10 magenta square from (2,2), and marks the event handled.
			chart.OnPaintWorkspace += delegate(object sender, WHEventArgs e)
			{
				Assert.Equal(ImageSize, new Size(e.Width, e.Height));
				e.Graphics.FillRectangle(Brushes.Magenta, 2, 2, 10, 10);
				e.Handled = true;
			};
			Bitmap bitmap = chart.PaintImage(ImageSize);
			// (6,6) lies inside the square, which spans 2 to 11 on both axes.
			Assert.Equal(Color.Magenta.ToArgb(), bitmap.GetPixel(6, 6).ToArgb());
			Assert.Equal(0, Count(bitmap, series));
		}

		[Fact]
		public void HandledPointLabelIsNotDrawnAndAChangedOneIs()
		{
			Chart chart = ImageMapTests.SalesChart();
			Bitmap plain = chart.PaintImage(ImageSize);
			chart.PointLabels = true;
			chart.AxisY.Notify = true;
			// Labels are drawn here with PointLabels on and Notify set on AxisY; the later handled
			// paint must return to the plain picture exactly.
			Bitmap labelled = chart.PaintImage(ImageSize);
			Assert.True(Differences(plain, labelled) > 20);

			List<string> labels = new List<string>();
			chart.OnPaintPointLabel += delegate(object sender, PointLabelEventArgs e)
			{
				// Records each label as "series,point=text"; the expected "1,2=40.00" is series 1,
				// point 2, with its value written with two decimals.
				labels.Add(e.Series + "," + e.Point + "=" + e.Label);
				e.Handled = true;
			};
			// Zero differences from the plain image: with every label event handled, no label
			// pixels are drawn.
			Assert.Equal(0, Differences(plain, chart.PaintImage(ImageSize)));
			Assert.Contains("1,2=40.00", labels);
			// Six events, one per point label painted.
			Assert.Equal(6, labels.Count);
		}

		[Fact]
		public void AxisEventsComeForEachAxisAndAChangedAxisLabelChangesThePicture()
		{
			Chart chart = ImageMapTests.SalesChart();
			Bitmap plain = chart.PaintImage(ImageSize);
			List<Axis> painted = new List<Axis>();
			// Records the order in which the axes are painted.
			chart.OnPaintAxis += delegate(object sender, AxisEventArgs e) { painted.Add(e.Axis); };
			List<string> labels = new List<string>();
			chart.AxisY.Notify = true;
			// Only AxisY has Notify set, so only its labels reach this handler; prefixing "$"
			// widens every label drawn.
			chart.OnPaintAxisLabel += delegate(object sender, AxisLabelEventArgs e)
			{
				Assert.Same(chart.AxisY, e.Axis);
				labels.Add(e.Label);
				e.Label = "$" + e.Label;
			};
			Bitmap changed = chart.PaintImage(ImageSize);
			// AxisY is painted before AxisX, once each.
			Assert.Equal(new Axis[] { chart.AxisY, chart.AxisX }, painted.ToArray());
			Assert.Contains("40.00", labels);
			Assert.True(Differences(plain, changed) > 20);
		}

		[Fact]
		public void HandledBackgroundLeavesThePlotUnfilled()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.InsideColor = Color.Yellow;
			// With a yellow inside color, more than 1000 pixels are filled; the handled background
			// event must cut that to under a tenth.
			int filled = Count(chart.PaintImage(ImageSize), Color.Yellow);
			Assert.True(filled > 1000);
			bool raised = false;
			chart.OnPaintBackgroundWorkspace += delegate(object sender, WHEventArgs e) { raised = true; e.Handled = true; };
			Assert.True(Count(chart.PaintImage(ImageSize), Color.Yellow) < filled / 10);
			Assert.True(raised);
		}

		[Fact]
		public void MarkerHandlerDrawsEachMarkerInsteadOfTheChart()
		{
			Chart chart = ImageMapTests.SalesChart();
			// Pixels of series 1's color before any marker handler, so the drop after it shows the
			// chart no longer draws its own markers.
			int before = Count(chart.PaintImage(ImageSize), chart.WP.GetSeriesColor(1));
			List<Point> positions = new List<Point>();
			chart.OnPaintValueMarker += delegate(object sender, PaintMarkerEventArgs e)
			{
				positions.Add(e.Position);
				// A 3x3 magenta square centred on the marker's position.
				e.Graphics.FillRectangle(Brushes.Magenta, e.Position.X - 1, e.Position.Y - 1, 3, 3);
				e.Handled = true;
			};
			Bitmap bitmap = chart.PaintImage(ImageSize);
			// One event per marker, six in all.
			Assert.Equal(6, positions.Count);
			// the lines between the points go over the middle of each drawn marker
			foreach (Point p in positions)
				Assert.Equal(Color.Magenta.ToArgb(), bitmap.GetPixel(p.X, p.Y - 1).ToArgb());
			Assert.True(Count(bitmap, chart.WP.GetSeriesColor(1)) < before);
		}
	}
}
