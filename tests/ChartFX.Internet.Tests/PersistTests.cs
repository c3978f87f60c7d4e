/*
 * Tests the persistence layer on a Renderer3D directly, without a Chart. XmlPersistWriter writes
 * only the properties that differ from their defaults, and a DefaultPersister passed to
 * IPersistable.Serialize sets them back to their defaults.
 */
using System.Globalization;
using System.IO;
using System.Text;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	public class PersistTests
	{
		[Fact]
		public void XmlWriterWritesOnlyTheSettingsThatDifferFromTheirDefaults()
		{
			Renderer3D view = new Renderer3D();
			view.AngleX = 45;
			view.Shadow = Shadow.None;

			MemoryStream stream = new MemoryStream();
			// The call order is Start, Serialize, End; the object goes under the View3D element,
			// which appears upper-cased in the output.
			XmlPersistWriter writer = new XmlPersistWriter(stream, CultureInfo.InvariantCulture);
			writer.Start(view, "CFX", 0, null);
			writer.Serialize("View3D", view, null, ObjFlags.None);
			writer.End();
			string xml = Encoding.UTF8.GetString(stream.ToArray());

			Assert.Contains("<VIEW3D type=", xml);
			Assert.Contains("<ANGLEX>9</ANGLEX>", xml);
			Assert.Contains("<SHADOW>None</SHADOW>", xml);
			// AngleY, perspective and Show3DView keep their defaults and are left out.
			Assert.DoesNotContain("ANGLEY", xml);
			Assert.DoesNotContain("PERSPECTIVE", xml);
			Assert.DoesNotContain("SHOW3DVIEW", xml);
		}

		[Fact]
		public void DefaultPersisterResetsToTheDefaults()
		{
			Renderer3D view = new Renderer3D();
			view.AngleX = 45;
			view.AngleY = 60;
			view.Perspective = 20;
			view.Show3DView = true;
			view.Shadow = Shadow.None;

			((IPersistable)view).Serialize(false, new DefaultPersister());

			// A new Renderer3D supplies the default angles; after the reset, perspective is 0, the
			// 3D view is off and the shadow is Simple.
			Assert.Equal(new Renderer3D().AngleX, view.AngleX);
			Assert.Equal(new Renderer3D().AngleY, view.AngleY);
			Assert.Equal(0, view.Perspective);
			Assert.False(view.Show3DView);
			Assert.Equal(Shadow.Simple, view.Shadow);
		}
	}
}
