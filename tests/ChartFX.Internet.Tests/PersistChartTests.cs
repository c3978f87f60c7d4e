/*
 * Round-trips a chart through Export and Import in XML, binary and template formats. The tests
 * check that settings, data, point attributes, conditions, links, gallery objects and the painted
 * picture come back. Customized builds a chart that differs from the defaults in many places.
 * Export writes a chart to bytes, Import loads bytes into a new Chart, and AssertSamePicture
 * compares the two charts' images. Further tests cover ResetToDefaults, importing over a
 * customized chart, the culture used for numbers, which types the reader creates, and streams that
 * are not charts.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the chart saved and loaded (Export / Import), and reset to its defaults
	public class PersistChartTests
	{
		/// <summary>
		/// Two series of four points with value 3 + 7s + 1.25p (series 1, point 3 gives 3 + 7 +
		/// 3.75 = 13.75), a title with angle brackets, and a half-transparent stripe color (alpha
		/// 128), so escaping and alpha are both exercised.
		/// </summary>
		static Chart Customized()
		{
			Chart chart = new Chart();
			// Values are written between OpenData and CloseData with the same COD flag, sized 2
			// series by 4 points.
			chart.OpenData(COD.Values, 2, 4);
			for (int s = 0; s < 2; s++)
				for (int p = 0; p < 4; p++)
					chart.Values[s, p] = 3 + 7 * s + p * 1.25;
			chart.CloseData(COD.Values);
			chart.Gallery = Gallery.Bar;
			chart.AxisY.Min = -5;
			chart.AxisY.Max = 40;
			chart.Titles[0].Text = "Sales <2026>";
			chart.Stripes[0].From = 10;
			chart.Stripes[0].To = 20;
			chart.Stripes[0].Color = Color.FromArgb(128, 255, 200, 0);
			chart.Chart3D = true;
			chart.View3D = true;
			chart.Engine3D.AngleX = 30;
			chart.Engine3D.AngleY = 45;
			return chart;
		}

		/// <summary>
		/// Returns the bytes rather than the stream, so the same export can be imported again or
		/// read as text.
		/// </summary>
		static byte[] Export(Chart chart, FileFormat format)
		{
			MemoryStream stream = new MemoryStream();
			chart.Export(format, stream);
			return stream.ToArray();
		}

		/// <summary>
		/// Always imports into a new Chart, so nothing from an earlier state can carry into what is
		/// compared.
		/// </summary>
		static Chart Import(byte[] bytes, FileFormat format)
		{
			Chart chart = new Chart();
			chart.Import(format, new MemoryStream(bytes));
			return chart;
		}

		/// <summary>
		/// Paints both charts at 300x200 and fails at the first differing pixel, naming its
		/// coordinates.
		/// </summary>
		static void AssertSamePicture(Chart expected, Chart actual)
		{
			using (Bitmap a = expected.PaintImage(new Size(300, 200)))
			using (Bitmap b = actual.PaintImage(new Size(300, 200)))
			{
				for (int y = 0; y < a.Height; y++)
					for (int x = 0; x < a.Width; x++)
						Assert.True(a.GetPixel(x, y) == b.GetPixel(x, y), "pixel " + x + "," + y + " differs");
			}
		}

		[Fact]
		public void ExportThenImportXmlGivesTheSameChartAndTheXmlLeavesDefaultsOut()
		{
			Chart chart = Customized();
			byte[] xml = Export(chart, FileFormat.XML);
			string text = Encoding.UTF8.GetString(xml);

			Chart loaded = Import(xml, FileFormat.XML);

			Assert.Equal(Gallery.Bar, loaded.Gallery);
			Assert.Equal(-5, loaded.AxisY.Min);
			Assert.Equal(40, loaded.AxisY.Max);
			Assert.Equal(1, loaded.Titles.Count);
			Assert.Equal("Sales <2026>", loaded.Titles[0].Text);
			Assert.Equal(1, loaded.Stripes.Count);
			Assert.Equal(10, loaded.Stripes[0].From);
			Assert.Equal(20, loaded.Stripes[0].To);
			Assert.Equal(Color.FromArgb(128, 255, 200, 0).ToArgb(), loaded.Stripes[0].Color.ToArgb());
			Assert.True(loaded.Chart3D);
			Assert.True(loaded.View3D);
			Assert.Equal(30, loaded.Engine3D.AngleX);
			Assert.Equal(45, loaded.Engine3D.AngleY);
			// m_ChartData holds the series and point counts; the values are then compared one by
			// one.
			Assert.Equal(2, loaded.m_ChartData.Series);
			Assert.Equal(4, loaded.m_ChartData.Points);
			for (int s = 0; s < 2; s++)
				for (int p = 0; p < 4; p++)
					Assert.Equal(chart.Values[s, p], loaded.Values[s, p]);
			AssertSamePicture(chart, loaded);

			// Element names are upper case, and the title's angle brackets are written as
			// entities.
			Assert.Contains("<GALLERY>Bar</GALLERY>", text);
			Assert.Contains("<TEXT>Sales &lt;2026&gt;</TEXT>", text);
			// Settings left at their defaults are not written: no inside color, point labels,
			// perspective or shadow element appears.
			Assert.DoesNotContain("<INSIDECOLOR>", text);
			Assert.DoesNotContain("<POINTLABELS>", text);
			Assert.DoesNotContain("<PERSPECTIVE>", text);
			Assert.DoesNotContain("<SHADOW>", text);
		}

		[Fact]
		public void ResetGivesANewChartsSettingsAndPicture()
		{
			Chart chart = Customized();
			chart.PointLabels = true;
			chart.InsideColor = Color.Yellow;

			chart.ResetToDefaults();

			// A new Chart supplies the defaults; equal XML exports also cover every setting not
			// asserted one by one.
			Chart fresh = new Chart();
			Assert.Equal(fresh.Gallery, chart.Gallery);
			Assert.Equal(fresh.AxisY.Min, chart.AxisY.Min);
			Assert.Equal(fresh.AxisY.Max, chart.AxisY.Max);
			Assert.Equal(0, chart.Titles.Count);
			Assert.Equal(0, chart.Stripes.Count);
			Assert.False(chart.Chart3D);
			Assert.False(chart.View3D);
			Assert.False(chart.PointLabels);
			Assert.Equal(Color.White, chart.InsideColor);
			Assert.Equal(fresh.Engine3D.AngleX, chart.Engine3D.AngleX);
			Assert.Equal(0, chart.m_ChartData.Series);
			Assert.Equal(Encoding.UTF8.GetString(Export(fresh, FileFormat.XML)), Encoding.UTF8.GetString(Export(chart, FileFormat.XML)));
		}

		[Fact]
		public void BinaryRoundTripGivesTheSameChart()
		{
			Chart chart = Customized();
			chart.FileMask |= FileMask.DontUseDllAttributes;
			byte[] bytes = Export(chart, FileFormat.Binary);

			// The binary stream starts with the four ASCII bytes "CFXB".
			Assert.Equal("CFXB", Encoding.ASCII.GetString(bytes, 0, 4));
			Chart loaded = Import(bytes, FileFormat.Binary);
			Assert.Equal(Gallery.Bar, loaded.Gallery);
			Assert.Equal("Sales <2026>", loaded.Titles[0].Text);
			Assert.Equal(chart.Values[1, 3], loaded.Values[1, 3]);
			AssertSamePicture(chart, loaded);
		}

		[Fact]
		public void ImportReplacesWhatTheChartHadAndLeavesNothingBehind()
		{
			// The target holds a second title, point labels and a custom label format, and the XML
			// comes from a new chart, so each of these must be cleared rather than kept.
			Chart target = Customized();
			target.Titles[1].Text = "Second";
			target.PointLabels = true;
			target.AxisY.LabelsFormat.CustomFormat = "0.000";
			byte[] xml = Export(new Chart(), FileFormat.XML);

			target.Import(FileFormat.XML, new MemoryStream(xml));

			Assert.Equal(0, target.Titles.Count);
			Assert.Equal(0, target.Stripes.Count);
			Assert.False(target.PointLabels);
			// Lines and a Y maximum of 100 are what the exported new chart carries.
			Assert.Equal(Gallery.Lines, target.Gallery);
			Assert.Equal(100, target.AxisY.Max);
			Assert.Equal(0, target.m_ChartData.Series);
			// The label format is checked through its output for 1.5, which must match a new
			// chart's output.
			Assert.Equal(new Chart().AxisY.LabelsFormat.FormatNumber(1.5), target.AxisY.LabelsFormat.FormatNumber(1.5));
		}

		// a border of the page's own, and a class that is not made for the chart
		public class PageBorder : SysaVo.ChartFX.Borders.ImageBorder
		{
		}

		/// <summary>
		/// Made counts constructor calls, so it stays at zero only if the reader never creates a
		/// Probe.
		/// </summary>
		public class Probe
		{
			public static int Made;
			public Probe() { Made++; }
		}

		[Fact]
		public void TheReaderCreatesOnlyTypesMadeForTheChart()
		{
			Chart chart = new Chart();
			chart.BorderObject = new PageBorder();
			// A border subclass declared by the page is written and read back as the same type.
			Assert.IsType<PageBorder>(Import(Export(chart, FileFormat.XML), FileFormat.XML).BorderObject);

			// An _ADORNMENT element naming Probe's type and assembly; importing it must not
			// construct a Probe.
			string xml = "<ChartFX><_ADORNMENT type=\"" + typeof(Probe) + "\" assembly=\"" + typeof(Probe).Assembly.GetName().Name + "\"/></ChartFX>";
			Import(Encoding.UTF8.GetBytes(xml), FileFormat.XML);
			Assert.Equal(0, Probe.Made);
		}

		[Fact]
		public void NumbersAreWrittenAndReadInvariantWhateverTheThreadsCulture()
		{
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			try
			{
				// German culture uses a comma as the decimal separator, so a culture-dependent
				// writer would emit "12,25"; the culture is restored in finally for the other
				// tests.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Chart chart = new Chart();
				chart.AxisY.Min = 1.5;
				chart.AxisY.Max = 12.25;
				byte[] xml = Export(chart, FileFormat.XML);
				// The maximum is written with a period whatever the thread's culture.
				Assert.Contains("<MAX>12.25</MAX>", Encoding.UTF8.GetString(xml));

				Chart loaded = Import(xml, FileFormat.XML);
				Assert.Equal(1.5, loaded.AxisY.Min);
				Assert.Equal(12.25, loaded.AxisY.Max);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		[Fact]
		public void PointAttributesConditionsAndLinksComeBack()
		{
			Chart chart = new Chart();
			chart.Point[1, 2].Color = Color.Red;
			ConditionalAttributes condition = chart.ConditionalAttributes[0];
			condition.Color = Color.Blue;
			condition.Condition.From = 5;
			condition.Condition.To = 8;
			// The ampersands in the query string must survive XML escaping and come back
			// unchanged.
			chart.Link.Url = "http://example.com/?a=1&b=2";

			Chart loaded = Import(Export(chart, FileFormat.XML), FileFormat.XML);

			Assert.Equal(Color.Red.ToArgb(), loaded.Point[1, 2].Color.ToArgb());
			Assert.Equal(1, loaded.ConditionalAttributes.Count);
			Assert.Equal(Color.Blue.ToArgb(), loaded.ConditionalAttributes[0].Color.ToArgb());
			Assert.Equal(5, loaded.ConditionalAttributes[0].Condition.From);
			Assert.Equal(8, loaded.ConditionalAttributes[0].Condition.To);
			Assert.Equal("http://example.com/?a=1&b=2", loaded.Link.Url);
		}

		// a chart that has loaded a file goes on like a new one: a condition set after its data is applied when painted
		[Fact]
		public void AnImportedChartPaintsWhatIsSetAfterwardsLikeANewChart()
		{
			Chart fresh = new Chart();
			Chart imported = Import(Export(new Chart(), FileFormat.XML), FileFormat.XML);
			// Both charts get the same gallery, data 10, 30, 50, 70 and a red condition from 35,
			// so equal pictures show the import leaves the chart in the state a new one has.
			foreach (Chart chart in new Chart[] { fresh, imported })
			{
				chart.Gallery = Gallery.Bar;
				chart.OpenData(COD.Values, 1, 4);
				for (int p = 0; p < 4; p++)
					chart.Values[0, p] = 20 * p + 10;
				chart.CloseData(COD.Values);
				chart.ConditionalAttributes[0].Color = Color.Red;
				chart.ConditionalAttributes[0].Condition.From = 35;
			}
			AssertSamePicture(fresh, imported);
		}

		[Fact]
		public void TheGallerysObjectKeepsItsOwnSettings()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Pie;
			// GalleryObj is cast to the pie object only after Gallery is set to Pie.
			SysaVo.ChartFX.Internet.Server.GalleryObj.Pie pie = (SysaVo.ChartFX.Internet.Server.GalleryObj.Pie)chart.GalleryObj;
			pie.SliceSeparation = 35;
			pie.DoughnutThickness = 70;

			Chart loaded = Import(Export(chart, FileFormat.XML), FileFormat.XML);

			SysaVo.ChartFX.Internet.Server.GalleryObj.Pie loadedPie = Assert.IsType<SysaVo.ChartFX.Internet.Server.GalleryObj.Pie>(loaded.GalleryObj);
			Assert.Equal(35, loadedPie.SliceSeparation);
			Assert.Equal(70, loadedPie.DoughnutThickness);
		}

		[Fact]
		public void TemplateLoadsTheSettingsAndKeepsTheData()
		{
			Chart source = Customized();
			// BinaryTemplate brings the settings but not the data: the target takes Bar yet keeps
			// its one series and its value 9.
			byte[] template = Export(source, FileFormat.BinaryTemplate);
			Chart target = new Chart();
			target.OpenData(COD.Values, 1, 2);
			target.Values[0, 0] = 4;
			target.Values[0, 1] = 9;
			target.CloseData(COD.Values);

			target.Import(FileFormat.BinaryTemplate, new MemoryStream(template));

			Assert.Equal(Gallery.Bar, target.Gallery);
			Assert.Equal(1, target.m_ChartData.Series);
			Assert.Equal(9, target.Values[0, 1]);
		}

		[Fact]
		public void SeriesLegendsAndAxisLabelsComeBackInTheTooltips()
		{
			foreach (FileFormat format in new FileFormat[] { FileFormat.XML, FileFormat.Binary })
			{
				Chart loaded = Import(Export(ImageMapTests.SalesChart(), format), format);
				// Both formats must keep the series legend and X label that the image map's ALT
				// text uses, here "South" and "Mar" for the value 40.00.
				Assert.Contains("ALT=\"South\nMar: 40.00\"", ImageMapTests.Html(loaded));
			}
		}

		[Fact]
		public void AStreamThatIsNotAChartIsRefused()
		{
			Chart chart = new Chart();
			byte[] other = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><OTHER/>");
			// XML and binary refuse a stream that is not a chart with ArgumentException, while the
			// Text format cannot be imported at all.
			Assert.Throws<ArgumentException>(() => chart.Import(FileFormat.XML, new MemoryStream(other)));
			Assert.Throws<ArgumentException>(() => chart.Import(FileFormat.Binary, new MemoryStream(other)));
			Assert.Throws<NotSupportedException>(() => chart.Import(FileFormat.Text, new MemoryStream(other)));
		}
	}
}
