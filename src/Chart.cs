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
	public class Chart : ChartCore, IPaintDCHost, IPostBackEventHandler
	{
		// the folder the client-side chart downloads its files from
		internal static string DownloadPath = "/ChartFX62/Download";
		// the version of the client-side chart, when its files cannot be read
		internal static readonly string ClientVersion = typeof(Chart).Assembly.GetName().Version.ToString();

		/// <summary>
		/// Used when Width or Height is not a positive pixel unit, e.g. a 50% width gives 400.
		/// </summary>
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
			// Validate throws when no licence is granted, so an unlicensed chart is never
			// constructed.
			WL = (LicenseInfo)LicenseManager.Validate(typeof(Chart), this);
			// Tooltips start on, matching the DefaultValue(true) of ToolTips.
			m_ImageMapFlags |= ImgMap.OutputAlts;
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
			// A DefaultBorder is not persisted, just like null, since both give the default
			// border.
			return XH.Adornment != null && !(XH.Adornment is DefaultBorder);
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

		internal HttpRequest GetRequest()
		{
			HttpContext context = Context;
			// Null outside a request, e.g. in the designer, so callers must accept a null request.
			return context != null ? context.Request : null;
		}

		/// <summary>
		/// Writes the chart's picture into a file of the web application and the tags that show it:
		/// the image map and the IMG; or, for the client-side charts, the chart's data and the OBJECT tag.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			IOutputWriter outputWriter = CreateOutputWriter();
			OutputText output = new TextWriterOutput(writer);
			Size size = ImageSize;
			OutputInfo info = new OutputInfo();
			info.sID = ClientID;
			info.control = this;
			info.chartServer = new ChartServer();
			ImageSettings settings = new ImageSettings(this, size.Width, size.Height);
			settings.Quality = imageQuality;
			info.imgSettings = settings;
			info.flags = outputWriter.Flags;
			info.extraTags = string.Format(CultureInfo.InvariantCulture, "width=\"{0}\" height=\"{1}\"", size.Width, size.Height);
			outputWriter.InitInstance(this);
			outputWriter.OnPreRender();
			// Formats that are not pictures write an OBJECT tag and never create a bitmap.
			if ((info.flags & OutputFlags.IsImage) == 0)
			{
				RenderObject(outputWriter, output, info);
				return;
			}
			using (Stream stream = info.chartServer.CreateOutputStream(output, outputWriter, info))
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
			{
				outputWriter.StartStream(stream, output, info);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					ImageMapGraphics gx = new ImageMapGraphics(graphics, output, m_ImageMapFlags, info.sID);
					gx.CurrentHost = this;
					// Html is set only while painting; the finally clears it even if Paint throws,
					// so a later Export does not paint as HTML.
					m_ImageMapFlags |= ChartInternalFlag.Html;
					try
					{
						Paint(gx, size);
					}
					finally
					{
						m_ImageMapFlags &= ~ChartInternalFlag.Html;
					}
					// BuildUIObject raises OnPaintProcessUrlX only while this is true, so the
					// event fires as the map is written, not during Paint.
					writingMap = true;
					try
					{
						gx.WriteMap();
					}
					finally
					{
						writingMap = false;
					}
				}
				// EndStream gets the bitmap before the using disposes it, so it must finish with
				// it there.
				info.bitmap = bitmap;
				outputWriter.EndStream(stream, output, info);
			}
		}

		// the client-side chart: its data (what Export writes as XML) goes into the file the OBJECT tag names
		private void RenderObject(IOutputWriter outputWriter, OutputText output, OutputInfo info)
		{
			info.extraTags = " " + info.extraTags;
			info.sClient = DownloadPath + "/" + ClientControl;
			// No licence info gives a null key.
			info.sLicense = WL != null ? WL.LicenseKey : null;
			byte[] data;
			using (MemoryStream memory = new MemoryStream())
			{
				Export(FileFormat.XML, memory);
				data = memory.ToArray();
			}
			using (Stream file = info.chartServer.CreateOutputStream(output, outputWriter, info))
			{
				Stream stream = file;
				if (HttpContext.Current == null)
				{
					// outside a request (no session to fetch the file with) the data goes into the tag as well
					file.Write(data, 0, data.Length);
					// After the data went into the file, the second write below goes into this
					// memory buffer instead.
					stream = new MemoryStream();
					info.flags |= OutputFlags.EmbeddedData;
				}
				outputWriter.StartStream(stream, output, info);
				stream.Write(data, 0, data.Length);
				outputWriter.EndStream(stream, output, info);
			}
		}

		// the client control of the OBJECT tag, in the download folder
		private const string ClientControl = "ChartFX.Internet.Client.dll#SysaVo.ChartFX.Internet.Client.Chart";

		private bool writingMap;
		private string renderFormat = "png";
		private bool scriptWrapper;
		private int imageQuality;

		/// <summary>
		/// What the chart renders as: "png" (the default), "jpeg", "gif" or "bmp" pictures with an image map,
		/// "activex" (the COM client chart) or ".net" (the .NET client chart) OBJECT tags,
		/// or "auto": the .NET client chart where the browser runs it, a PNG picture elsewhere.
		/// </summary>
		[DefaultValue("png")]
		public string RenderFormat
		{
			get { return renderFormat; }
			set
			{
				// Validated by building a writer; case is ignored, so "PNG" is stored as "png".
				// Null throws.
				if (value == null || CreateOutputWriter(value.ToLowerInvariant()) == null)
					throw new ArgumentException("Unknown render format: " + value, "value");
				renderFormat = value.ToLowerInvariant();
			}
		}

		/// <summary>
		/// Writes the chart's tag through a script file (document.write), so that the browser shows an OBJECT tag
		/// without asking to activate it.
		/// </summary>
		[DefaultValue(false)]
		public bool ScriptWrapper
		{
			get { return scriptWrapper; }
			set { scriptWrapper = value; }
		}

		/// <summary>
		/// The quality (1-100) of JPEG pictures; 0 uses the encoder's default.
		/// </summary>
		[DefaultValue(0)]
		public int ImageQuality
		{
			get { return imageQuality; }
			set
			{
				// 0 and 100 are allowed; 101 or -1 throws.
				if (value < 0 || value > 100)
					throw new ArgumentOutOfRangeException("value");
				imageQuality = value;
			}
		}

		/// <summary>
		/// Whether the image map gives each point, title, stripe, constant line and axis label its tooltip (ALT text).
		/// </summary>
		[DefaultValue(true)]
		public bool ToolTips
		{
			get { return (m_ImageMapFlags & ImgMap.OutputAlts) != 0; }
			set
			{
				if (value)
					m_ImageMapFlags |= ImgMap.OutputAlts;
				else
					m_ImageMapFlags &= ~(ImgMap.OutputAlts | ImgMap.SearchWithAlt);
			}
		}

		private IOutputWriter CreateOutputWriter()
		{
			string format = renderFormat;
			// "auto" prefers the browser's client-chart tag and falls back to an image format for
			// that browser.
			if (format == "auto")
			{
				BrowserProbe probe = new BrowserProbe();
				HttpRequest request = GetRequest();
				format = probe.GetRuntimeTag(request);
				if (format == null)
					format = probe.GetImageFormat(request);
			}
			IOutputWriter outputWriter = CreateOutputWriter(format);
			// The script wrapper goes around whichever writer was chosen.
			return scriptWrapper ? new ScriptWrapperWriter(outputWriter) : outputWriter;
		}

		// the writer of a format, keyed by its Type; null for an unknown one
		private static IOutputWriter CreateOutputWriter(string format)
		{
			switch (format)
			{
				case "png":
				// "auto" maps to PNG here so the RenderFormat setter accepts it.
				case "auto":
					return new PngOutputWriter(ImageFormat.Png, "image/png", "png", "png");
				case "jpeg":
					return new ImageOutputWriter(ImageFormat.Jpeg, "image/jpeg", "jpg", "jpeg");
				case "gif":
					return new ImageOutputWriter(ImageFormat.Gif, "image/gif", "gif", "gif");
				case "bmp":
					return new ImageOutputWriter(ImageFormat.Bmp, "image/bmp", "bmp", "bmp");
				case "activex":
					return new ActiveXWriter();
				case ".net":
					return new ActiveXOutputWriter();
			}
			return null;
		}

		/// <summary>
		/// The size of the picture: the control's Width and Height in pixels.
		/// </summary>
		internal Size ImageSize
		{
			get
			{
				// A set ExportSize overrides the control's size.
				if (!ExportSize.IsEmpty)
					return ExportSize;
				int width = Width.Type == UnitType.Pixel && Width.Value > 0 ? (int)Width.Value : DefaultWidth;
				int height = Height.Type == UnitType.Pixel && Height.Value > 0 ? (int)Height.Value : DefaultHeight;
				return new Size(width, height);
			}
		}

		IUIObject IPaintDCHost.BuildUIObject(object obj)
		{
			// A Point becomes a PointUIObject so it takes the same path as other hit objects.
			if (obj is System.Drawing.Point)
			{
				System.Drawing.Point point = (System.Drawing.Point)obj;
				obj = new PointUIObject(this, point.X, point.Y);
			}
			IUIObject uio = obj as IUIObject;
			// Raised only while the map is written, with a handler attached, and when the object's
			// Url is an ILink.
			if (writingMap && uio != null && OnPaintProcessUrlX != null && uio.GetValue(UIValue.Url) is ILink)
				OnPaintProcessUrlX(this, new ProcessUrlEventArgs(uio));
			return uio;
		}

		/// <summary>
		/// Raised once for each element of the image map that has a link, before its URL is written: the handler sees
		/// the URL and can change it through the element's Link.
		/// </summary>
		public event ProcessUrlEventHandler OnPaintProcessUrlX;

		/// <summary>
		/// Raised when a click on an element of the chart posts the page back: the series, point and hit type of the element.
		/// </summary>
		public event MouseEventHandlerX Click;

		/// <summary>
		/// Raised when the client saves (Stream holds what it sent), loads or resets its personalized chart.
		/// After the handler, a save is loaded into the chart and a reset gives the chart its defaults;
		/// on a load the handler imports what it stored.
		/// </summary>
		public event PersonalizedEventHandler Personalized;

		/// <summary>
		/// Raised before the chart paints its background; a handler that paints it itself sets Handled.
		/// </summary>
		public event WHEventHandler OnPaintBackgroundWorkspace;

		/// <summary>
		/// Raised before the chart paints its axes, titles and series; a handler that paints them itself sets Handled.
		/// </summary>
		public event WHEventHandler OnPaintWorkspace;

		// raises the workspace event: true when the handler did the drawing
		internal bool RaisePaintWorkspace(bool background, IGraphicsEx gx)
		{
			WHEventHandler handler = background ? OnPaintBackgroundWorkspace : OnPaintWorkspace;
			if (handler == null)
				return false;
			Rectangle bounds = XH.ClientBounds;
			WHEventArgs e = new WHEventArgs(gx.Graphics, bounds.Width, bounds.Height);
			handler(this, e);
			return e.Handled;
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			// Null or empty arguments are ignored.
			if (string.IsNullOrEmpty(eventArgument))
				return;
			if (IsPersonalization(eventArgument))
			{
				PersonalizedEventArgs e = new PersonalizedEventArgs(eventArgument);
				if (Personalized != null)
					Personalized(this, e);
				if (e.Action == PersonalizedAction.Save)
				{
					// Rewound because the handler may have read the stream, and Import reads from
					// the start.
					e.Stream.Position = 0;
					Import(FileFormat.XML, e.Stream);
				}
				else if (e.Action == PersonalizedAction.Reset)
					((IPersistable)this).Serialize(false, new DefaultPersister());
				// Returning here means a personalization never raises Click.
				return;
			}
			MouseEventArgsX args = new MouseEventArgsX(this, eventArgument);
			if (Click != null)
				Click(this, args);
		}

		// "L", "R" and "S,<base64 data>" personalize; a click is "P,series,point", "T,n", "S,n" or "C,n"
		private static bool IsPersonalization(string arg)
		{
			// E.g. "L" is true, "P,1,2" is false, "S,3" is false (a numeric S is a click), and
			// "S,QUJD" is true.
			int comma = arg.IndexOf(',');
			if (comma < 0)
				return arg == "L" || arg == "R";
			int n;
			return arg[0] == 'S' && !int.TryParse(arg.Substring(comma + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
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
				case FileFormat.XML:
					ExportXml(stream, (int)fileMask);
					return;
				case FileFormat.Binary:
				case FileFormat.BinaryTemplate:
					// BinaryTemplate adds NoData to the mask, so only the settings are written.
					ExportBinary(stream, format == FileFormat.Binary ? (int)fileMask : (int)fileMask | NoData);
					return;
				default:
					throw new NotSupportedException("The chart cannot be exported as " + format + ".");
			}
			Size size = ImageSize;
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
			{
				// The graphics is disposed before Save, so all drawing reaches the bitmap first.
				using (IGraphicsEx gx = new GraphicsEx(Graphics.FromImage(bitmap)))
					Paint(gx, size);
				bitmap.Save(stream, imageFormat);
			}
		}

		/// <summary>
		/// Loads the chart from what Export wrote as XML or Binary (BinaryTemplate: the settings, the data is kept).
		/// </summary>
		public void Import(FileFormat format, Stream stream)
		{
			switch (format)
			{
				case FileFormat.XML:
					ImportXml(stream, (int)fileMask);
					break;
				case FileFormat.Binary:
				case FileFormat.BinaryTemplate:
					ImportBinary(stream, format == FileFormat.Binary ? (int)fileMask : (int)fileMask | NoData);
					break;
				default:
					throw new NotSupportedException("The chart cannot be imported from " + format + ".");
			}
		}

		// the picture of the last design-time preview
		private string previewFile;

		/// <summary>
		/// The designer's HTML: the chart painted into a PNG file in the temporary folder, shown by an IMG whose
		/// SRC is that file's URL (a new file each time, so the designer does not show a cached picture).
		/// </summary>
		internal void GeneratePreview(OutputText output, object writer, bool bScript, bool bDesign, object info)
		{
			Size size = ImageSize;
			// The last preview is deleted so each chart leaves at most one file in the temporary
			// folder.
			if (previewFile != null)
				File.Delete(previewFile);
			// The "N" format gives 32 hex digits without hyphens, so each preview gets a new file
			// name.
			previewFile = Path.Combine(Path.GetTempPath(), "ChartFX" + Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap bitmap = PaintImage(size))
				bitmap.Save(previewFile, ImageFormat.Png);
			output.Write(string.Format(CultureInfo.InvariantCulture, "<IMG SRC=\"{0}\" width=\"{1}\" height=\"{2}\" border=\"0\">",
				new Uri(previewFile).AbsoluteUri, size.Width, size.Height));
		}
	}
}
