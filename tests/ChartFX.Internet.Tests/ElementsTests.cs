/*
 * Checks how titles, constant lines, stripes and the data editor ask for margins and how they
 * persist. A margin request is read from WP.PendingSetProps, masked to AllMargins, after it is
 * cleared before each change, so only the flag that this change raises is seen. Sizes come from
 * AdjustBounds or MeasureBounds with a graphics used only for measuring. Persistence is checked by
 * writing one object through XmlPersistWriter and searching the text for tags. The object is then
 * reset with Serialize(false, DefaultPersister) and compared with a new object's defaults.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	public class ElementsTests
	{
		/// <summary>
		/// Keeps only the margin bits of the pending flags, so other pending settings do not upset
		/// the comparisons.
		/// </summary>
		static SetPropFlag Sides(Chart chart)
		{
			return chart.WP.PendingSetProps & SetPropFlag.AllMargins;
		}

		static IGraphicsEx Measuring()
		{
			// A graphics on a 1 by 1 bitmap, used only to measure the text.
			return new GraphicsEx(Graphics.FromImage(new Bitmap(1, 1)));
		}

		static string Xml(string name, object obj)
		{
			// Start, Serialize and End run in this order on one writer, and the stream's bytes are
			// read back as UTF-8 text.
			MemoryStream stream = new MemoryStream();
			XmlPersistWriter writer = new XmlPersistWriter(stream, CultureInfo.InvariantCulture);
			writer.Start(obj, "CFX", 0, null);
			writer.Serialize(name, obj, null, ObjFlags.None);
			writer.End();
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		[Fact]
		public void TitleAsksForTheMarginOfItsSideAndTheMarginHoldsIt()
		{
			Chart chart = new Chart();
			// Cleared here so that the next assertion sees only the flag raised by setting the
			// text.
			chart.WP.PendingSetProps = SetPropFlag.None;
			TitleDockable title = chart.Titles[0];
			title.Text = "Sales";
			Assert.Equal(SetPropFlag.MarginTop, Sides(chart));

			chart.WP.PendingSetProps = SetPropFlag.None;
			// Moving the title to the right asks for the right margin instead of the top one.
			title.DockArea = DockArea.Right;
			Assert.Equal(SetPropFlag.Right, Sides(chart));

			TitleDockable bottom = new TitleDockable();
			bottom.Text = "Units";
			bottom.DockArea = DockArea.Bottom;
			chart.Titles.Add(bottom);

			Rectangle margins = Rectangle.Empty;
			// With one title docked right and one docked bottom, X and Y stay 0 while Width and
			// Height both grow.
			chart.Titles.AdjustBounds(SetPropFlag.AllMargins, ref margins, Measuring());
			Assert.Equal(0, margins.X);
			Assert.Equal(0, margins.Y);
			Assert.True(margins.Width > 0);
			Assert.True(margins.Height > 0);
		}

		[Fact]
		public void ConstantLineWithOutsideTextAsksForTheSideItsAlignmentAndAxisGiveIt()
		{
			Chart chart = new Chart();
			ConstantLine line = new ConstantLine();
			line.Value = 50;
			line.Text = "Target";
			chart.ConstantLines.Add(line);
			chart.WP.PendingSetProps = SetPropFlag.None;
			// Outside text with the default alignment asks for the left axis margin; Far alignment
			// asks for the right one.
			line.OutsideText = true;
			Assert.Equal(SetPropFlag.AxisLeft, Sides(chart));

			chart.WP.PendingSetProps = SetPropFlag.None;
			line.Alignment = StringAlignment.Far;
			Assert.Equal(SetPropFlag.AxisRight, Sides(chart));

			Rectangle margins = Rectangle.Empty;
			// The Far-aligned text widens Width by more than 4 and leaves X at 0.
			chart.ConstantLines.MeasureBounds(SetPropFlag.AllMargins, ref margins, Measuring());
			Assert.Equal(0, margins.X);
			Assert.True(margins.Width > 4);

			// on the X axis the text goes above or below the plot
			chart.WP.PendingSetProps = SetPropFlag.None;
			line.Axis = (AxisItem)2;
			Assert.Equal(SetPropFlag.AxisBottom, Sides(chart));

			// no text needs no margin
			line.ShowText = false;
			// With no text shown, the line computes no margin flags at all.
			Assert.Equal(SetPropFlag.None, line.ComputeSetPropFlags());
		}

		[Fact]
		public void StripesAddedOrInsertedKeepTheirPositionInTheirNames()
		{
			Chart chart = new Chart();
			Stripe a = new Stripe(), b = new Stripe(), c = new Stripe();
			chart.Stripes.Add(a);
			chart.Stripes.Add(b);
			// Names follow positions, not the order of adding: inserting c at 0 makes it Stripe0
			// and shifts a and b to Stripe1 and Stripe2.
			chart.Stripes.Insert(0, c);

			Assert.Equal("Stripe0", ((IUIObject)c).GetString(UIString.ElementName));
			Assert.Equal("Stripe1", ((IUIObject)a).GetString(UIString.ElementName));
			Assert.Equal("Stripe2", ((IUIObject)b).GetString(UIString.ElementName));
		}

		[Fact]
		public void TitleWritesOnlyItsNonDefaultSettingsAndResetsToItsDefaults()
		{
			TitleDockable title = new TitleDockable();
			title.Text = "Sales";
			title.DockArea = DockArea.Bottom;
			title.Gap = 3;

			// Only the three settings changed from their defaults are written; line gap,
			// alignment, back colour, flags and link stay out.
			string xml = Xml("Title", title);
			Assert.Contains("<TEXT>Sales</TEXT>", xml);
			Assert.Contains("<DOCKAREA>Bottom</DOCKAREA>", xml);
			Assert.Contains("<GAP>3</GAP>", xml);
			Assert.DoesNotContain("LINEGAP", xml);
			Assert.DoesNotContain("ALIGNMENT", xml);
			Assert.DoesNotContain("BACKCOLOR", xml);
			Assert.DoesNotContain("FLAGS", xml);
			Assert.DoesNotContain("<LINK", xml);

			((IPersistable)title).Serialize(false, new DefaultPersister());
			TitleDockable fresh = new TitleDockable();
			Assert.Equal(fresh.Text, title.Text);
			Assert.Equal(fresh.DockArea, title.DockArea);
			Assert.Equal(fresh.Gap, title.Gap);
			Assert.Equal(2, title.LineGap);
			Assert.True(title.DrawingArea);
			Assert.Equal(StringAlignment.Center, title.Alignment);
		}

		[Fact]
		public void StripeConstantLineAndDataEditorWriteTheirNonDefaultSettings()
		{
			Chart chart = new Chart();
			Stripe stripe = new Stripe();
			stripe.From = 10;
			stripe.To = 20;
			chart.Stripes.Add(stripe);
			string xml = Xml("Stripe", stripe);
			Assert.Contains("<FROM>10</FROM>", xml);
			Assert.Contains("<TO>20</TO>", xml);
			// The colour was left at its default, so no COLOR tag is written.
			Assert.DoesNotContain("<COLOR>", xml);

			ConstantLine line = new ConstantLine();
			line.Value = 7.5;
			line.Text = "Limit";
			line.Width = 3;
			chart.ConstantLines.Add(line);
			xml = Xml("ConstantLine", line);
			Assert.Contains("<VALUE>7.5</VALUE>", xml);
			Assert.Contains("<TEXT>Limit</TEXT>", xml);
			Assert.Contains("<WIDTH>3</WIDTH>", xml);
			Assert.DoesNotContain("<FLAGS>", xml);
			Assert.DoesNotContain("<AXIS>", xml);

			DataEditor editor = chart.DataEditor;
			editor.ShowHeader = false;
			editor.BackColorData = Color.Red;
			xml = Xml("DataEditor", editor);
			// A bool is written as False and a colour by its name, Red.
			Assert.Contains("<SHOWHEADER>False</SHOWHEADER>", xml);
			Assert.Contains("<BACKCOLORDATA>Red</BACKCOLORDATA>", xml);
			Assert.DoesNotContain("SHOWMARKERS", xml);

			((IPersistable)editor).Serialize(false, new DefaultPersister());
			Assert.True(editor.ShowHeader);
			Assert.False(editor.ShouldSerializeBackColorData());
		}
	}
}
