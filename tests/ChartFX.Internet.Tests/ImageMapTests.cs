/*
 * Renders a two-series, three-point chart to HTML through RenderControl and checks the AREA tags
 * of its image map. The output tests also use SalesChart and Html. Map cuts the MAP element out of
 * the markup so the asserts see only its areas. The tests cover coordinates that stay inside the
 * picture, URL and HTML encoding of links, tags and axis labels, per-area link rewriting in
 * OnPaintProcessUrlX, the ToolTips switch and culture-independent axis values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// the image map gives each point and title with a link or tooltip an AREA with its coordinates, link and ALT text
	public class ImageMapTests
	{
		/// <summary>
		/// The values come from 10 + 5p + 20s, so series 0 holds 10, 15, 20 and series 1 holds 30,
		/// 35, 40. That makes South at point 2 (Mar) equal 40 and South at point 1 equal 35. The ID
		/// names the map, and the 320 by 200 pixel size bounds every coordinate.
		/// </summary>
		internal static Chart SalesChart()
		{
			Chart chart = new Chart();
			chart.ID = "Sales";
			chart.SeriesLegend[0] = "North";
			chart.SeriesLegend[1] = "South";
			chart.AxisX.Label[2] = "Mar";
			chart.Width = Unit.Pixel(320);
			chart.Height = Unit.Pixel(200);
			chart.OpenData(COD.Values, 2, 3);
			for (int s = 0; s < 2; s++)
				for (int p = 0; p < 3; p++)
					chart.Values[s, p] = 10 + 5 * p + 20 * s;
			chart.CloseData(COD.Values);
			return chart;
		}

		internal static string Html(Chart chart)
		{
			StringWriter html = new StringWriter();
			chart.RenderControl(new HtmlTextWriter(html));
			return html.ToString();
		}

		/// <summary>
		/// The markup must hold a MAP element: without one, IndexOf returns -1 and Substring
		/// throws. The closing tag is left out of the result.
		/// </summary>
		static string Map(string html)
		{
			int start = html.IndexOf("<MAP");
			return html.Substring(start, html.IndexOf("</MAP>") - start);
		}

		[Fact]
		public void PointsAndTitleGetAreasWithCoordsLinksAndTheirTooltips()
		{
			Chart chart = SalesChart();
			chart.Link.Url = "detail.aspx?p=%N";
			chart.Link.Target = "_blank";
			chart.Titles[0].Text = "Sales";
			chart.Titles[0].Link.Url = "about.aspx";
			string map = Map(Html(chart));

			// Group 2 takes the comma-separated coordinates of a rectangle or polygon, and group 3
			// the attributes that follow them.
			MatchCollection areas = Regex.Matches(map, "<AREA SHAPE=\"(RECT|POLY)\" COORDS=\"([-0-9,]+)\"\\s*([^>]*)/>");
			// Six bars plus the one linked title.
			Assert.Equal(7, areas.Count);
			foreach (Match area in areas)
			{
				string[] coords = area.Groups[2].Value.Split(',');
				for (int i = 0; i < coords.Length; i++)
				{
					int c = int.Parse(coords[i]);
					// Coordinates alternate x, y, so even positions must fit the 320 pixel width
					// and odd ones the 200 pixel height.
					Assert.InRange(c, 0, i % 2 == 0 ? 320 : 200);
				}
			}
			// South's Mar bar: %N became 2, and the tooltip joins series name, newline, label and
			// the value 40 at two decimals.
			Assert.Contains("HREF=\"detail.aspx?p=2\" TARGET=\"_blank\" ALT=\"South\nMar: 40.00\"", map);
			Assert.Contains("HREF=\"about.aspx\" ALT=\"Sales\"", map);
		}

		[Fact]
		public void ProcessUrlSeesEachLinkAndChangesItsUrl()
		{
			Chart chart = SalesChart();
			chart.Link.Url = "detail.aspx";
			List<string> seen = new List<string>();
			chart.OnPaintProcessUrlX += delegate(object sender, ProcessUrlEventArgs e)
			{
				if (e.HitType != HitType.Bar)
					return;
				seen.Add(e.Url);
				// The chart's URL set inside the handler applies to the area being written, so it
				// is set back to detail.aspx for every other bar. Only South's Mar bar gets
				// best.aspx.
				chart.Link.Url = e.Series == 1 && e.Point == 2 ? "best.aspx" : "detail.aspx";
			};
			string map = Map(Html(chart));
			Assert.Equal(6, seen.Count);
			Assert.Equal("detail.aspx", seen[0]);
			Assert.Single(Regex.Matches(map, "HREF=\"best.aspx\""));
			Assert.Equal(5, Regex.Matches(map, "HREF=\"detail.aspx\"").Count);
		}

		[Fact]
		public void StripeConstantLineAndAxisLabelsGetAreasWithTheirLinksAndToolTipsCanBeOff()
		{
			Chart chart = SalesChart();
			chart.AxisX.Label[1] = "A<B & C";
			chart.AxisX.Link.Url = "axis.aspx";
			ConstantLine line = new ConstantLine();
			line.Value = 30;
			line.Text = "Target";
			line.Link.Url = "target.aspx";
			chart.ConstantLines.Add(line);
			Stripe stripe = new Stripe();
			stripe.From = 12;
			stripe.To = 18;
			stripe.Link.Url = "stripe.aspx";
			chart.Stripes.Add(stripe);
			string map = Map(Html(chart));
			Assert.Contains("HREF=\"target.aspx\" ALT=\"Target\"", map);
			Assert.Contains("HREF=\"stripe.aspx\"", map);
			// The label is URL-encoded with lowercase hex and + for spaces. The & between query
			// parameters is written as &amp;.
			Assert.Contains("HREF=\"axis.aspx?Label=A%3cB+%26+C&amp;Value=1\"", map);
			Assert.Contains("ALT=\"South\nA&lt;B &amp; C: 35.00\"", map);

			chart.ToolTips = false;
			map = Map(Html(chart));
			Assert.DoesNotContain("ALT=", map);
			Assert.Contains("HREF=\"target.aspx\"", map);
		}

		[Fact]
		public void APointsTagGoesIntoItsLinkEncodedLikeTheOtherFields()
		{
			Chart chart = SalesChart();
			chart.Link.Url = "detail.aspx?t=%L";
			chart.Point[1, 2] = new PointAttributes();
			chart.Point[1, 2].Tag = "Tom & Jerry";
			Assert.Contains("HREF=\"detail.aspx?t=Tom+%26+Jerry\"", Map(Html(chart)));
		}

		[Fact]
		public void AnAxisLinksValueIsTheSameInEveryCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE writes 0.5 as 0,5. The finally restores the thread's culture so later tests
			// are not affected.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Chart chart = SalesChart();
				chart.AxisY.Min = 0;
				chart.AxisY.Max = 1;
				chart.AxisY.Step = 0.5;
				chart.AxisY.Link.Url = "axis.aspx";
				Assert.Contains("&amp;Value=0.5\"", Map(Html(chart)));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void NewlineFormatAloneTurnsLineBreaksIntoBr()
		{
			Assert.Equal("North<br>Mar", RenderHelpers.EncodeInfoString(CultureInfo.InvariantCulture, "North\r\nMar", GetInfoStringFlag.NewlineFormat));
		}
	}
}
