/*
 * Renders a 320x200 chart with ID Sales and a link through RenderControl, then checks the HTML.
 * The output must hold a MAP named after the ID, with one AREA per point linking to the URL. It
 * must also hold an IMG that uses the map and whose source is a PNG in a ChartFXTemp folder. The
 * PNG is then read from the system temp folder and must have no gAMA or cHRM chunk and decode at
 * the control's size.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a page's chart gives an IMG with its MAP, and the IMG's file is a PNG of the chart
	public class RenderTests
	{
		[Fact]
		public void RenderedChartGivesAnImgWithItsMapAndItsPngFile()
		{
			Chart chart = new Chart();
			chart.ID = "Sales";
			chart.Width = Unit.Pixel(320);
			chart.Height = Unit.Pixel(200);
			chart.OpenData(COD.Values, 1, 4);
			for (int p = 0; p < 4; p++)
				chart.Values[0, p] = 10 + 5 * p;
			chart.CloseData(COD.Values);
			chart.Link.Url = "detail.aspx";

			StringWriter html = new StringWriter();
			chart.RenderControl(new HtmlTextWriter(html));
			string text = html.ToString();

			Assert.Contains("<MAP NAME=\"Sales\">", text);
			// Four points give four areas, each carrying the chart's link, and the map closes
			// after them.
			Assert.Equal(4, Regex.Matches(text, "<AREA [^>]*HREF=\"detail.aspx").Count);
			Assert.True(text.IndexOf("</MAP>") > text.IndexOf("<AREA"));
			// Captures the folder and file name of the image source so the file can be found under
			// the temp path.
			Match img = Regex.Match(text, "<IMG SRC=\"[^\"]*/(ChartFXTemp)/([^\"/]+\\.png)\" width=\"320\" height=\"200\"\\s+usemap=\"#Sales\"");
			Assert.True(img.Success, text);

			byte[] png = File.ReadAllBytes(Path.Combine(Path.GetTempPath(), img.Groups[1].Value, img.Groups[2].Value));
			// Decoding the bytes as ASCII lets the chunk names be searched in the raw file.
			string chunks = Encoding.ASCII.GetString(png);
			Assert.DoesNotContain("gAMA", chunks);
			Assert.DoesNotContain("cHRM", chunks);
			using (Bitmap bitmap = new Bitmap(new MemoryStream(png)))
				Assert.Equal(new Size(320, 200), bitmap.Size);
		}
	}
}
