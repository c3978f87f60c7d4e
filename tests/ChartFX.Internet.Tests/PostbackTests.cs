/*
 * Drives the chart's postback handling through IPostBackEventHandler.RaisePostBackEvent with
 * argument strings such as those the image map emits. The tests use "P,series,point" for points,
 * "T,index" for titles and "S,index" for stripes, plus "R" to reset and "S," followed by Base64
 * chart XML to save. Clicks come back through the Click event as MouseEventArgsX, while reset and
 * save come through Personalized.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a click on an area posts back, and the chart's Click event gets the series, point and hit type;
	// the personalization arguments raise Personalized and reset the chart
	public class PostbackTests
	{
		/// <summary>
		/// Returns the arguments the Click handler saw, or null if Click was not raised; the
		/// handler is removed afterwards so calls don't stack handlers.
		/// </summary>
		static MouseEventArgsX Click(Chart chart, string argument)
		{
			MouseEventArgsX clicked = null;
			MouseEventHandlerX handler = delegate(object sender, MouseEventArgsX e) { clicked = e; };
			chart.Click += handler;
			((IPostBackEventHandler)chart).RaisePostBackEvent(argument);
			chart.Click -= handler;
			return clicked;
		}

		[Fact]
		public void AreaPostsBackAndTheClickGetsSeriesPointAndHitType()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.Link.HandlePostbackEvent = true;
			chart.Titles[0].Text = "Sales";
			chart.Titles[0].Link.HandlePostbackEvent = true;
			Page page = new Page();
			page.Controls.Add(chart);
			string html = ImageMapTests.Html(chart);

			// Captures each area's __doPostBack argument for the control named Sales; the quotes
			// around the arguments are HTML-encoded as &#39;.
			MatchCollection posts = Regex.Matches(html, "HREF=\"javascript:__doPostBack\\(&#39;Sales&#39;,&#39;([^&]*)&#39;\\)\"");
			// Seven postback links are expected, among them the point link P,1,2 and the title
			// link T,0.
			Assert.Equal(7, posts.Count);
			Assert.Contains("P,1,2", html);
			Assert.Contains("T,0", html);

			MouseEventArgsX e = Click(chart, "P,1,2");
			Assert.Equal(1, e.Series);
			Assert.Equal(2, e.Point);
			Assert.Equal(HitType.Bar, e.HitType);
			Assert.Equal(40.0, e.Value);

			e = Click(chart, "T,0");
			Assert.Equal(HitType.Title, e.HitType);
			// A title hit has no series or point, reported as -1, and its Object is the title
			// itself.
			Assert.Equal(-1, e.Series);
			Assert.Equal(-1, e.Point);
			Assert.Same(chart.Titles[0], e.Object);
		}

		[Fact]
		public void ResetArgumentRaisesPersonalizedAndResetsTheChart()
		{
			Chart chart = ImageMapTests.SalesChart();
			chart.PointLabels = true;
			// Starts at Save, so the assertion shows the handler ran and reported Reset.
			PersonalizedAction action = PersonalizedAction.Save;
			chart.Personalized += delegate(object sender, PersonalizedEventArgs e) { action = e.Action; };
			((IPostBackEventHandler)chart).RaisePostBackEvent("R");
			Assert.Equal(PersonalizedAction.Reset, action);
			Assert.False(chart.PointLabels);
		}

		[Fact]
		public void SaveArgumentHandsTheSentChartToTheHandlerAndLoadsIt()
		{
			// The sent chart differs only in PointLabels; its XML is what the page posts.
			Chart sent = ImageMapTests.SalesChart();
			sent.PointLabels = true;
			MemoryStream xml = new MemoryStream();
			sent.Export(FileFormat.XML, xml);
			byte[] data = xml.ToArray();

			Chart chart = ImageMapTests.SalesChart();
			byte[] stored = null;
			bool clicked = false;
			chart.Click += delegate { clicked = true; };
			chart.Personalized += delegate(object sender, PersonalizedEventArgs e)
			{
				Assert.Equal(PersonalizedAction.Save, e.Action);
				// Reads the whole stream handed to the handler, which must equal the posted bytes.
				stored = new BinaryReader(e.Stream).ReadBytes((int)e.Stream.Length);
			};
			((IPostBackEventHandler)chart).RaisePostBackEvent("S," + Convert.ToBase64String(data));
			// A save raises Personalized but not Click, and the chart then takes on the sent
			// settings.
			Assert.False(clicked);
			Assert.Equal(data, stored);
			Assert.True(chart.PointLabels);
		}

		[Fact]
		public void ClickOnAnElementThatIsGoneHasNoObjectAndAStripeIndexIsAClick()
		{
			Chart chart = ImageMapTests.SalesChart();
			// There is no title at index 3, so the click has no hit type and no object.
			MouseEventArgsX e = Click(chart, "T,3");
			Assert.Equal(-1, e.Series);
			Assert.Equal(-1, e.Point);
			Assert.Equal(HitType.None, e.HitType);
			Assert.Null(e.Object);

			Stripe stripe = new Stripe();
			chart.Stripes.Add(stripe);
			bool personalized = false;
			chart.Personalized += delegate { personalized = true; };
			// With a stripe at index 0, "S,0" is a click on that stripe, not a save.
			e = Click(chart, "S,0");
			Assert.False(personalized);
			Assert.Same(stripe, e.Object);
			Assert.Equal(HitType.Stripe, e.HitType);
		}
	}
}
