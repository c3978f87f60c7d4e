/*
 * Renders chart output for web pages. ImageMapGraphics passes every drawing call to an inner
 * GraphicsEx, and while CurrentObject is set it also records the area of each filled shape, line
 * or text as an image-map region. TextWriterOutput and StringBuilderOutput are two OutputText
 * sinks: the first forwards to a TextWriter, the second buffers text in a StringBuilder.
 * ImageOutputWriter saves the rendered bitmap to a stream and writes an IMG tag, and
 * PngOutputWriter can rewrite that tag for transparent backgrounds. ActiveXWriterBase and
 * ActiveXOutputWriter write an object tag whose PARAM elements carry the chart data or its
 * location, plus assembly names resolved from file versions and cached against the file.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Web.Caching;
using System.Web;
using System.Drawing.Imaging;
using System.Text;
using System.Web.UI;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using SysaVo.ChartFX.Internet;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Implements IGraphicsEx by forwarding to the wrapped GraphicsEx. The fill, line and text
	/// methods first call the inherited Add* helpers when uiSource is non-null, so only shapes
	/// drawn while CurrentObject is set become map areas.
	/// </summary>
	sealed class ImageMapGraphics: ImageMapWriter, SysaVo.ChartFX.Base.IGraphicsEx
	{
		/// <summary>
		/// The base receives the output sink, the map and the name, and this class owns the
		/// GraphicsEx built here; Dispose releases it.
		/// </summary>
		public ImageMapGraphics(System.Drawing.Graphics graphics, SysaVo.ChartFX.Base.OutputText outputText, ImgMap imgMap, string sName) : base(outputText, imgMap, sName)
		{
			// create GraphicsEx wrapper
			graphicsEx = new GraphicsEx(graphics);
		}
		
		/// <summary>
		/// Reports the inner capabilities with the DoubleBuffered bit cleared, so callers never
		/// double-buffer through this wrapper; inner DoubleBuffered|X becomes X.
		/// </summary>
		public GraphicsExCaps Caps {
			get {
				return graphicsEx.Caps & (~GraphicsExCaps.DoubleBuffered);
			}
		}
		public System.Drawing.Graphics Graphics {
			get {
				return graphicsEx.Graphics;
			}
			set {
				graphicsEx.Graphics = value;
			}
		}
	
		public void Dispose() {
			graphicsEx.Dispose();
		}
	
		/// <summary>
		/// Records the rectangle spanned by the two end points as the area, then draws the line.
		/// </summary>
		public void DrawLine(System.Drawing.Pen pen, int x, int y, int x2, int y2) {
			if (uiSource != null) {
				AddRectAreaCorners(x, y, x2, y2);
			}
			graphicsEx.DrawLine(pen, x, y, x2, y2);
		}
		public void DrawLine(System.Drawing.Pen pen, float x, float y, float x2, float y2) {
			if (uiSource != null) {
				AddRectAreaCornersF(x, y, x2, y2);
			}
			graphicsEx.DrawLine(pen, x, y, x2, y2);
		}
		public void FillRectangle(System.Drawing.Brush brush, Rectangle r) {
			if (uiSource != null) {
				AddRectArea(r.X, r.Y, r.Width, r.Height);
			}
			graphicsEx.FillRectangle(brush, r);
		}
		public void FillRectangle(System.Drawing.Brush brush, RectangleF r) {
			if (uiSource != null) {
				AddRectAreaF(r.X, r.Y, r.Width, r.Height);
			}
			graphicsEx.FillRectangle(brush, r);
		}
		public void FillRectangle(System.Drawing.Brush brush, int x, int y, int w, int h) {
			if (uiSource != null) {
				AddRectArea(x, y, w, h);
			}
			graphicsEx.FillRectangle(brush, x, y, w, h);
		}
		public void FillRectangle(System.Drawing.Brush brush, float x, float y, float w, float h) {
			if (uiSource != null) {
				AddRectAreaF(x, y, w, h);
			}
			graphicsEx.FillRectangle(brush, x, y, w, h);
		}
		/// <summary>
		/// The brush is passed along with the rectangles when the areas are recorded.
		/// </summary>
		public void FillRectangles(System.Drawing.Brush brush, Rectangle[] rects) {
			if (uiSource != null) {
				AddRectangles(brush, rects);
			}
			graphicsEx.FillRectangles(brush, rects);
		}
		/// <summary>
		/// Rectangle outlines are forwarded without recording an area; among the rectangle calls
		/// only the fills add to the map.
		/// </summary>
		public void DrawRectangle(System.Drawing.Pen pen, int x, int y, int w, int h) {
			graphicsEx.DrawRectangle(pen, x, y, w, h);
		}
		public void DrawRectangle(System.Drawing.Pen pen, float x, float y, float w, float h) {
			graphicsEx.DrawRectangle(pen, x, y, w, h);
		}
		public void DrawRectangle(System.Drawing.Pen pen, Rectangle r) {
			graphicsEx.DrawRectangle(pen, r);
		}
		public void DrawRectangle(System.Drawing.Pen pen, RectangleF r) {
			graphicsEx.DrawRectangle(pen, r);
		}
		
		/// <summary>
		/// Measuring never touches the map.
		/// </summary>
		public float GetFontHeight(System.Drawing.Font font) {
			return graphicsEx.GetFontHeight(font);
		}
		public SizeF MeasureString(string s, System.Drawing.Font font) {
			return graphicsEx.MeasureString(s, font);
		}
	
		/// <summary>
		/// The whole layout rectangle is recorded as the area, not the measured extent of the text.
		/// </summary>
		public void DrawString(string s, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF r, System.Drawing.StringFormat format) {
			if (uiSource != null) {
				AddRectAreaF(r.X, r.Y, r.Width, r.Height);
			}
			graphicsEx.DrawString(s, font, brush, r, format);
		}
		/// <summary>
		/// The coordinates are truncated to int by the cast, so 10.7 becomes 10 before the area is
		/// computed and the text drawn.
		/// </summary>
		public void DrawString(string s, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, System.Drawing.StringFormat format) {
			DrawString(s, font, brush, (int)x, (int)y, format);
		}
		/// <summary>
		/// Measures the text and moves its anchor point to the top-left corner that the alignment
		/// implies, then records that box.
		/// </summary>
		public void DrawString(string s, System.Drawing.Font font, System.Drawing.Brush brush, int x, int y, System.Drawing.StringFormat format) {
			if (uiSource != null) {
				Size sz = graphicsEx.MeasureString(s, font).ToSize();
				int left = x;
				int top = y;

				// Near alignment leaves left at x; for x=100 and a width of 40, Center gives 80
				// and Far gives 60.
				switch (format.Alignment) {

					case StringAlignment.Center:
						left = x - (sz.Width / 2);
						break;

					case StringAlignment.Far:
						left = x - sz.Width;
						break;
				}

				// Applies the same rule vertically using LineAlignment and the measured height.
				switch (format.LineAlignment) {
					case StringAlignment.Center:
						top = y - (sz.Height / 2);
						break;

					case StringAlignment.Far:
						top = y - sz.Height;
						break;
				}
				AddRectArea(left, top, sz.Width, sz.Height);
			}
			graphicsEx.DrawString(s, font, brush, x, y, format);

		}

		/// <summary>
		/// Computes the unrotated box of a string, either aligned inside r (fRect true) or anchored
		/// at r's location (fRect false), then records it rotated by angle about ptCenter.
		/// </summary>
		void AdjustStringRect(string s, Font font, StringFormat format, bool fRect, RectangleF r, PointF ptCenter, float angle) {

			if (uiSource == null) {
				return;
			}
			// ToSize truncates to whole units, so the recorded box can be up to one unit smaller
			// than the measured text.
			SizeF sz = (SizeF)graphicsEx.MeasureString(s, font).ToSize();
			float xx = r.X;
			float yy = r.Y;

			// A null format falls back to GenericDefault, whose Near/Near alignment keeps the box
			// at r's top-left corner.
			if (format == null) {
				format = StringFormat.GenericDefault;
			}
			
			// In rectangle mode the box is clipped to r's size so the area never extends past the
			// layout rectangle.
			if (fRect) {
				sz.Width = Math.Min(sz.Width, r.Width);
				sz.Height = Math.Min(sz.Height, r.Height);
				switch (format.Alignment) {
					case StringAlignment.Far:
						xx = r.Right - sz.Width;
						break;
					case StringAlignment.Center:
						// Centres the box in r; for Left 0, Right 100 and a width of 40, xx = (100
						// - 40) / 2 = 30.
						xx = (((r.Left + r.Right) - sz.Width) / 2);
						break;
				}
				switch (format.LineAlignment) {
					case StringAlignment.Far:
						yy = r.Bottom - sz.Height;
						break;
					case StringAlignment.Center:
						yy = (((r.Top + r.Bottom) - sz.Height) / 2);
						break;
				}
			}
			else {
				// In point mode r has zero size, so the alignments shift the box left or up from
				// the anchor point.
				switch (format.Alignment) {
					case StringAlignment.Far:
						xx -= sz.Width;
						break;
					case StringAlignment.Center:
						xx -= (sz.Width / 2);
						break;
				}
				switch (format.LineAlignment) {
					case StringAlignment.Far:
						yy -= sz.Height;
						break;
					case StringAlignment.Center:
						yy -= (sz.Height / 2);
						break;
				}
			}
				
			// Builds the aligned box and has AddRotatedRect turn it about the rotation centre.
			RectangleF tmpRect = new RectangleF(xx, yy, sz.Width, sz.Height);
			AddRotatedRect(tmpRect, ptCenter, angle);
			
		}
		
		public void DrawStringAngle(string s, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF rect, System.Drawing.StringFormat format, float angle, System.Drawing.PointF ptCenter) {
			// The caller supplies the rotation centre explicitly.
			AdjustStringRect(s, font, format, true, rect, ptCenter, angle);
			graphicsEx.DrawStringAngle(s, font, brush, rect, format, angle, ptCenter);
		}
		public void DrawStringAngle(string s, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF rect, System.Drawing.StringFormat format, float angle) {
			// Without an explicit centre, the rectangle's top-left corner is used as the rotation
			// centre for the map area.
			AdjustStringRect(s, font, format, true, rect, rect.Location, angle);
			graphicsEx.DrawStringAngle(s, font, brush, rect, format, angle);
		}
		public void DrawStringAngle(string s, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF p, System.Drawing.StringFormat format, float angle) {
			// A zero-size rectangle at the point selects point mode, and the point is also the
			// rotation centre.
			AdjustStringRect(s, font, format, false, new RectangleF(p.X, p.Y, 0.0f, 0.0f), p, angle);
			graphicsEx.DrawStringAngle(s, font, brush, p, format, angle);
		}
	
		/// <summary>
		/// No CurrentObject test is made in either polygon fill; AddPolygon or AddPolygonF is
		/// called for every fill.
		/// </summary>
		public void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] p) {
			AddPolygon(p);
			graphicsEx.FillPolygon(brush, p);
		}
		public void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] p) {
			AddPolygonF(p);
			graphicsEx.FillPolygon(brush, p);
		}
		/// <summary>
		/// Draws the outline as separate segments plus a closing segment from the last point back
		/// to the first. It needs at least one point, and a single point yields one zero-length
		/// line. No area is recorded.
		/// </summary>
		public void DrawPolygon(System.Drawing.Pen pen, Point[] p) {
			int nLength = p.Length;

			for (int i=1; i<nLength; i++) {
				graphicsEx.DrawLine(pen, p[i-1].X, p[i-1].Y, p[i].X, p[i].Y);
			}
			graphicsEx.DrawLine(pen, p[nLength-1].X, p[nLength-1].Y, p[0].X, p[0].Y);
			
		}
		public void DrawPolygon(System.Drawing.Pen pen, PointF[] p) {
			graphicsEx.DrawPolygon(pen, p);
		}
		
		/// <summary>
		/// Ellipses are recorded through AddCircle with their bounding box.
		/// </summary>
		public void FillEllipse(System.Drawing.Brush brush, int x, int y, int w, int h) {
			if (uiSource != null) {
				AddCircle(x, y, w, h);
			}
			graphicsEx.FillEllipse(brush, x, y, w, h);
		}
		public void FillEllipse(System.Drawing.Brush brush, float x, float y, float w, float h) {
			if (uiSource != null) {
				AddCircleF(x, y, w, h);
			}
			graphicsEx.FillEllipse(brush, x, y, w, h);
		}
		public void DrawEllipse(System.Drawing.Pen pen, int x, int y, int w, int h) {
			graphicsEx.DrawEllipse(pen, x, y, w, h);
		}
		public void DrawEllipse(System.Drawing.Pen pen, float x, float y, float w, float h) {
			graphicsEx.DrawEllipse(pen, x, y, w, h);
		}
		/// <summary>
		/// Arcs and pies are forwarded only, and the double angles are narrowed to float for the
		/// inner call.
		/// </summary>
		public void DrawArc(System.Drawing.Pen pen, int x, int y, int x2, int y2, double dStartAngle, double dSweepAngle) {
			graphicsEx.DrawArc(pen, x, y, x2, y2, (float)dStartAngle, (float)dSweepAngle);
		}
		public void DrawArc(System.Drawing.Pen pen, float x, float y, float w, float h, double dStartAngle, double dSweepAngle) {
			graphicsEx.DrawArc(pen, x, y, w, h, (float)dStartAngle, (float)dSweepAngle);
		}
		public void DrawPie(System.Drawing.Pen pen, System.Drawing.Rectangle r, double dStartAngle, double dSweepAngle) {
			graphicsEx.DrawPie(pen, r, dStartAngle, dSweepAngle);
		}
		public void FillPie(System.Drawing.Brush brush, System.Drawing.Rectangle r, double dStartAngle, double dSweepAngle) {
			graphicsEx.FillPie(brush, r, dStartAngle, dSweepAngle);
		}
		
		/// <summary>
		/// Images are drawn without adding any map area.
		/// </summary>
		public void DrawImage(System.Drawing.Image image, int x, int y) {
			graphicsEx.DrawImage(image, x, y);
		}
		public void DrawImage(System.Drawing.Image image, float x, float y) {
			graphicsEx.DrawImage(image, x, y);
		}
		public void DrawImage(System.Drawing.Image image, RectangleF r) {
			graphicsEx.DrawImage(image, r);
		}
		public void DrawImage(System.Drawing.Image image, int x, int y, Rectangle r) {
			graphicsEx.DrawImage(image, x, y, r);
		}
		public void DrawImage(System.Drawing.Image image, float x, float y, RectangleF src) {
			graphicsEx.DrawImage(image, x, y, src);
		}
		public void DrawImage(System.Drawing.Image image, Rectangle rTarget, int x, int y, int w, int h, System.Drawing.GraphicsUnit graphicsUnit, System.Drawing.Imaging.ImageAttributes imgAttr) {
			graphicsEx.DrawImage(image, rTarget, x, y, w, h, graphicsUnit, imgAttr);	
		}
		public void DrawImage(System.Drawing.Image image, RectangleF rTarget, float x, float y, float w, float h, System.Drawing.GraphicsUnit graphicsUnit, System.Drawing.Imaging.ImageAttributes imgAttr) {
			graphicsEx.DrawImage(image, rTarget, x, y, w, h, graphicsUnit, imgAttr);	
		}
	
		/// <summary>
		/// The path is filled first and then recorded with AddPath.
		/// </summary>
		public void FillPath(Brush brush, GraphicsPath path) {
			graphicsEx.FillPath(brush, path);
			AddPath(path);
		}	
		public void DrawPath(Pen pen, GraphicsPath path) {
			graphicsEx.DrawPath(pen, path);
		}
		
		public void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] pt, int nStart, int nCount, float fTension) {

			graphicsEx.DrawCurve(pen, pt, nStart, nCount, fTension);
			
		}
		
		public SysaVo.ChartFX.Base.SmoothFlags Smooth {
			get {
				return graphicsEx.Smooth;
			}
			set {
				graphicsEx.Smooth = value;
			}
		}
		/// <summary>
		/// Setting this to a chart element turns area recording on for the following draw calls;
		/// setting it to null turns it off.
		/// </summary>
		public object CurrentObject {
			get {
				return uiSource;
			}
			set {
				uiSource = value;
			}
		}

		/// <summary>
		/// Stored only; no drawing method here reads it.
		/// </summary>
		public IPaintDCHost CurrentHost {
			get {
				return paintHost;
			}
			set {
				paintHost = value;
			}
		}
		
		public System.Drawing.Region Clip {
			get {
				return graphicsEx.Clip;
			}
			set {
				graphicsEx.Clip = value;
			}
		}

		public void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix, System.Drawing.Drawing2D.MatrixOrder matrixOrder) {
			graphicsEx.MultiplyTransform(matrix, matrixOrder);
		}
		public void RotateTransform(float angle, System.Drawing.Drawing2D.MatrixOrder matrixOrder) {
			graphicsEx.RotateTransform(angle, matrixOrder);
		}
		public void ScaleTransform(float sx, float sy, System.Drawing.Drawing2D.MatrixOrder matrixOrder) {
			graphicsEx.ScaleTransform(sx, sy, matrixOrder);
		}
		public void TranslateTransform(float dx, float dy, System.Drawing.Drawing2D.MatrixOrder matrixOrder) {
			graphicsEx.TranslateTransform(dx, dy, matrixOrder);
		}
		public System.Drawing.Drawing2D.Matrix Transform {
			get {
				return graphicsEx.Transform;
			}
			set {
				graphicsEx.Transform = value;
			}
		}

		/// <summary>
		/// Save and Restore go straight to the inner graphics and do not affect recording.
		/// </summary>
		public GraphicsState Save() {
			return graphicsEx.Save();
		}
		public void Restore(GraphicsState state) {
			graphicsEx.Restore(state);
		}
	
		/// <summary>
		/// The GraphicsEx wrapper created in the constructor; every drawing operation goes through
		/// it.
		/// </summary>
		GraphicsEx graphicsEx;
	}

	
	/// <summary>
	/// An OutputText sink that writes straight to a TextWriter. The field is a reference, so copies
	/// of this struct all write to the same writer.
	/// </summary>
	struct TextWriterOutput : SysaVo.ChartFX.Base.OutputText
	{
		public TextWriterOutput(System.IO.TextWriter writer) {
			textWriter = writer;
		}
		
		public void Write(string s) {
			textWriter.Write(s);
		}

		/// <summary>
		/// Formatting follows the writer's own format provider, because no culture is passed here.
		/// </summary>
		public void Write(string s, params object[] args) {
			textWriter.Write(s, args);
		}
		
		public void WriteLine(string s) {
			textWriter.WriteLine(s);
		}

		public void WriteLine(string s, params object[] args) {
			textWriter.WriteLine(s, args);
		}

		public void Flush() {
			textWriter.Flush();
		}

		System.IO.TextWriter textWriter;
	}

	/// <summary>
	/// Buffers output in a StringBuilder. The builder is a reference field, so copies of the struct
	/// share one buffer and ToString sees everything written through any copy.
	/// </summary>
	struct StringBuilderOutput : SysaVo.ChartFX.Base.OutputText
	{
		public StringBuilderOutput(int nSize, CultureInfo culture) {
			formatCulture = culture;
			buffer = new StringBuilder(nSize);
		}
		
		public void Write(string s) {
			buffer.Append(s);
		}

		public void Write(string s, params object[] args) {
			// Formats with the culture given to the constructor rather than the current thread
			// culture.
			buffer.AppendFormat(formatCulture, s, args);
		}

		public void WriteLine(string s) {
			buffer.Append(s);
			// Lines end with a bare "\n", whatever the platform's newline is.
			buffer.Append("\n");
		}

		public void WriteLine(string s, params object[] args) {
			buffer.AppendFormat(formatCulture, s, args);
			buffer.Append("\n");
		}

		/// <summary>
		/// Nothing is pending in a StringBuilder, so flushing does nothing.
		/// </summary>
		public void Flush() {
		}

		/// <summary>
		/// Returns all text written so far.
		/// </summary>
		public override string ToString() {
			return buffer.ToString();
		}
		
		StringBuilder buffer;
		CultureInfo formatCulture;
	}


	/// <summary>
	/// An image writer that leaves StartStream empty and does both jobs in EndStream: it saves
	/// info.bitmap to the stream when there is one, and writes the IMG tag when there is an output
	/// sink.
	/// </summary>
	class ImageOutputWriter : IOutputWriter
	{
		/// <summary>
		/// Leaves the format, MIME type, extension and type null.
		/// </summary>
		public ImageOutputWriter() {
		}
		public ImageOutputWriter(ImageFormat imgFormat, string sMime, string sExt, string sType) {
			imageFormat = imgFormat;
			mimeType = sMime;
			fileExtension = sExt;
			outputType = sType;
		}
		/// <summary>
		/// Marks the output as an image that supports culture, a map and back colours.
		/// </summary>
		OutputFlags IOutputWriter.Flags {
			get {
				return OutputFlags.IsImage | OutputFlags.SupportsCulture | OutputFlags.SupportsMap | OutputFlags.SupportsBackColors;
			}
		}
		public bool UsesStreamOutput {
			get {
				return true;
			}
		}
		string IOutputWriter.Mime {
			get {
				return mimeType;
			}
		}
		string IOutputWriter.FileExtension {
			get {
				return fileExtension;
			}
		}
		/// <summary>
		/// Writers of this kind are never chained: the getter returns null and the setter discards
		/// its value.
		/// </summary>
		IOutputWriter IOutputWriter.NextWriter {
			get {
				return null;
			}
			set {
			}
		}
		string IOutputWriter.Type {
			get {
				return outputType;
			}
		}
		
		void IOutputWriter.InitInstance(object host) {
		}

		void IOutputWriter.OnPreRender() {
		}

		/// <summary>
		/// Neither cloning nor a custom graphics object is supplied; both return null.
		/// </summary>
		IOutputWriter IOutputWriter.Clone() {
			return null;
		}

		IGraphicsEx IOutputWriter.CreateGraphics(OutputText map, OutputInfo info) {
			return null;
		}

		/// <summary>
		/// Nothing is emitted before rendering; all output happens in EndStream.
		/// </summary>
		void IOutputWriter.StartStream(Stream stream, OutputText output, OutputInfo info) {
		}

		/// <summary>
		/// Builds encoder parameters only for JPEG with a non-zero quality. For quality 75 one
		/// Quality parameter is created and the image is saved with the matching codec; every other
		/// case uses the plain format save.
		/// </summary>
		public virtual void EndStream(Stream stream, OutputText output, OutputInfo info) {

			EncoderParameter[] aEncParams = null;
			int cEncParams = 0;
			if (imageFormat == ImageFormat.Jpeg) {
				if (info.imgSettings.Quality != 0) {
					cEncParams += 1;
				}
				if (cEncParams != 0) {
					int i=0;
					aEncParams = new EncoderParameter[cEncParams];
					if (info.imgSettings.Quality != 0) {
						aEncParams[i++] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, info.imgSettings.Quality);
					}
				}
			}

			if (stream != null) {
				if (cEncParams != 0) {
					EncoderParameters encParams = new EncoderParameters(cEncParams);
					encParams.Param = aEncParams;
					// The codec is looked up once per instance by matching MIME type and then
					// reused. If no encoder matches, encoderInfo stays null.
					if (encoderInfo == null) {
						foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders()) {
							if (ici.MimeType == mimeType) {
								encoderInfo = ici;
								break;
							}
						}
					}
					
					info.bitmap.Save(stream, encoderInfo, encParams);
				}
				else {
					info.bitmap.Save(stream, imageFormat);
				}
			}
			
			// The tag is written after the image is saved, and it is written even when no stream
			// was given.
			if (output != null) {
				WriteImageTag(output, info);
			}
		}

		/// <summary>
		/// Writes the tag, for example with sPath "/img", sName "c.png" and sID "m1": &lt;IMG
		/// SRC="/img/c.png" extra usemap="#m1" border="0"&gt;. When the map flag is set and
		/// info.sImgTags is null, the method sets it to border="0".
		/// </summary>
		protected void WriteImageTag(OutputText output, OutputInfo info) {
			output.Write("<IMG SRC=\"");
			output.Write(info.sPath);
			if (info.sName != null) {
				output.Write("/");
				output.Write(info.sName);
			}
			output.Write("\" ");
			output.Write(info.extraTags);
			if ((info.flags & OutputFlags.SupportsMap) != 0) {
				output.Write(" usemap=\"#{0}\" ", info.sID);
				if (info.sImgTags == null) {
					info.sImgTags = "border=\"0\"";
				}
			}
			if (info.sImgTags != null) {
				output.Write(info.sImgTags);
			}
			output.WriteLine(">");
		}
		
		protected ImageFormat imageFormat;
		protected string mimeType;
		protected string fileExtension;
		protected string outputType;
		/// <summary>
		/// Caches the JPEG codec found on first use.
		/// </summary>
		ImageCodecInfo encoderInfo;
	}


	/// <summary>
	/// Implements the PNG 'transparency fix' for Internet Explorer 5.5+.
	/// </summary>
	sealed class PngOutputWriter : ImageOutputWriter
	{
		/// <summary>
		/// Passes the format, MIME type, extension and type through unchanged.
		/// </summary>
		public PngOutputWriter(ImageFormat imgFormat, string sMime, string sExt, string sType) : base(imgFormat, sMime, sExt, sType) {}

		/// <summary>
		/// Saves through a ChunkFilterStream using the plain format, so the JPEG quality path of
		/// the base class never applies here.
		/// </summary>
		public override void EndStream(Stream stream, OutputText output, OutputInfo info) {
			// save image
			if (stream != null) {
				ChunkFilterStream newStream = new ChunkFilterStream(stream);
				info.bitmap.Save(newStream, imageFormat);
			}
			
			// write output
			if (output != null) {
				// only add the fix if the image is transparent
				Color cBack = Color.Black;
				// cBack starts opaque black, so when the loader is disabled or there is no control
				// the alpha test fails and only the plain tag is written.
				Chart control = null;
				if (useAlphaLoader) {
					control = (Chart)info.control;
					if (control != null) {
						cBack = control.BackColor;
					}
				}
				// Any back colour alpha below 255 counts as transparent.
				if (cBack.A != 255) {
					// The PngWriter settings are read once per process; the values go into static
					// fields shared by every instance.
					if (!configLoaded) {
						IPersistBase persist = info.chartServer.GetConfigReader(@"PngWriter");
						persist.Serialize("AlphaLoader", ref useAlphaLoader, true);
						persist.Serialize("Servers",  ref allServers, false);
						configLoaded = true;
					}

					HttpRequest req = control.GetRequest();
					HttpBrowserCapabilities browser = (req != null) ? req.Browser : null;

					int nMajorVersion = 0;
					double nMinorVersion = 0;
					
					if (browser != null) {
						nMajorVersion = browser.MajorVersion;
						nMinorVersion = browser.MinorVersion;
					}
					
					// The loader needs the flag, a known browser with ActiveX support and a
					// version above 5.5 threshold; 5.5 and 6.0 pass, while 5.0 fails because 0.0
					// is not greater than 0.5.
					if ((useAlphaLoader) && (browser != null) && (browser.ActiveXControls) &&
						((nMajorVersion > 5) || 
						((nMajorVersion == 5) && (nMinorVersion > 0.5)))) {
						
						bool fIIS50 = false;
						// When allServers is false, the three characters after "Windows NT " in
						// the user agent are compared with "5.0" and "5.2". Any exception, such as
						// a short or missing agent string, leaves fIIS50 false.
						if (!allServers) {
							try {
								string sUserAgentTest = req.UserAgent;
								int n = sUserAgentTest.IndexOf("Windows NT ");
								if (n != -1) {
									sUserAgentTest = sUserAgentTest.Substring(n+11, 3);
									if ((sUserAgentTest == "5.0") ||
										(sUserAgentTest == "5.2")) {
										fIIS50 = true;
									}
								}
							}
							catch {
							}
						}
						
						// The loader is added only when fIIS50 is false; the IMG tag is written in
						// both cases.
						if (!fIIS50) {
							AddAlphaLoader(output, info);
						}
					}
					WriteImageTag(output, info);
				}
				else {
					WriteImageTag(output, info);
				}
			}
		}
		
		/// <summary>
		/// Rewrites d.extraTags so the style attribute begins with an alpha image loader filter
		/// that points at the real image. Null extraTags give style="filter:...(src='/img/c.png');
		/// ". Tags with style="w:1" become style="filter:...; w:1".
		/// </summary>
		void AddAlphaLoader(OutputText b, OutputInfo d) {
			StringBuilder builder = new StringBuilder();
			int i = -1;
			if (d.extraTags != null) {
				i = d.extraTags.IndexOf("style=\"");
				if (i != -1) {
					// Skips the seven characters of style=" so the filter goes first inside the
					// existing attribute.
					i += 7;
					builder.Append(d.extraTags.Substring(0, i));
				}
				else {
					builder.Append(d.extraTags);
					builder.Append(" ");
				}
			}
			if (i == -1) {
				builder.Append("style=\"");
			}
			builder.Append("filter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='");
			builder.Append(d.sPath);
			if (d.sName != null) {
				builder.Append("/");
				builder.Append(d.sName);
			}
			builder.Append("'); ");
			if (i == -1) {
				builder.Append("\"");
			}
			else {
				builder.Append(d.extraTags.Substring(i));
			}
			d.extraTags = builder.ToString();
			
			// The path is replaced only after the filter text is built, so the filter keeps the
			// real image while the IMG SRC points at the spacer image.
			d.sPath = "/ChartFX62/Download";
			d.sName = "spacer.gif";
		}

		/// <summary>
		/// Process-wide settings; allServers and useAlphaLoader are overwritten from config on the
		/// first transparent render.
		/// </summary>
		static bool useAlphaLoader = true;
		static bool allServers;
		static bool configLoaded;
	}


	/// <summary>
	/// Shared helpers for the object-tag writer: assembly name lookup cached in the application
	/// cache, and the data PARAM elements.
	/// </summary>
	class ActiveXWriterBase
	{
		public ActiveXWriterBase() {
			// Uses the application-wide runtime cache, so names resolved here are shared across
			// requests.
			cache = System.Web.HttpRuntime.Cache;
		}

		protected string GetAssemblyName(string s, bool fGetVersion) {
			string sTarget;
			if (cache != null) {
				sTarget = (string)cache[s];
				if (sTarget != null) {
					return sTarget;
				}
			}

			if (fGetVersion) {
				// This default is returned when the file is missing and no client version is set:
				// an empty string, or the bare file name.
				sTarget = "";
			}
			else {
				sTarget = Path.GetFileNameWithoutExtension(s);
			}

			try {
				string sFilePath = s;
				try {
					// see if it's an http path
					Uri uri = new Uri(s);
					sFilePath = uri.AbsolutePath;
				}
				catch {
				}

				// server absolute paths can cause problems for XP and ME, so use server path mapping
				HttpContext ctx = HttpContext.Current;
				// Maps the path to a server file when a request context exists; otherwise the path
				// is used as given.
				string sAbsolutePath = (ctx != null) ? ctx.Server.MapPath(sFilePath) : sFilePath;

				// get file version info
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(sAbsolutePath);
				if (fGetVersion) {
					sTarget = string.Format(CultureInfo.InvariantCulture, "#Version={0},{1},{2},{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
				}
				else {
					sTarget = string.Format(CultureInfo.InvariantCulture, "{0}, Version={1}.{2}.{3}.{4}, Culture=neutral, PublicKeyToken=a1878e2052c08dce", sTarget, fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
				}
				// add to the cache, dependant on the file change
				if (cache != null) {
					try {
						// The entry is dropped when the file changes, so a new version is picked
						// up on the next call. Cache insert failures are ignored.
						CacheDependency cd = new CacheDependency(sAbsolutePath);
						cache.Insert(s, sTarget, cd);
					}
					catch (HttpException) {
					}
				}
			}
			catch (FileNotFoundException) {
				if (Chart.ClientVersion != null) {
					if (fGetVersion) {
						sTarget = string.Format(CultureInfo.InvariantCulture, "#Version={0}", Chart.ClientVersion.Replace('.', ','));
					}
					else {
						sTarget = string.Format(CultureInfo.InvariantCulture, "{0}, Version={1}, Culture=neutral, PublicKeyToken=a1878e2052c08dce", sTarget, Chart.ClientVersion);
					}
				}
			}

			return sTarget;
		}

		/// <summary>
		/// Writes either the serialized chart as a base64 EmbeddedData parameter or the session
		/// cookie and the path of the data, followed by an optional License parameter.
		/// </summary>
		protected void WriteDataParams(Stream stream, OutputText output, OutputInfo info) {
			// chart data
			if ((info.flags & OutputFlags.EmbeddedData) != 0) {
				output.Write("<PARAM NAME=\"EmbeddedData\" VALUE=\"");
				// Rewinds the stream so the whole serialized chart is encoded.
				stream.Position = 0;
				int nLength = (int)stream.Length;
				MemoryStream memoryStream = stream as MemoryStream;
				byte[] aBuffer;
				if (memoryStream != null) {
					// GetBuffer can be longer than the stream, so only the first nLength bytes are
					// encoded.
					aBuffer = memoryStream.GetBuffer();
				}
				else {
					aBuffer = new byte[nLength];
					stream.Read(aBuffer, 0, nLength);
				}
				string sEmbeddedData = Convert.ToBase64String(aBuffer, 0, nLength);
				output.Write(sEmbeddedData);
			}
			else {
				// session cookie
				HttpCookie cookie = HttpContext.Current.Request.Cookies[@"ASP.NET_SessionId"];
				if (cookie != null && cookie.Value != null) {
					output.Write("<PARAM NAME=\"DataCookieId\" VALUE=\"");
					output.Write(HttpUtility.HtmlAttributeEncode(cookie.Value));
					output.WriteLine("\">");
				}

				// target unc path
				output.Write("<PARAM NAME=\"DataPath\" VALUE=\"");
				output.Write(info.sPath);
				if (info.sName != null) {
					output.Write("/");
					output.Write(info.sName);
				}
			}
			// Closes whichever PARAM, EmbeddedData or DataPath, was opened above.
			output.WriteLine("\">");
			
			// license
			if (info.sLicense != null) {
				output.WriteLine("<PARAM NAME=\"License\" VALUE=\"{0}\">", info.sLicense);
			}
		}
		
		/// <summary>
		/// The HttpRuntime.Cache instance captured in the constructor.
		/// </summary>
		protected Cache cache;
	}


	/// <summary>
	/// Emits an object tag for the client control, with the chart data written as PARAM elements
	/// instead of an image.
	/// </summary>
	sealed class ActiveXOutputWriter : ActiveXWriterBase, IOutputWriter
	{
		OutputFlags IOutputWriter.Flags {
			get {
				return OutputFlags.SupportsMap | OutputFlags.SupportsData | OutputFlags.SupportsBackColors;
			}
		}
		string IOutputWriter.Mime {
			get {
				return "application/octet-stream";
			}
		}
		string IOutputWriter.FileExtension {
			get {
				return "chw";
			}
		}
		IOutputWriter IOutputWriter.NextWriter {
			get {
				return null;
			}
			set {
			}
		}
		string IOutputWriter.Type {
			get {
				return ".net";
			}
		}

		/// <summary>
		/// Writes the readystate script only when width or height is locked; it calls
		/// SetHtmlObjects on the element with id sID.
		/// </summary>
		void IOutputWriter.StartStream(Stream stream, OutputText output, OutputInfo info) {
			// write url redirection code
			if ((output != null) && ((info.flags & (OutputFlags.LockWidth | OutputFlags.LockHeight))!=0)) {
				output.WriteLine("<script for=\"{0}\" event=\"onreadystatechange\">", info.sID);
				output.WriteLine("{0}.SetHtmlObjects(document,window);", info.sID);
				output.WriteLine("</script>");
			}
		}

		/// <summary>
		/// Writes the object tag, the data parameters and, when UsingZip is set, the assembly and
		/// class targets. Nothing is written without an output sink.
		/// </summary>
		void IOutputWriter.EndStream(Stream stream, OutputText output, OutputInfo info) {
			if (output != null) {
				// embed the object tag
				output.Write("<object id=\"");
				output.Write(info.sID);
				string sClient;
				if ((info.flags & OutputFlags.UsingZip) != 0) {
					// With UsingZip, the classid keeps the directory of sClient and appends a
					// fixed DLL#class pair; "/dl/x.cab#A.B" becomes
					// "/dl/ChartFX.MainClient.DLL#SysaVo.ChartFX.Internet.MainClient".
					sClient = string.Format("{0}/ChartFX.MainClient.DLL#SysaVo.ChartFX.Internet.MainClient", info.sClient.Substring(0, info.sClient.LastIndexOf('/')));
				}
				else {
					sClient = info.sClient;
				}
				output.Write(string.Format(CultureInfo.InvariantCulture, "\" classid=\"{0}\"", sClient));
				output.Write(info.extraTags);
				output.WriteLine(">");

				WriteDataParams(stream, output, info);
				if ((info.flags & OutputFlags.UsingZip) != 0) {
					// sClient must contain '#'; the part before it goes to GetAssemblyName and the
					// part after it becomes ClassTarget.
					int n = info.sClient.IndexOf('#');
					string sAssemblyTarget = info.sClient.Substring(0, n);
					string sClassTarget = info.sClient.Substring(n+1);
					
					output.WriteLine("<PARAM NAME=\"AssemblyTarget\" VALUE=\"{0}\" >", GetAssemblyName(sAssemblyTarget, false));
					output.WriteLine("<PARAM NAME=\"ClassTarget\" VALUE=\"{0}\" >", sClassTarget);
				}
				output.WriteLine("</object>");
			}
		}
		/// <summary>
		/// Initialisation, pre-render, cloning and graphics creation are not supplied by this
		/// writer.
		/// </summary>
		public void InitInstance(object host) {
		}

		public void OnPreRender() {
		}

		public IOutputWriter Clone() {
			return null;
		}
		
		public IGraphicsEx CreateGraphics(OutputText map, OutputInfo info) {
			return null;
		}
	}

}
