using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore : IPersistable
	{
		/// <summary>
		/// The version of the chart's files: the newest settings every sub-object reads and writes.
		/// </summary>
		internal const int PersistVersion = 29;

		// the root element of the chart's XML
		internal const string PersistSignature = "ChartFX";

		// the first bytes of the binary form: the XML of the chart follows, after its length
		private static readonly byte[] BinarySignature = Encoding.ASCII.GetBytes("CFXB");

		/// <summary>
		/// The chart's settings and sub-objects: the extensions, the gallery and its object, the chart's own
		/// settings, the 3D view, the axes, the frame (its bars and border), the titles, stripes, constant lines,
		/// the data editor, the points' link, point and conditional attributes, and the data. Loading first puts
		/// the collections and the axes back to a new chart's; what the persister leaves out keeps its default.
		/// </summary>
		void IPersistable.Serialize(bool saving, IPersistBase p)
		{
			if (!saving)
				ClearForLoad(p.FileMask);

			p.Serialize("Extensions", m_Extensions, "ExtensionManager", ObjFlags.None);
			// Extensions come first so an Extensions gallery number resolves. The gallery is
			// selected before GalleryObj so that the object's settings load into the selected
			// object.
			Gallery gallery = (Gallery)p.Serialize("Gallery", m_GlobalAttributes.m_nGallery, DefaultGallery);
			if (!saving)
				SelectGallery(gallery);
			p.Serialize("GalleryObj", m_GlobalAttributes.m_pGalleryType, null, ObjFlags.None);

			bool chart3D = Chart3D;
			// Read into locals and applied after every sub-object has loaded.
			p.Serialize("Chart3D", ref chart3D, false);
			Color inside = insideColor;
			p.Serialize("InsideColor", ref inside, Color.White);
			Color back = BackColor;
			p.Serialize("BackColor", ref back, Color.Empty);
			p.Serialize("PointLabels", ref pointLabels, false);
			p.Serialize("Scrollable", ref scrollable, false);
			Font font = (Font)p.SerializeAsFont("Font", XA, ObjFlags.None);
			Chart chart = this as Chart;
			// A ChartCore that is not a Chart writes the defaults.
			bool showWizard = chart == null || chart.ShowWizard;
			string designTimeData = chart != null ? chart.DesignTimeData : null;
			p.Serialize("ShowWizard", ref showWizard, true);
			p.Serialize("DesignTimeData", ref designTimeData, null);

			p.Serialize("View", Engine3D, "Renderer3D", ObjFlags.None);
			p.Serialize("Axes", m_Axes, "AxisCollection", ObjFlags.NoElement);
			p.Serialize("Frame", XH, "ListFrame", ObjFlags.NoElement);
			p.Serialize("Titles", m_Titles, null, ObjFlags.Collection);
			p.Serialize("Stripes", m_Stripes, null, ObjFlags.Collection);
			p.Serialize("ConstantLines", m_ConstantLines, null, ObjFlags.Collection);
			p.Serialize("DataEditor", m_DataEditor, "DataEditor", ObjFlags.None);
			p.Serialize("Link", link, "Link", ObjFlags.None);
			// the conditions first: adding them recomputes the points' attributes
			p.Serialize("ConditionalAttributes", conditionalAttributes, null, ObjFlags.Collection);
			// Saving writes the field; loading goes through the Point property.
			p.Serialize("Point", saving ? m_PointAttributes : Point, null, ObjFlags.Collection);
			// With NoData the data and series legend are neither written nor read, and
			// ClearForLoad keeps the current data.
			if ((p.FileMask & NoData) == 0)
			{
				p.Serialize("ChartData", m_ChartData, "ChartData", ObjFlags.None);
				SerLeg.Serialize(saving, p, "SeriesLegend");
			}

			// Only loading continues: it applies the locals and recomputes the layout.
			if (saving)
				return;
			Chart3D = chart3D;
			InsideColor = inside;
			BackColor = back;
			// A file without a font gets a new default font.
			XA = font != null ? font : RenderHelpers.CreateDefaultFont();
			if (chart != null)
			{
				chart.ShowWizard = showWizard;
				chart.DesignTimeData = designTimeData;
			}
			// The axes were replaced in ClearForLoad, so they need WP again.
			RenderHelpers.SetDisplayInfoRecursive(m_Axes, WP);
			OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Scales | SetPropFlag.AllScales | SetPropFlag.DATA | SetPropFlag.Repaint);
		}

		// FileMask bit of the template form: the settings without the data
		internal const int NoData = 0x2000;

		// the collections and the data (unless the mask keeps it) emptied, and the axes put back to a new chart's
		// two with their defaults, before the settings are read
		private void ClearForLoad(int fileMask)
		{
			if ((fileMask & NoData) == 0)
				m_ChartData.ClearData(ClearDataFlag.ALL_AXES);
			if (m_Titles.Count != 0)
				m_Titles.Clear();
			if (m_Stripes.Count != 0)
				m_Stripes.Clear();
			if (m_ConstantLines.Count != 0)
				m_ConstantLines.Clear();
			if (conditionalAttributes.Count != 0)
				conditionalAttributes.Clear();
			if (m_PointAttributes != null)
				m_PointAttributes.Clear();
			if (m_Extensions.Count != 0)
				m_Extensions.Clear();
			// Only slots 0 and 2 are kept; the rest become null. The two kept axes are then read
			// back to their defaults with the same mask.
			Axis[] axes = new Axis[4];
			axes[0] = m_Axes.Axes[0];
			axes[2] = m_Axes.Axes[2];
			m_Axes.Axes = axes;
			DefaultPersister defaults = new DefaultPersister();
			defaults.FileVersion = PersistVersion;
			defaults.FileMask = fileMask;
			((IPersistable)axes[0]).Serialize(false, defaults);
			((IPersistable)axes[2]).Serialize(false, defaults);
		}

		/// <summary>
		/// Puts every setting of the chart back to a new chart's (DefaultPersister), and empties the data.
		/// The personalization's Reset calls it.
		/// </summary>
		internal void ResetToDefaults()
		{
			DefaultPersister defaults = new DefaultPersister();
			defaults.FileVersion = PersistVersion;
			((IPersistable)this).Serialize(false, defaults);
		}

		/// <summary>
		/// Writes the chart's settings (and data, unless the mask has NoData) as XML: what differs from the
		/// defaults. The mask goes to the sub-objects through IPersistBase.FileMask.
		/// </summary>
		internal void ExportXml(Stream stream, int fileMask)
		{
			// The invariant culture makes numbers read back the same whatever the server's
			// culture.
			XmlPersistWriter writer = new XmlPersistWriter(stream, CultureInfo.InvariantCulture);
			writer.FileVersion = PersistVersion;
			writer.FileMask = fileMask;
			writer.Start(this, PersistSignature, PersFlags.StronglyTyped, null);
			((IPersistable)this).Serialize(true, writer);
			writer.End();
		}

		/// <summary>
		/// Loads the chart from what ExportXml wrote; what the XML leaves out takes its default.
		/// </summary>
		internal void ImportXml(Stream stream, int fileMask)
		{
			XmlPersistReader reader = new XmlPersistReader(stream, CultureInfo.InvariantCulture);
			reader.FileVersion = PersistVersion;
			reader.FileMask = fileMask;
			// The handler lets the Extensions create the objects the XML names by type.
			if (!reader.Start(this, PersistSignature, PersFlags.StronglyTyped, new EventHandler(m_Extensions.HandleCreateSerializedObject)))
				throw new ArgumentException("The stream does not hold a chart.", "stream");
			((IPersistable)this).Serialize(false, reader);
			reader.End();
		}

		/// <summary>
		/// The binary form: a signature, the length of the chart's XML, then the XML.
		/// </summary>
		internal void ExportBinary(Stream stream, int fileMask)
		{
			// Written to memory first so that the length can precede the XML.
			MemoryStream xml = new MemoryStream();
			ExportXml(xml, fileMask);
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(BinarySignature);
			writer.Write((int)xml.Length);
			// GetBuffer can be longer than the data, so only Length bytes are written.
			writer.Write(xml.GetBuffer(), 0, (int)xml.Length);
			// The writer is not disposed, since disposing a BinaryWriter closes the caller's
			// stream.
			writer.Flush();
		}

		internal void ImportBinary(Stream stream, int fileMask)
		{
			BinaryReader reader = new BinaryReader(stream);
			byte[] signature = reader.ReadBytes(BinarySignature.Length);
			// A short stream or a wrong signature gives -1, and so does a negative stored length,
			// which throws below.
			int length = signature.Length == BinarySignature.Length && Encoding.ASCII.GetString(signature) == "CFXB" ? reader.ReadInt32() : -1;
			if (length < 0)
				throw new ArgumentException("The stream does not hold a chart.", "stream");
			ImportXml(new MemoryStream(reader.ReadBytes(length)), fileMask);
		}
	}
}
