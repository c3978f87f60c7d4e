using System;
using System.Drawing;
using System.IO;
using System.Web;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a licence file beside the application changes the licence of every chart created meanwhile: no other test runs then
	[CollectionDefinition("Licence file", DisableParallelization = true)]
	public class LicenceFileCollection
	{
	}

	// the licence a chart gets from the key beside the application, the fingerprints a key is bound to, and the
	// DevStudio promo
	[Collection("Licence file")]
	public class LicenceTests
	{
		/// <summary>
		/// A fixed size lets the pixel checks below use absolute positions and halves of the
		/// picture.
		/// </summary>
		const int Width = 400, Height = 300;

		/// <summary>
		/// The licence key is looked for beside the application, so the tests write it into the
		/// test run's own base directory.
		/// </summary>
		static readonly string KeyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChartFX.Internet.Lic");

		/// <summary>
		/// This gives one series of four values. When the chart is drawn normally, the tests expect
		/// its bars to span more than half the picture height.
		/// </summary>
		static Chart BarChart()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Bar;
			double[] values = { 12, 87, 45, 60 };
			chart.OpenData(COD.Values, 1, values.Length);
			for (int i = 0; i < values.Length; i++)
				chart.Values[0, i] = values[i];
			chart.CloseData(COD.Values);
			return chart;
		}

		// a chart created while the key file holds that key (header lines, a blank line, the key)
		static Chart ChartWithKeyFile(string key)
		{
			// The chart reads the key when it is created, so the file must exist before BarChart
			// runs. The finally block deletes it even if creation throws, so no later test sees
			// the key.
			File.WriteAllText(KeyFile, "ChartFX.Internet licence\r\n\r\n" + key + "\r\n");
			try
			{
				return BarChart();
			}
			finally
			{
				File.Delete(KeyFile);
			}
		}

		/// <summary>
		/// Ink means fairly opaque and dark. Black text (sum 0) passes and a white background (sum
		/// 765) fails.
		/// </summary>
		static bool IsInk(Color c)
		{
			return c.A > 40 && c.R + c.G + c.B < 400;
		}

		// the rectangle that holds the pixels of the area that pass the test, or Empty
		static Rectangle Bounds(Bitmap bitmap, Rectangle area, Func<Color, bool> test)
		{
			// The bounds start inverted, so if no pixel passes the test, left stays greater than
			// right.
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
			// Right and bottom hold the last matching pixel, hence the +1. A single match at (5,7)
			// gives a 1x1 rectangle at 5,7.
			return left > right ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		[Theory]
		[InlineData("not a licence key")]
		[InlineData("Serial=CFX-0001\r\nExpires=2099-12-31\r\nEdition=DSN=Forged\r\nSignature=")]
		[InlineData("Serial=CFX-0001\r\nSignature=bm90IGEgc2lnbmF0dXJl")]
		public void AForgedKeyShowsTheLicenceMessageInsteadOfTheChart(string key)
		{
			// Only the third key ends with an empty signature, and 256 random bytes are appended
			// to it.
			if (key.EndsWith("Signature="))
			{
				// a signature of the right length that the maker did not make
				byte[] signature = new byte[256];
				// The fixed seed makes the forged signature the same on every run.
				new Random(17).NextBytes(signature);
				key += Convert.ToBase64String(signature);
			}
			Chart chart = ChartWithKeyFile(key);
			Assert.Equal(RenderFlags.BadKey, chart.WL.ExpirationEvent);
			string code;
			Assert.Equal("LicInvalid", chart.WP.GetLicenseStatus(chart.WL.ExpirationEvent, out code));

			// The 8-pixel margin keeps the chart's border out of the ink search.
			Rectangle inside = new Rectangle(8, 8, Width - 16, Height - 16);
			using (Bitmap bitmap = chart.PaintImage(new Size(Width, Height)))
			{
				// one line of text across the middle, and nothing of the chart (no axes, labels or bars)
				Rectangle ink = Bounds(bitmap, inside, IsInk);
				Assert.False(ink.IsEmpty);
				// Less than 30 pixels high and more than 150 wide means a single line of text.
				Assert.True(ink.Height < 30 && ink.Width > 150, ink.ToString());
				// The line's vertical centre must lie within 10 pixels of the picture's middle.
				Assert.InRange(ink.Top + ink.Height / 2, Height / 2 - 10, Height / 2 + 10);
				// Any strongly coloured pixel (red and blue differing by more than 60) would be
				// part of the chart, so none may appear.
				Assert.True(Bounds(bitmap, inside, c => c.A > 20 && Math.Abs(c.R - c.B) > 60).IsEmpty);
			}

			// the key is gone: the next chart is a trial again, and draws itself
			Chart trial = BarChart();
			Assert.Equal(RenderFlags.Trial, trial.WL.ExpirationEvent);
			// Once the key file is deleted, the chart draws normally again, with ink over more
			// than half the height.
			using (Bitmap bitmap = trial.PaintImage(new Size(Width, Height)))
				Assert.True(Bounds(bitmap, inside, IsInk).Height > Height / 2);
		}

		[Fact]
		public void AWebHostKeyMatchesItsOwnHostAndDomainOnly()
		{
			// The current context is replaced for this test and restored in finally, so other
			// tests see the one they had.
			HttpContext saved = HttpContext.Current;
			try
			{
				string machine = Environment.MachineName;
				HttpContext.Current = new HttpContext(new HttpRequest("", "http://example.com/charts/", ""), new HttpResponse(TextWriter.Null));
				Assert.Equal("W??" + machine + "?example.com?", SystemFingerprint.GetWebHostId());
				HttpContext.Current = new HttpContext(new HttpRequest("", "http://www.example.com/charts/", ""), new HttpResponse(TextWriter.Null));
				string id = SystemFingerprint.GetWebHostId();
				Assert.Equal("W??" + machine + "?example.com?", id);

				RenderFlags error = RenderFlags.Success;
				Assert.True(SystemFingerprint.CheckLicenseMatch(RenderFlags.WebHostLicense, id, ref error));
				// Host and domain are compared without regard to case.
				Assert.True(SystemFingerprint.CheckLicenseMatch(RenderFlags.WebHostLicense, "W??" + machine.ToLowerInvariant() + "?EXAMPLE.COM?", ref error));
				Assert.Equal(RenderFlags.Success, error);

				// the first token that differs is reported in bits 20 to 23
				Assert.False(SystemFingerprint.CheckLicenseMatch(RenderFlags.WebHostLicense, "W??" + machine + "?example.org?", ref error));
				Assert.Equal(2 << 20, (int)error);
				// The error is reset so the next expected value holds only the host mismatch.
				error = RenderFlags.Success;
				Assert.False(SystemFingerprint.CheckLicenseMatch(RenderFlags.WebHostLicense, "W??another-host?example.com?", ref error));
				Assert.Equal(1 << 20, (int)error);
			}
			finally
			{
				HttpContext.Current = saved;
			}
		}

		[Fact]
		public void AMachineKeyIsComparedWithThisMachinesId()
		{
			string id = SystemFingerprint.GetMachineId();
			// This is an id in the same '?'-separated shape as a machine id, made so that it does
			// not match this machine.
			const string other = "00:11:22:33:44:55??Other maker?Model?0000-0000?20000101?1234ABCD?";
			RenderFlags error = RenderFlags.Success;
			if (id == null)
			{
				// no id can be read here: a key passes unless it requires the fingerprint
				Assert.True(SystemFingerprint.CheckLicenseMatch(RenderFlags.Success, other, ref error));
				Assert.False(SystemFingerprint.CheckLicenseMatch(RenderFlags.RequireFingerprint, other, ref error));
				return;
			}
			Assert.True(SystemFingerprint.CheckLicenseMatch(RenderFlags.RequireFingerprint, id, ref error));
			Assert.False(SystemFingerprint.CheckLicenseMatch(RenderFlags.RequireFingerprint, other, ref error));
			Assert.NotEqual(RenderFlags.Success, error);
		}

		// the bars of the chart's series (blue)
		static bool IsBar(Color c)
		{
			// These are the series' blue bars; text and border ink fail this test because red is
			// not low enough.
			return c.A > 200 && c.B > 150 && c.R < 120;
		}

		// the chart attaches the promo when its licence's settings name a DevStudio product (DSN), and only then
		[Fact]
		public void TheDevStudioPromoDrawsItsMessageAndAPictureOfTheChartWhenTheLicenceNamesTheProduct()
		{
			Chart chart = BarChart();
			Rectangle all = new Rectangle(0, 0, Width, Height);
			// A DSU setting alone does not bring the promo: the plain chart still draws its
			// full-height bars.
			chart.WL.aoz = "DSU=www.contoso.example/studio/";
			using (Bitmap plain = chart.PaintImage(new Size(Width, Height)))
				Assert.True(Bounds(plain, all, IsBar).Height > Height / 2);

			chart.WL.aoz += ";DSN=Contoso Studio";
			using (Bitmap promo = chart.PaintImage(new Size(Width, Height)))
			{
				// Drawing the promo sets this image-map flag.
				Assert.Equal((ImgMap)16, chart.m_ImageMapFlags & (ImgMap)16);
				// the chart only as a small picture in the middle, the title above it, the message at the bottom
				Rectangle bars = Bounds(promo, all, IsBar);
				Assert.False(bars.IsEmpty);
				Assert.True(bars.Width < 160 && bars.Height < 100 && Math.Abs(bars.Left + bars.Width / 2 - Width / 2) < 20, bars.ToString());
				// The strip just above the small picture must hold ink: this is the title.
				Assert.False(Bounds(promo, Rectangle.FromLTRB(40, bars.Top - 30, Width - 40, bars.Top - 2), IsInk).IsEmpty);
				Rectangle message = Bounds(promo, Rectangle.FromLTRB(8, Height - 30, Width - 8, Height - 3), IsInk);
				Assert.True(message.Width > 150, message.ToString());
				// the whole border is still drawn around it
				Assert.True(IsInk(promo.GetPixel(Width - 1, Height / 2)) && IsInk(promo.GetPixel(Width / 2, Height - 1)));
			}
		}
	}
}
