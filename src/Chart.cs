using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The chart control a page author puts on a page: it renders its data as an image with an image map,
	/// or as a client-side chart.
	/// </summary>
	[LicenseProvider(typeof(RegistryLicenseProvider))]
	[Designer(typeof(ChartDesigner))]
	[ToolboxData("<{0}:Chart runat=\"server\"></{0}:Chart>")]
	[ParseChildren(true), PersistChildren(false)]
	public class Chart : ChartCore
	{
		// the folder the client-side chart downloads its files from
		internal static string YB = "/ChartFX62/Download";
		// the version of the client-side chart, when its files cannot be read
		internal static readonly string YG = typeof(Chart).Assembly.GetName().Version.ToString();

		private bool showWizard = true;
		private string designTimeData;
		private FileMask fileMask;

		/// <summary>
		/// Creates a chart; it asks for its licence first.
		/// </summary>
		public Chart()
		{
			WL = (LicenseInfo)LicenseManager.Validate(typeof(Chart), this);
		}

		/// <summary>
		/// Raised when the border, the background or the gallery object changes.
		/// </summary>
		public event EventHandler AdornmentDirty;

		/// <summary>
		/// The border drawn around the chart; null gives the default border.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAdornment BorderObject
		{
			get { return XH.Adornment; }
			set { XH.Adornment = value; OnAdornmentDirty(); }
		}

		/// <summary>
		/// The object that paints the chart's background.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAdornment BackObject
		{
			get { return XH.BackAdornment; }
			set { XH.BackAdornment = value; OnAdornmentDirty(); }
		}

		internal bool ShouldSerializeBorderObject()
		{
			return XH.Adornment != null;
		}

		internal bool ShouldSerializeBackObject()
		{
			return XH.BackAdornment != null;
		}

		internal void OnAdornmentDirty()
		{
			if (AdornmentDirty != null)
				AdornmentDirty(this, EventArgs.Empty);
		}

		/// <summary>
		/// True until the designer's wizard has been run on a new chart.
		/// </summary>
		[DefaultValue(true), Browsable(false)]
		public bool ShowWizard
		{
			get { return showWizard; }
			set { showWizard = value; }
		}

		/// <summary>
		/// Data kept with the chart at design time only.
		/// </summary>
		[DefaultValue(null), Browsable(false)]
		public string DesignTimeData
		{
			get { return designTimeData; }
			set { designTimeData = value; }
		}

		/// <summary>
		/// What Export writes.
		/// </summary>
		[DefaultValue(typeof(FileMask), "0"), Browsable(false)]
		public FileMask FileMask
		{
			get { return fileMask; }
			set { fileMask = value; }
		}

		internal CultureInfo m_outputFormat
		{
			get { return WF; }
		}

		internal HttpRequest jh()
		{
			HttpContext context = Context;
			return context != null ? context.Request : null;
		}

		/// <summary>
		/// Saves the chart, or its picture, in the given format.
		/// </summary>
		public void Export(FileFormat format, Stream stream)
		{
			throw new NotImplementedException("Export: J1, J12");
		}

		/// <summary>
		/// Loads the chart from what Export wrote.
		/// </summary>
		public void Import(FileFormat format, Stream stream)
		{
			throw new NotImplementedException("Import: J12");
		}

		internal void GeneratePreview(OutputText output, object writer, bool bScript, bool bDesign, object info)
		{
			throw new NotImplementedException("design-time preview: J16");
		}
	}
}
