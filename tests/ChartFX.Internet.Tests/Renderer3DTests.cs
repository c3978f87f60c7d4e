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
				Color side = bitmap.GetPixel(66, 45), top = bitmap.GetPixel(45, 22);
				Assert.True(side.R < top.R && top.R < 255 && side.G == 0 && top.G == 0);
				foreach (Point outside in new[] { new Point(22, 20), new Point(40, 75), new Point(80, 45), new Point(15, 50) })
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(outside.X, outside.Y).ToArgb());
			}
		}
	}
}
