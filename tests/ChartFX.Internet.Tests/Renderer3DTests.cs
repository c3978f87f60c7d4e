using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	public class Renderer3DTests
	{
		[Fact]
		public void CubeFacesLandWhereTheObliqueProjectionPutsThem()
		{
			Renderer3D renderer = Renderer3D.CreateDefault();
			renderer.Show3D = true;
			Point3D near = new Point3D { x = 20, y = 30, z = 0 };
			Point3D far = new Point3D { x = 60, y = 70, z = 20 };
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (IGraphicsEx gx = new GraphicsEx(Graphics.FromImage(bitmap)))
			{
				gx.FillRectangle(Brushes.White, 0, 0, 100, 100);
				renderer.BeginPaint(gx);
				renderer.SelectColor(gx, null, Color.Red, BorderEffect.None);
				renderer.Cube(gx, near, far, Brushes.Red, Pens.Black, null, Face.PAll, Flag3D.Nothing, 0, 0);
				renderer.EndPaint(gx);

				// front face at z = 0 as given; depth 20 shifts the back by 20 * 0.7071 = 14 right and up
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(40, 50).ToArgb());
				// The front spans x 20 to 60 and y 30 to 70, and the back x 34 to 74 and y 16 to
				// 56. So (66, 45) lies on the right side and (45, 22) on the top.
				Color side = bitmap.GetPixel(66, 45), top = bitmap.GetPixel(45, 22);
				// Side and top are darker shades of the red, with the side darker than the top.
				Assert.True(side.R < top.R && top.R < 255 && side.G == 0 && top.G == 0);
				// These lie left of the top, below the front, right of the side and left of the
				// front.
				foreach (Point outside in new[] { new Point(22, 20), new Point(40, 75), new Point(80, 45), new Point(15, 50) })
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(outside.X, outside.Y).ToArgb());
			}
		}

		// the pixels where two pictures differ
		static int Differences(Bitmap a, Bitmap b)
		{
			// Compares pixel by pixel, so both pictures must be the same size.
			int n = 0;
			for (int y = 0; y < a.Height; y++)
				for (int x = 0; x < a.Width; x++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						n++;
			return n;
		}

		// the turned view fits the bars into the plot; the angles and the perspective change the picture
		[Fact]
		public void TheTurnedViewFitsThePlotAndItsAnglesAndPerspectiveChangeIt()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			chart.OpenData(COD.Values, 2, 5);
			for (int i = 0; i < 5; i++)
			{
				chart.Values[0, i] = 10 + 5 * i;
				chart.Values[1, i] = 40 - 5 * i;
			}
			chart.CloseData(COD.Values);
			chart.Chart3D = true;
			chart.View3D = true;
			chart.Engine3D.AngleX = 30;
			chart.Engine3D.AngleY = 45;
			Size size = new Size(400, 300);
			using (Bitmap turned = chart.PaintImage(size))
			{
				Rectangle plot = chart.WP.m_rcChart;
				// Two pixels of margin allow for the bars' outlines.
				plot.Inflate(2, 2);
				for (int y = 0; y < size.Height; y++)
					for (int x = 0; x < size.Width; x++)
					{
						Color c = turned.GetPixel(x, y);
						// Pixels of strong blue or strong red count as bar ink, and each must lie
						// inside the plot.
						if (c.A > 200 && (c.B > 150 && c.R < 120 || c.R > 150 && c.G < 60))
							Assert.True(plot.Contains(x, y), x + "," + y + " " + plot);
					}
				chart.Engine3D.Perspective = 60;
				using (Bitmap perspective = chart.PaintImage(size))
				{
					// More than 500 changed pixels show that perspective and AngleY each change
					// the drawing.
					Assert.True(Differences(turned, perspective) > 500);
					chart.Engine3D.AngleY = 20;
					using (Bitmap turnedLess = chart.PaintImage(size))
						Assert.True(Differences(perspective, turnedLess) > 500);
				}
			}
		}

		// the turned view turns the axes with the bars: the grid moves with AngleY, and a bar of 12 reaches the grid line at 12
		[Fact]
		public void TheTurnedViewTurnsTheAxesWithTheBars()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			chart.OpenData(COD.Values, 1, 3);
			chart.Values[0, 0] = 12;
			chart.Values[0, 1] = 20;
			chart.Values[0, 2] = 6;
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 24;
			chart.AxisY.Step = 12;
			chart.AxisY.Gridlines = true;
			chart.AxisY.Grid.Color = Color.Red;
			chart.Chart3D = true;
			chart.View3D = true;
			chart.AngleX = 20;
			Point[] firstRed = new Point[2];
			for (int i = 0; i < 2; i++)
			{
				chart.AngleY = 30 + 30 * i;
				using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
				{
					int barX = -1, barTop = -1, gridAbove = -1;
					for (int y = 0; y < 300; y++)
						for (int x = 0; x < 400; x++)
						{
							Color c = bitmap.GetPixel(x, y);
							// The first strong red in scan order is the topmost grid pixel; it is
							// compared between the two AngleY values.
							if (c.R > 200 && c.G < 80 && firstRed[i].IsEmpty)
								firstRed[i] = new Point(x, y);
							// barX ends as the leftmost bar pixel in the whole picture.
							if (c.B > 150 && c.R < 120 && (barX < 0 || x < barX))
								barX = x;
						}
					// down the middle of the first bar: its top, and the grid line nearest above it
					for (int y = 0; y < 300 && barTop < 0; y++)
					{
						// The probe runs 20 pixels in from the bar's left edge.
						Color c = bitmap.GetPixel(barX + 20, y);
						if (c.R > 200 && c.G < 80)
							gridAbove = y;
						else if (c.B > 150 && c.R < 120)
							barTop = y;
					}
					// The grid line at 12 must sit 0 to 4 pixels above the top of the bar of 12.
					Assert.InRange(barTop - gridAbove, 0, 4);
				}
			}
			// The grid must move when AngleY goes from 30 to 60.
			Assert.NotEqual(firstRed[0], firstRed[1]);
		}

		// in the turned view each series of a surface is a row as deep as a 3D chart's: a flat sheet of five rows shows its depth
		[Fact]
		public void ASurfacesRowsGiveItDepthInTheTurnedView()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Surface;
			chart.OpenData(COD.Values, 5, 6);
			for (int s = 0; s < 5; s++)
				for (int p = 0; p < 6; p++)
					chart.Values[s, p] = 10;
			chart.CloseData(COD.Values);
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 20;
			chart.Chart3D = true;
			chart.View3D = true;
			chart.AngleX = 20;
			using (Bitmap bitmap = chart.PaintImage(new Size(400, 300)))
			{
				// Counts the surface's pixels down the middle column.
				int deep = 0;
				for (int y = 0; y < 300; y++)
				{
					Color c = bitmap.GetPixel(200, y);
					if (c.B > 150 && c.R < 120)
						deep++;
				}
				// five rows of 24 pixels seen from 20 degrees above (one row's 24 pixels would show 8)
				Assert.True(deep > 20, deep.ToString());
			}
		}

		// the rectangle of the pixels that are not white
		static Rectangle Drawn(Bitmap bitmap, Rectangle area)
		{
			// Returns Rectangle.Empty when nothing is drawn; right and bottom are exclusive.
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			for (int y = area.Top; y < area.Bottom; y++)
				for (int x = area.Left; x < area.Right; x++)
				{
					Color c = bitmap.GetPixel(x, y);
					if (c.A > 200 && (c.R < 230 || c.G < 230 || c.B < 230))
					{
						left = System.Math.Min(left, x);
						top = System.Math.Min(top, y);
						right = System.Math.Max(right, x);
						bottom = System.Math.Max(bottom, y);
					}
				}
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		// a 3D pie is tilted, the more so the larger AngleX of the turned view
		[Fact]
		public void AThreeDPieIsTiltedByTheViewsAngle()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Pie;
			chart.OpenData(COD.Values, 1, 4);
			for (int i = 0; i < 4; i++)
				chart.Values[0, i] = 10 + 5 * i;
			chart.CloseData(COD.Values);
			Size size = new Size(400, 300);
			// Only the area 20 pixels in from each edge of the picture is scanned.
			Rectangle inside = new Rectangle(20, 20, 360, 260);
			Rectangle flat, tilted, turned;
			using (Bitmap bitmap = chart.PaintImage(size))
				flat = Drawn(bitmap, inside);
			chart.Chart3D = true;
			using (Bitmap bitmap = chart.PaintImage(size))
				tilted = Drawn(bitmap, inside);
			chart.View3D = true;
			chart.Engine3D.AngleX = 60;
			using (Bitmap bitmap = chart.PaintImage(size))
				turned = Drawn(bitmap, inside);
			// Ratios in percent: the flat pie is round (95 to 105), the 3D one under 80, and at
			// AngleX 60 it is flatter still.
			Assert.InRange(flat.Height * 100 / flat.Width, 95, 105);
			Assert.True(tilted.Height * 100 / tilted.Width < 80, tilted.ToString());
			Assert.True(turned.Height * 100 / turned.Width < tilted.Height * 100 / tilted.Width, turned + " " + tilted);
		}
	}
}
