/*
 * Renders the shared sales chart through several RenderFormat values and checks the markup and the
 * file each writer leaves behind. The picture writers emit an IMG whose file the test opens from
 * the temp ChartFXTemp folder through TempFile. The client writers emit an OBJECT tag carrying the
 * chart as base64 XML in an EmbeddedData parameter. With ScriptWrapper on, the markup moves into a
 * .js file of document.write calls, and the page only loads that file and calls a function named
 * after the chart's ID.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the chosen writer's tag and file: a JPEG picture with its IMG, the client charts' OBJECT tags with their data
	public class OutputTests
	{
		/// <summary>
		/// Keeps only the file name after the last slash of the URL and looks it up in ChartFXTemp
		/// under the system temp path, where these tests expect the writers' files.
		/// </summary>
		static string TempFile(string url)
		{
			return Path.Combine(Path.GetTempPath(), "ChartFXTemp", url.Substring(url.LastIndexOf('/') + 1));
		}

		[Fact]
		public void JpegWriterGivesAJpegFileAndItsImg()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.RenderFormat = "jpeg";
			chart.ImageQuality = 90;
			string html = ImageMapTests.Html(chart);

			// Width and height come from the chart's 320 by 200 pixel size, and usemap comes from
			// its ID.
			Match img = Regex.Match(html, "<IMG SRC=\"([^\"]+\\.jpg)\" width=\"320\" height=\"200\"\\s+usemap=\"#Sales\"");
			Assert.True(img.Success, html);
			Assert.Contains("<MAP NAME=\"Sales\">", html);
			using (Bitmap bitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(TempFile(img.Groups[1].Value)))))
			{
				// Decoding the file and comparing RawFormat shows the bytes are JPEG, not only the
				// extension.
				Assert.Equal(ImageFormat.Jpeg.Guid, bitmap.RawFormat.Guid);
				Assert.Equal(new Size(320, 200), bitmap.Size);
			}
		}

		/// <summary>
		/// Renders the chart again at the given quality and returns the byte length of the JPEG
		/// file its IMG points to.
		/// </summary>
		static long JpegLength(Chart chart, int quality)
		{
			chart.ImageQuality = quality;
			Match img = Regex.Match(ImageMapTests.Html(chart), "<IMG SRC=\"([^\"]+\\.jpg)\"");
			return new FileInfo(TempFile(img.Groups[1].Value)).Length;
		}

		[Fact]
		public void ImageQualityReachesTheJpegEncoderAndAutoIsPngOutsideABrowser()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.RenderFormat = "jpeg";
			Assert.True(JpegLength(chart, 5) < JpegLength(chart, 100));
			// The setter itself rejects 101, before any rendering.
			Assert.Throws<ArgumentOutOfRangeException>(() => chart.ImageQuality = 101);

			chart.RenderFormat = "auto";
			Assert.Matches("<IMG SRC=\"[^\"]+\\.png\"", ImageMapTests.Html(chart));
		}

		[Fact]
		public void ActiveXWriterGivesTheObjectTagWithTheDataParams()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.RenderFormat = "activex";
			string html = ImageMapTests.Html(chart);

			Assert.Contains("<object id=\"Sales\" classid=\"CLSID:80017034-d4f8-410d-9b03-0e713c34cead\" width=\"320\" height=\"200\" CODEBASE=\"/ChartFX62/Download/ChartFX.ComIEClient.Core.cab#Version=", html);
			Match data = Regex.Match(html, "<PARAM NAME=\"EmbeddedData\" VALUE=\"([^\"]+)\">");
			Assert.True(data.Success, html);
			Assert.Contains("<PARAM NAME=\"DownloadPath\" VALUE=\"/ChartFX62/Download\" >", html);
			Assert.DoesNotContain("<IMG", html);

			// the data is the chart's XML: it loads into another chart
			Chart client = new Chart();
			// The base64 parameter decodes to XML that Import reads back, and South's Mar value 40
			// survives the round trip.
			client.Import(SysaVo.ChartFX.Internet.Server.FileFormat.XML, new MemoryStream(Convert.FromBase64String(data.Groups[1].Value)));
			Assert.Equal(40.0, client.Values[1, 2]);
		}

		[Fact]
		public void ScriptWrapperPutsTheNetObjectTagIntoAScriptFile()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.RenderFormat = ".NET";
			chart.ScriptWrapper = true;
			string html = ImageMapTests.Html(chart);

			Assert.DoesNotContain("<object", html);
			Match script = Regex.Match(html, "<script src=\"/ChartFXTemp/([^\"/]+\\.js)\"></script>");
			Assert.True(script.Success, html);
			// The function name is cfx_replace followed by the chart ID, so charts with different
			// IDs get different functions.
			Assert.Contains("<script>cfx_replaceSales();</script>", html);
			string js = File.ReadAllText(TempFile(script.Groups[1].Value));
			Assert.StartsWith("function cfx_replaceSales() {", js);
			Assert.Contains("document.write('<object id=\"Sales\" classid=\"/ChartFX62/Download/ChartFX.Internet.Client.dll#SysaVo.ChartFX.Internet.Client.Chart\" width=\"320\" height=\"200\">');", js);
			Assert.Contains("document.write('<PARAM NAME=\"EmbeddedData\" VALUE=\"", js);

			// An unknown format throws and the previous one stays. The stored value is lowercased,
			// so ".NET" reads back as ".net".
			Assert.Throws<ArgumentException>(() => chart.RenderFormat = "tiff");
			Assert.Equal(".net", chart.RenderFormat);
		}

		[Fact]
		public void ScriptWrapperAroundAPngClosesTheDocumentWriteOfItsImg()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.ScriptWrapper = true;
			Match script = Regex.Match(ImageMapTests.Html(chart), "<script src=\"/ChartFXTemp/([^\"/]+\\.js)\"></script>");
			string js = File.ReadAllText(TempFile(script.Groups[1].Value));
			// The file must be exactly the function line, one document.write of the IMG and the
			// closing brace, with either line ending. [^']* requires that no single quote appears
			// unescaped inside the written tag.
			Assert.Matches("^function cfx_replaceSales\\(\\) \\{\r?\ndocument\\.write\\('<IMG SRC=\"[^\"']+\\.png\"[^']*>'\\);\r?\n\\}\r?\n$", js);
		}

		[Fact]
		public void ScriptWrapperEscapesQuotesBackslashesAndLineBreaksOfTheMarkup()
		{
			// The wrapper is built by hand around the image writer, without a chart, so the raw
			// text written through OutputText is what gets escaped.
			IOutputWriter wrapper = new ScriptWrapperWriter(new ImageOutputWriter());
			OutputInfo info = new OutputInfo();
			info.sID = "Sales";
			info.chartServer = new ChartServer();
			StringWriter page = new StringWriter();
			wrapper.StartStream(null, new TextWriterOutput(page), info);
			((OutputText)wrapper).WriteLine("<IMG ALT=\"Bob's\r\nC:\\tmp\">");
			// The script file is read only after EndStream, and its name is taken from the markup
			// written to the page.
			wrapper.EndStream(null, new TextWriterOutput(page), info);
			string js = File.ReadAllText(TempFile(Regex.Match(page.ToString(), "[^\"/]+\\.js").Value));
			// Inside the single-quoted JavaScript string, the apostrophe becomes \', CR LF becomes
			// \r\n and the backslash is doubled.
			Assert.Contains("document.write('<IMG ALT=\"Bob\\'s\\r\\nC:\\\\tmp\">');", js);
		}
	}
}
