using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using SysaVo.ChartFX.Internet.Server.Design;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// what the designer asks of the chart. Mono's ControlDesigner cannot be created (its constructor throws
	// NotImplementedException), so these go through the chart's members the way ChartDesigner calls them.
	public class DesignTests
	{
		static string Preview(Chart chart)
		{
			StringBuilderOutput r = new StringBuilderOutput(128, chart.Culture);
			chart.GeneratePreview(r, null, false, true, null);
			return r.ToString();
		}

		static string PreviewFile(string html)
		{
			// SRC holds a file URI; LocalPath turns it into a path on disk
			Match match = Regex.Match(html, "<IMG SRC=\"([^\"]+)\" width=\"(\\d+)\" height=\"(\\d+)\"");
			Assert.True(match.Success, html);
			return new Uri(match.Groups[1].Value).LocalPath;
		}

		[Fact]
		public void DesignTimeHtmlShowsThePictureOfTheChart()
		{
			Chart chart = new Chart();
			chart.Width = 320;
			chart.Height = 240;
			chart.Gallery = Gallery.Bar;
			chart.InsideColor = Color.Yellow;

			string html = Preview(chart);

			Assert.Contains("width=\"320\" height=\"240\"", html);
			string file = PreviewFile(html);
			using (Bitmap expected = chart.PaintImage(new Size(320, 240)))
			using (Bitmap shown = new Bitmap(file))
			{
				Assert.Equal(expected.Size, shown.Size);
				// every third pixel in each direction
				for (int y = 0; y < shown.Height; y += 3)
					for (int x = 0; x < shown.Width; x += 3)
						Assert.Equal(expected.GetPixel(x, y).ToArgb(), shown.GetPixel(x, y).ToArgb());
			}
		}

		[Fact]
		public void EachPreviewIsANewFileAndThePreviousOneIsRemoved()
		{
			Chart chart = new Chart();
			string first = PreviewFile(Preview(chart));
			string second = PreviewFile(Preview(chart));

			Assert.NotEqual(first, second);
			// making the second preview removes the first file
			Assert.False(File.Exists(first));
			Assert.True(File.Exists(second));
		}

		// the wizard's snapshot: Export(Binary) with every attribute, then a new chart made by its constructor
		// Imports it; the designer then compares each property that has a DefaultValue
		[Fact]
		public void TheWizardsSnapshotGivesBackEveryPropertyThatTheDesignerCompares()
		{
			Chart chart = new Chart();
			chart.Gallery = Gallery.Area;
			chart.PointLabels = true;
			chart.InsideColor = Color.Gainsboro;
			chart.Chart3D = true;
			chart.View3D = true;
			chart.ShowWizard = false;
			chart.DesignTimeData = "1;2;3";
			chart.FileMask |= FileMask.DontUseDllAttributes;
			MemoryStream ms = new MemoryStream();
			// exported before the wizard's edits below, so the snapshot must give back the values
			// from this point
			chart.Export(FileFormat.Binary, ms);
			Hashtable before = new Hashtable();
			foreach (PropertyDescriptor property in Compared(chart))
				before[property.Name] = property.GetValue(chart);

			// the wizard edits the live chart
			chart.Gallery = Gallery.Pie;
			chart.PointLabels = false;
			chart.ShowWizard = true;

			// built through reflection with the type's parameterless constructor, as the comment
			// above describes
			Chart snapshot = (Chart)chart.GetType().GetConstructor(new Type[0]).Invoke(new object[0]);
			ms.Seek(0, SeekOrigin.Begin);
			snapshot.Import(FileFormat.Binary, ms);

			// at least 6 properties compared, so the loop below cannot pass on an empty list
			Assert.True(before.Count >= 6);
			foreach (PropertyDescriptor property in Compared(snapshot))
				Assert.True(Equals(before[property.Name], property.GetValue(snapshot)), property.Name);
		}

		// a ChartDesigner without its (Mono-throwing) base constructor, for its methods that only read the chart
		static ChartDesigner Designer()
		{
			// no constructor runs, so every field keeps its default; only members that read the
			// chart are used on it
			return (ChartDesigner)FormatterServices.GetUninitializedObject(typeof(ChartDesigner));
		}

		// the Extensions block of the inner markup, as GetPersistInnerHtml writes it for the border
		static string BorderMarkup(Chart chart)
		{
			StringBuilder sb = new StringBuilder();
			typeof(ChartDesigner).GetMethod("PersistExtensions", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Designer(), new object[] { chart.BorderObject, chart.ShouldSerializeBorderObject(), null, sb, false });
			return sb.ToString();
		}

		[Fact]
		public void OnlyABorderOtherThanTheDefaultIsWrittenIntoTheMarkup()
		{
			Chart chart = new Chart();
			// the default border writes nothing into the markup
			Assert.Equal("", BorderMarkup(chart));

			DefaultBorder red = new DefaultBorder();
			red.Color = Color.Red;
			chart.BorderObject = red;
			Assert.Contains("<Extensions><SysaVo.ChartFX.Base.DefaultBorder Color=\"Red\">", BorderMarkup(chart));
		}

		// one element of the page's inner markup, as GetPersistInnerHtml reads it as XML and writes it back
		static string InnerMarkup(Chart chart, string xml)
		{
			ChartDesigner designer = Designer();
			// set by hand, since no constructor ran to set anything
			designer.tagPrefix = "chartfx:";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			StringBuilder sb = new StringBuilder();
			typeof(ChartDesigner).GetMethod("PersistData", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(designer, new object[] { doc.DocumentElement, chart, sb, 0, null });
			return sb.ToString();
		}

		[Fact]
		public void AValueIsWrittenBackIntoTheMarkupAsItWasRead()
		{
			Chart chart = new Chart();
			chart.Titles[0].Text = "Sales & \"costs\"";
			// the entities read from the XML are escaped again when written back
			Assert.Contains("<chartfx:TitleDockable Text=\"Sales &amp; &quot;costs&quot;\">",
				InnerMarkup(chart, "<Titles><TitleDockable Text=\"Sales &amp; &quot;costs&quot;\" /></Titles>"));
		}

		[Fact]
		public void ASubObjectWithTwoWrittenChildrenIsOpenedOnce()
		{
			Chart chart = new Chart();
			chart.AxisY.Grid.Color = Color.Red;
			chart.AxisY.MinorGrid.Color = Color.Blue;
			// AxisY is opened once around both children, with CRLF line ends as written
			Assert.Equal("\r\n<AxisY><Grid Color=\"Red\"></Grid>\r\n<MinorGrid Color=\"Blue\"></MinorGrid>\r\n</AxisY>\r\n",
				InnerMarkup(chart, "<AxisY><Grid Color=\"Red\" /><MinorGrid Color=\"Blue\" /></AxisY>"));
		}

		// PreFilterProperties replaces DataSource with the designer's binding expression, keeping the chart's attributes
		[Fact]
		public void TheDesignersDataSourceIsABrowsableBindingExpression()
		{
			Hashtable properties = new Hashtable();
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(new Chart()))
				properties[property.Name] = property;

			DesignerHelpers.ReplacePropertyDescriptor(Designer(), properties, "DataSource", null, true, null);

			PropertyDescriptor dataSource = (PropertyDescriptor)properties["DataSource"];
			Assert.Equal(typeof(string), dataSource.PropertyType);
			Assert.True(dataSource.IsBrowsable);
		}

		// the chart's own properties that the designer compares: those with a DefaultValue, but FileMask, which
		// the designer sets itself before the export
		static ArrayList Compared(Chart chart)
		{
			ArrayList list = new ArrayList();
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(chart))
			{
				// skipped: properties without a DefaultValue, read-only ones and FileMask
				if (property.Attributes[typeof(DefaultValueAttribute)] == null || property.IsReadOnly || property.Name == "FileMask")
					continue;
				// only properties whose component type is Chart or ChartCore
				if (property.ComponentType == typeof(Chart) || property.ComponentType == typeof(ChartCore))
					list.Add(property);
			}
			return list;
		}
	}
}
