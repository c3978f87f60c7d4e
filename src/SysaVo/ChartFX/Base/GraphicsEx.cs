using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The IGraphicsEx of a plain System.Drawing.Graphics: every drawing call goes to the wrapped
	/// Graphics. It builds no image map (ImageMapGraphics wraps a GraphicsEx for that), so
	/// CurrentObject and CurrentHost are only kept for the callers that read them back.
	/// </summary>
	public class GraphicsEx : IGraphicsEx
	{
		Graphics graphics;
		object currentObject;
		IPaintDCHost currentHost;
		// The one SmoothFlags bit that the Graphics itself does not hold.
		SmoothFlags highSpeed;

		/// <summary>
		/// The Graphics is owned from here on, and Dispose disposes it.
		/// </summary>
		public GraphicsEx(Graphics graphics)
		{
			this.graphics = graphics;
		}

		// GDI+ draws antialiased (Curve.cs then lets GDI+ draw the curve) and fills paths
		// (Curve.cs); it draws polygons itself, so the "polygons as separate lines" bit
		// (Renderer3D.cs, bit 4) stays off, and DoubleBuffered, which ImageMapGraphics masks off
		// and nothing reads, is not claimed.
		public GraphicsExCaps Caps
		{
			get
			{
				return GraphicsExCaps.Antialiasing | GraphicsExCaps.Path;
			}
		}

		public Graphics Graphics
		{
			get
			{
				return graphics;
			}
			set
			{
				graphics = value;
			}
		}

		// Lines <-> SmoothingMode, Text <-> TextRenderingHint. The getter reads the Graphics, so that
		// a caller that saves Smooth and sets it back (Curve.cs) leaves the Graphics as it was.
		public SmoothFlags Smooth
		{
			get
			{
				// Only AllowHighSpeed is kept here; Lines and Text are read from the Graphics each
				// time.
				SmoothFlags flags = highSpeed;
				if (IsSmoothLines(graphics.SmoothingMode))
					flags |= SmoothFlags.Lines;
				if (IsSmoothText(graphics.TextRenderingHint))
					flags |= SmoothFlags.Text;
				return flags;
			}
			set
			{
				highSpeed = value & SmoothFlags.AllowHighSpeed;
				bool fast = highSpeed != 0;

				bool lines = (value & SmoothFlags.Lines) != 0;
				// Lines on gives AntiAlias when high speed is allowed and HighQuality otherwise.
				// Lines off resets only a smooth mode, so another mode set on the Graphics, such
				// as HighSpeed, is kept.
				if (lines)
					graphics.SmoothingMode = fast ? SmoothingMode.AntiAlias : SmoothingMode.HighQuality;
				else if (IsSmoothLines(graphics.SmoothingMode))
					graphics.SmoothingMode = SmoothingMode.None;

				bool text = (value & SmoothFlags.Text) != 0;
				// Text works the same way: off gives SingleBitPerPixelGridFit only when the hint
				// was smooth.
				if (text)
					graphics.TextRenderingHint = fast ? TextRenderingHint.AntiAlias : TextRenderingHint.AntiAliasGridFit;
				else if (IsSmoothText(graphics.TextRenderingHint))
					graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			}
		}

		static bool IsSmoothLines(SmoothingMode mode)
		{
			return mode == SmoothingMode.AntiAlias || mode == SmoothingMode.HighQuality;
		}

		static bool IsSmoothText(TextRenderingHint hint)
		{
			// ClearTypeGridFit counts as smooth though the setter never sets it, so turning Text
			// off replaces it.
			return hint == TextRenderingHint.AntiAlias || hint == TextRenderingHint.AntiAliasGridFit || hint == TextRenderingHint.ClearTypeGridFit;
		}

		public object CurrentObject
		{
			get
			{
				return currentObject;
			}
			set
			{
				currentObject = value;
			}
		}

		public IPaintDCHost CurrentHost
		{
			get
			{
				return currentHost;
			}
			set
			{
				currentHost = value;
			}
		}

		// A null region removes the clip (Curve.cs and Bubble.cs set m_regionFull back).
		public Region Clip
		{
			get
			{
				return graphics.Clip;
			}
			set
			{
				if (value == null)
					graphics.ResetClip();
				else
					graphics.Clip = value;
			}
		}

		public Matrix Transform
		{
			get
			{
				return graphics.Transform;
			}
			set
			{
				graphics.Transform = value;
			}
		}

		public void Dispose()
		{
			// Any later call on this object dereferences a null Graphics and throws.
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
		}

		public void DrawLine(Pen pen, int x, int y, int x2, int y2)
		{
			graphics.DrawLine(pen, x, y, x2, y2);
		}

		public void DrawLine(Pen pen, float x, float y, float x2, float y2)
		{
			graphics.DrawLine(pen, x, y, x2, y2);
		}

		public void FillRectangle(Brush brush, Rectangle r)
		{
			graphics.FillRectangle(brush, r);
		}

		public void FillRectangle(Brush brush, RectangleF r)
		{
			graphics.FillRectangle(brush, r);
		}

		public void FillRectangle(Brush brush, int x, int y, int w, int h)
		{
			graphics.FillRectangle(brush, x, y, w, h);
		}

		public void FillRectangle(Brush brush, float x, float y, float w, float h)
		{
			graphics.FillRectangle(brush, x, y, w, h);
		}

		public void FillRectangles(Brush brush, Rectangle[] rects)
		{
			// A null or empty array draws nothing and never reaches GDI+.
			if (rects == null || rects.Length == 0)
				return;
			graphics.FillRectangles(brush, rects);
		}

		public void DrawRectangle(Pen pen, int x, int y, int w, int h)
		{
			graphics.DrawRectangle(pen, x, y, w, h);
		}

		public void DrawRectangle(Pen pen, float x, float y, float w, float h)
		{
			graphics.DrawRectangle(pen, x, y, w, h);
		}

		public void DrawRectangle(Pen pen, Rectangle r)
		{
			graphics.DrawRectangle(pen, r);
		}

		public void DrawRectangle(Pen pen, RectangleF r)
		{
			// Graphics.DrawRectangle has no RectangleF overload, so the floats are passed one by
			// one.
			graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
		}

		// The height of a line of text (DataEditor.cs sizes its cells with it).
		public float GetFontHeight(Font font)
		{
			return font.GetHeight(graphics);
		}

		public SizeF MeasureString(string s, Font font)
		{
			return graphics.MeasureString(s, font);
		}

		public void DrawString(string s, Font font, Brush brush, RectangleF r, StringFormat format)
		{
			graphics.DrawString(s, font, brush, r, format);
		}

		public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
		{
			graphics.DrawString(s, font, brush, x, y, format);
		}

		public void DrawString(string s, Font font, Brush brush, int x, int y, StringFormat format)
		{
			graphics.DrawString(s, font, brush, x, y, format);
		}

		// The text is laid out in rect with the format's alignments, then turned by angle degrees
		// (clockwise on the screen, as Graphics.RotateTransform and ImageMapWriter.AddRotatedRect
		// turn it) about ptCenter.
		public void DrawStringAngle(string s, Font font, Brush brush, RectangleF rect, StringFormat format, float angle, PointF ptCenter)
		{
			// With no turn, no Save and Restore are needed.
			if (angle == 0f)
			{
				graphics.DrawString(s, font, brush, rect, format);
				return;
			}
			// Save and Restore bracket the turn, so the caller's transform is back in place
			// afterwards.
			GraphicsState state = graphics.Save();
			RotateAbout(angle, ptCenter);
			graphics.DrawString(s, font, brush, rect, format);
			graphics.Restore(state);
		}

		// As ImageMapGraphics.DrawStringAngle (ChartFX.Internet.pdb.cs) has it: about the rect's location.
		public void DrawStringAngle(string s, Font font, Brush brush, RectangleF rect, StringFormat format, float angle)
		{
			DrawStringAngle(s, font, brush, rect, format, angle, rect.Location);
		}

		// The text is aligned around p (Near: starts at p, Center: centred on p, Far: ends at p) and
		// turned about p.
		public void DrawStringAngle(string s, Font font, Brush brush, PointF p, StringFormat format, float angle)
		{
			if (angle == 0f)
			{
				graphics.DrawString(s, font, brush, p, format);
				return;
			}
			GraphicsState state = graphics.Save();
			RotateAbout(angle, p);
			graphics.DrawString(s, font, brush, p, format);
			graphics.Restore(state);
		}

		void RotateAbout(float angle, PointF center)
		{
			// Translate, rotate, translate back: the turn is about center, not the origin.
			// Example: angle -90 about (10,10) takes (20,10) to (10,0).
			graphics.TranslateTransform(center.X, center.Y);
			graphics.RotateTransform(angle);
			graphics.TranslateTransform(-center.X, -center.Y);
		}

		public void FillPolygon(Brush brush, Point[] p)
		{
			graphics.FillPolygon(brush, p);
		}

		public void FillPolygon(Brush brush, PointF[] p)
		{
			graphics.FillPolygon(brush, p);
		}

		public void DrawPolygon(Pen pen, Point[] p)
		{
			graphics.DrawPolygon(pen, p);
		}

		public void DrawPolygon(Pen pen, PointF[] p)
		{
			graphics.DrawPolygon(pen, p);
		}

		public void FillEllipse(Brush brush, int x, int y, int w, int h)
		{
			graphics.FillEllipse(brush, x, y, w, h);
		}

		public void FillEllipse(Brush brush, float x, float y, float w, float h)
		{
			graphics.FillEllipse(brush, x, y, w, h);
		}

		public void DrawEllipse(Pen pen, int x, int y, int w, int h)
		{
			graphics.DrawEllipse(pen, x, y, w, h);
		}

		public void DrawEllipse(Pen pen, float x, float y, float w, float h)
		{
			graphics.DrawEllipse(pen, x, y, w, h);
		}

		// x2, y2 are the width and height of the ellipse (Renderer3D.cs passes r.Width, r.Height).
		public void DrawArc(Pen pen, int x, int y, int x2, int y2, double dStartAngle, double dSweepAngle)
		{
			// An empty ellipse is skipped rather than passed to GDI+.
			if (x2 <= 0 || y2 <= 0)
				return;
			graphics.DrawArc(pen, x, y, x2, y2, (float)dStartAngle, (float)dSweepAngle);
		}

		public void DrawArc(Pen pen, float x, float y, float w, float h, double dStartAngle, double dSweepAngle)
		{
			if (w <= 0f || h <= 0f)
				return;
			graphics.DrawArc(pen, x, y, w, h, (float)dStartAngle, (float)dSweepAngle);
		}

		// Angles in degrees, clockwise from the x axis, as GDI+ takes them. GDI+ refuses an empty
		// ellipse; a slice of one draws nothing.
		public void DrawPie(Pen pen, Rectangle r, double dStartAngle, double dSweepAngle)
		{
			if (r.Width <= 0 || r.Height <= 0)
				return;
			graphics.DrawPie(pen, r, (float)dStartAngle, (float)dSweepAngle);
		}

		public void FillPie(Brush brush, Rectangle r, double dStartAngle, double dSweepAngle)
		{
			if (r.Width <= 0 || r.Height <= 0)
				return;
			graphics.FillPie(brush, r, (float)dStartAngle, (float)dSweepAngle);
		}

		// Images at a point are drawn at their size in pixels: the callers lay them out with
		// image.Width / image.Size (RenderHelpers.DrawImageByMode, DevStudioLogo).
		public void DrawImage(Image image, int x, int y)
		{
			// Width and height are passed so the image's resolution does not rescale it.
			graphics.DrawImage(image, x, y, image.Width, image.Height);
		}

		public void DrawImage(Image image, float x, float y)
		{
			graphics.DrawImage(image, x, y, image.Width, image.Height);
		}

		public void DrawImage(Image image, RectangleF r)
		{
			graphics.DrawImage(image, r);
		}

		// The part r of the image (in pixels), drawn at (x, y) at its size in pixels.
		public void DrawImage(Image image, int x, int y, Rectangle r)
		{
			// GraphicsUnit.Pixel makes r a part of the image in pixels, drawn at the same pixel
			// size.
			graphics.DrawImage(image, new Rectangle(x, y, r.Width, r.Height), r, GraphicsUnit.Pixel);
		}

		public void DrawImage(Image image, float x, float y, RectangleF src)
		{
			graphics.DrawImage(image, new RectangleF(x, y, src.Width, src.Height), src, GraphicsUnit.Pixel);
		}

		public void DrawImage(Image image, Rectangle rTarget, int x, int y, int w, int h, GraphicsUnit graphicsUnit, ImageAttributes imgAttr)
		{
			graphics.DrawImage(image, rTarget, x, y, w, h, graphicsUnit, imgAttr);
		}

		public void DrawImage(Image image, RectangleF rTarget, float x, float y, float w, float h, GraphicsUnit graphicsUnit, ImageAttributes imgAttr)
		{
			// These are the target's upper-left, upper-right and lower-left corners. GDI+ maps the
			// source onto the parallelogram they make, here the rectangle itself, keeping float
			// coordinates.
			PointF[] target = new PointF[] { rTarget.Location, new PointF(rTarget.Right, rTarget.Top), new PointF(rTarget.Left, rTarget.Bottom) };
			graphics.DrawImage(image, target, new RectangleF(x, y, w, h), graphicsUnit, imgAttr);
		}

		public void FillPath(Brush brush, GraphicsPath path)
		{
			graphics.FillPath(brush, path);
		}

		public void DrawPath(Pen pen, GraphicsPath path)
		{
			graphics.DrawPath(pen, path);
		}

		// As Graphics.DrawCurve: nStart is the first point, nCount the number of segments after it.
		public void DrawCurve(Pen pen, Point[] pt, int nStart, int nCount, float fTension)
		{
			graphics.DrawCurve(pen, pt, nStart, nCount, fTension);
		}

		public void MultiplyTransform(Matrix matrix, MatrixOrder matrixOrder)
		{
			graphics.MultiplyTransform(matrix, matrixOrder);
		}

		public void RotateTransform(float angle, MatrixOrder matrixOrder)
		{
			graphics.RotateTransform(angle, matrixOrder);
		}

		public void ScaleTransform(float sx, float sy, MatrixOrder matrixOrder)
		{
			graphics.ScaleTransform(sx, sy, matrixOrder);
		}

		public void TranslateTransform(float dx, float dy, MatrixOrder matrixOrder)
		{
			graphics.TranslateTransform(dx, dy, matrixOrder);
		}

		public GraphicsState Save()
		{
			return graphics.Save();
		}

		public void Restore(GraphicsState state)
		{
			graphics.Restore(state);
		}
	}
}
