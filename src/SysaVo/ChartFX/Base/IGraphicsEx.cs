/*
 * Drawing surface over a System.Drawing Graphics. It mirrors the Graphics calls for lines,
 * rectangles, text, polygons, ellipses, arcs, pies, images, paths, curves, transforms and saved
 * states, and adds capability flags, smoothing, a current object and host, and rotated text. Int
 * and float overloads sit side by side so callers keep their own coordinate type. Being
 * IDisposable, it is disposed by whoever creates it once painting ends.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SysaVo.ChartFX.Base
{
	public interface IGraphicsEx : IDisposable
	{
		/// <summary>
		/// A GraphicsExCaps mask of what this surface supports, tested before using antialiasing,
		/// paths or double buffering.
		/// </summary>
		GraphicsExCaps Caps { get; }
		Graphics Graphics { get; set; }
		SmoothFlags Smooth { get; set; }
		object CurrentObject { get; set; }
		IPaintDCHost CurrentHost { get; set; }
		Region Clip { get; set; }
		Matrix Transform { get; set; }

		void DrawLine(Pen pen, int x, int y, int x2, int y2);
		void DrawLine(Pen pen, float x, float y, float x2, float y2);
		void FillRectangle(Brush brush, Rectangle r);
		void FillRectangle(Brush brush, RectangleF r);
		void FillRectangle(Brush brush, int x, int y, int w, int h);
		void FillRectangle(Brush brush, float x, float y, float w, float h);
		void FillRectangles(Brush brush, Rectangle[] rects);
		void DrawRectangle(Pen pen, int x, int y, int w, int h);
		void DrawRectangle(Pen pen, float x, float y, float w, float h);
		void DrawRectangle(Pen pen, Rectangle r);
		void DrawRectangle(Pen pen, RectangleF r);
		float GetFontHeight(Font font);
		SizeF MeasureString(string s, Font font);
		void DrawString(string s, Font font, Brush brush, RectangleF r, StringFormat format);
		void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format);
		void DrawString(string s, Font font, Brush brush, int x, int y, StringFormat format);
		/// <summary>
		/// The three rotated-text overloads place text by rectangle, by rectangle with an explicit
		/// rotation centre, or by anchor point.
		/// </summary>
		void DrawStringAngle(string s, Font font, Brush brush, RectangleF rect, StringFormat format, float angle, PointF ptCenter);
		void DrawStringAngle(string s, Font font, Brush brush, RectangleF rect, StringFormat format, float angle);
		void DrawStringAngle(string s, Font font, Brush brush, PointF p, StringFormat format, float angle);
		void FillPolygon(Brush brush, Point[] p);
		void FillPolygon(Brush brush, PointF[] p);
		void DrawPolygon(Pen pen, Point[] p);
		void DrawPolygon(Pen pen, PointF[] p);
		void FillEllipse(Brush brush, int x, int y, int w, int h);
		void FillEllipse(Brush brush, float x, float y, float w, float h);
		void DrawEllipse(Pen pen, int x, int y, int w, int h);
		void DrawEllipse(Pen pen, float x, float y, float w, float h);
		void DrawArc(Pen pen, int x, int y, int x2, int y2, double dStartAngle, double dSweepAngle);
		void DrawArc(Pen pen, float x, float y, float w, float h, double dStartAngle, double dSweepAngle);
		void DrawPie(Pen pen, Rectangle r, double dStartAngle, double dSweepAngle);
		void FillPie(Brush brush, Rectangle r, double dStartAngle, double dSweepAngle);
		void DrawImage(Image image, int x, int y);
		void DrawImage(Image image, float x, float y);
		void DrawImage(Image image, RectangleF r);
		/// <summary>
		/// x and y place the image; r, like src in the float overload, selects the part of the
		/// image drawn.
		/// </summary>
		void DrawImage(Image image, int x, int y, Rectangle r);
		void DrawImage(Image image, float x, float y, RectangleF src);
		/// <summary>
		/// Parameters follow Graphics.DrawImage's form with a destination rectangle, a source area
		/// in graphicsUnit, and image attributes.
		/// </summary>
		void DrawImage(Image image, Rectangle rTarget, int x, int y, int w, int h, GraphicsUnit graphicsUnit, ImageAttributes imgAttr);
		void DrawImage(Image image, RectangleF rTarget, float x, float y, float w, float h, GraphicsUnit graphicsUnit, ImageAttributes imgAttr);
		void FillPath(Brush brush, GraphicsPath path);
		void DrawPath(Pen pen, GraphicsPath path);
		/// <summary>
		/// nStart and nCount select part of pt, and fTension sets the curve's bend as in
		/// Graphics.DrawCurve.
		/// </summary>
		void DrawCurve(Pen pen, Point[] pt, int nStart, int nCount, float fTension);
		/// <summary>
		/// With MatrixOrder.Prepend the new operation applies before the existing transform, and
		/// with Append after it.
		/// </summary>
		void MultiplyTransform(Matrix matrix, MatrixOrder matrixOrder);
		void RotateTransform(float angle, MatrixOrder matrixOrder);
		void ScaleTransform(float sx, float sy, MatrixOrder matrixOrder);
		void TranslateTransform(float dx, float dy, MatrixOrder matrixOrder);
		/// <summary>
		/// As with Graphics.Save, the returned state lets Restore undo transform and clip changes
		/// made in between.
		/// </summary>
		GraphicsState Save();
		void Restore(GraphicsState state);
	}
}
