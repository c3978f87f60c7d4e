using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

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
	public class Chart : ChartCore, IPaintDCHost
	{
		// the folder the client-side chart downloads its files from
		internal static string YB = "/ChartFX62/Download";
		// the version of the client-side chart, when its files cannot be read
		internal static readonly string YG = typeof(Chart).Assembly.GetName().Version.ToString();

		const int DefaultWidth = 400;
		const int DefaultHeight = 300;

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

		internal HttpRequest jh()
		{
			HttpContext context = Context;
			return context != null ? context.Request : null;
		}

		/// <summary>
		/// Writes the chart's picture into a file of the web application and the tags that show it:
		/// the image map and the IMG.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			IOutputWriter outputWriter = new PngOutputWriter(ImageFormat.Png, "image/png", "png", "png");
			OutputText output = new TextWriterOutput(writer);
			Size size = ImageSize;
			OutputInfo info = new OutputInfo();
			info.sID = ClientID;
			info.control = this;
			info.chartServer = new ChartServer();
			info.imgSettings = new ImageSettings(this, size.Width, size.Height);
			info.flags = outputWriter.Flags;
			info.extraTags = string.Format(CultureInfo.InvariantCulture, "width=\"{0}\" height=\"{1}\"", size.Width, size.Height);
			outputWriter.InitInstance(this);
			outputWriter.OnPreRender();
			using (Stream stream = info.chartServer.CreateOutputStream(output, outputWriter, info))
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
			{
				outputWriter.StartStream(stream, output, info);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					ImageMapGraphics gx = new ImageMapGraphics(graphics, output, WJ, info.sID);
					gx.CurrentHost = this;
					WJ |= ChartInternalFlag.Html;
					try
					{
						Paint(gx, size);
					}
					finally
					{
						WJ &= ~ChartInternalFlag.Html;
					}
					gx.WriteMap();
				}
				info.bitmap = bitmap;
				outputWriter.EndStream(stream, output, info);
			}
		}

		/// <summary>
		/// The size of the picture: the control's Width and Height in pixels.
		/// </summary>
		internal Size ImageSize
		{
			get
			{
				if (!ExportSize.IsEmpty)
					return ExportSize;
				int width = Width.Type == UnitType.Pixel && Width.Value > 0 ? (int)Width.Value : DefaultWidth;
				int height = Height.Type == UnitType.Pixel && Height.Value > 0 ? (int)Height.Value : DefaultHeight;
				return new Size(width, height);
			}
		}

		IUIObject IPaintDCHost.BuildUIObject(object obj)
		{
			if (obj is System.Drawing.Point)
			{
				System.Drawing.Point point = (System.Drawing.Point)obj;
				return new PointUIObject(this, point.X, point.Y);
			}
			return obj as IUIObject;
		}

		/// <summary>
		/// Saves the chart, or its picture, in the given format.
		/// </summary>
		public void Export(FileFormat format, Stream stream)
		{
			ImageFormat imageFormat;
			switch (format)
			{
				case FileFormat.Png:
					imageFormat = ImageFormat.Png;
					break;
				case FileFormat.Jpeg:
					imageFormat = ImageFormat.Jpeg;
					break;
				case FileFormat.Bitmap:
					imageFormat = ImageFormat.Bmp;
					break;
				default:
					throw new NotImplementedException("Export: J12");
			}
			Size size = ImageSize;
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
			{
				using (IGraphicsEx gx = new GraphicsEx(Graphics.FromImage(bitmap)))
					Paint(gx, size);
				bitmap.Save(stream, imageFormat);
			}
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
