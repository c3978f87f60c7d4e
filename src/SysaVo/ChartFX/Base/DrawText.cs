using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// Draws strings in one colour with one alignment, inside a rectangle or around a point, as
	/// the DT flags ask, optionally turned by an angle.
	/// </summary>
	public class DrawText : IDisposable
	{
		Color color;
		StringAlignment alignment;
		StringAlignment lineAlignment;
		DrawTextFlags flags;
		// Tenths of a degree, counter-clockwise, as Title.cs (900 = left dock, reads upwards;
		// 2700 = right dock, reads downwards) and ConstantLine.cs give it.
		int escapement;
		// Turn about the centre of the rectangle (Title.cs and ConstantLine.cs turn the
		// rectangle by 90 degrees about its centre before they call DrawString); otherwise about
		// its top left corner.
		bool rotateAboutCenter;
		SolidBrush brush;
		StringFormat format;

		/// <summary>
		/// No flags and no angle: straight text, clipped, with no ellipsis.
		/// </summary>
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment)
			: this(color, alignment, lineAlignment, 0, 0, 0, false)
		{
		}

		// escapement is the angle of the line of text and orientation that of each character, both
		// in tenths of a degree counter-clockwise (the callers pass the same value twice); GDI+ keeps
		// the characters upright on their line, so the text is turned by escapement.
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment, DrawTextFlags flags, int escapement, int orientation, bool rotateAboutCenter)
		{
			this.color = color;
			this.alignment = alignment;
			this.lineAlignment = lineAlignment;
			this.flags = flags;
			this.escapement = escapement;
			this.rotateAboutCenter = rotateAboutCenter;
		}

		// The same drawer in another colour (DisplayBaseCollection.cs: an axis section's text colour).
		public DrawText(DrawText drawText, Color color)
			: this(color, StringAlignment.Near, StringAlignment.Near)
		{
			// A null drawer gives Near alignments, no flags and no angle. The brush and format are
			// not shared; the copy builds its own.
			if (drawText != null)
			{
				alignment = drawText.alignment;
				lineAlignment = drawText.lineAlignment;
				flags = drawText.flags;
				escapement = drawText.escapement;
				rotateAboutCenter = drawText.rotateAboutCenter;
			}
		}

		// The alignments from Win32-style DT flags: LEFT / CENTER / RIGHT across, VCENTER down
		// (DataEditor.cs).
		public static DrawText FromDT(Color color, DrawTextFlags flags)
		{
			StringAlignment h = StringAlignment.Near;
			// LEFT is 0 and gives Near. CENTER is tested before RIGHT, so flags with both bits
			// centre the text.
			if ((flags & DrawTextFlags.CENTER) == DrawTextFlags.CENTER)
				h = StringAlignment.Center;
			else if ((flags & DrawTextFlags.RIGHT) == DrawTextFlags.RIGHT)
				h = StringAlignment.Far;
			StringAlignment v = StringAlignment.Near;
			if ((flags & DrawTextFlags.VCENTER) == DrawTextFlags.VCENTER)
				v = StringAlignment.Center;
			return new DrawText(color, h, v, flags, 0, 0, false);
		}

		// GalleryImp.cs recolours one drawer for each point.
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
				// The cached brush follows the new colour; the cached format is unaffected.
				if (brush != null)
					brush.Color = value;
			}
		}

		public void DrawString(IGraphicsEx gx, Font font, string text, ref Rectangle r)
		{
			DrawString(gx, font, text, ref r, Color.Empty);
		}

		// clr, unless empty, draws this string in another colour (DataEditor.cs: the highlighted cell).
		// The rectangle is not changed (ChartDisplayInfo.cs draws twice into the same one).
		public void DrawString(IGraphicsEx gx, Font font, string text, ref Rectangle r, Color clr)
		{
			if (text == null || text.Length == 0)
				return;
			// An empty or inverted rectangle draws nothing unless NoClip lets the text spill
			// outside it.
			if ((r.Width <= 0 || r.Height <= 0) && !Has(DrawTextFlags.NoClip))
				return;
			text = PrepareText(text);
			if (Has(DrawTextFlags.End))
				text = CutWithEllipsis(gx, font, text, r.Width);
			// A one-off brush for clr, disposed below; the cached brush keeps this drawer's
			// colour.
			Brush textBrush = clr.IsEmpty ? GetBrush() : new SolidBrush(clr);
			StringFormat sf = GetFormat();
			RectangleF rf = r;
			if (escapement == 0)
				gx.DrawString(text, font, textBrush, rf, sf);
			else if (rotateAboutCenter)
				gx.DrawStringAngle(text, font, textBrush, rf, sf, Angle, new PointF(rf.X + rf.Width / 2f, rf.Y + rf.Height / 2f));
			else
				gx.DrawStringAngle(text, font, textBrush, rf, sf, Angle);
			if (textBrush != brush)
				textBrush.Dispose();
		}

		// Around the point: Near starts the text at it, Center centres the text on it, Far ends the
		// text at it, across and down (Pie.cs, GalleryImp.cs).
		public void DrawString(IGraphicsEx gx, Font font, string text, Point pt)
		{
			// End is not applied here, since there is no width to cut to.
			if (text == null || text.Length == 0)
				return;
			text = PrepareText(text);
			if (escapement == 0)
				gx.DrawString(text, font, GetBrush(), pt.X, pt.Y, GetFormat());
			else
				gx.DrawStringAngle(text, font, GetBrush(), (PointF)pt, GetFormat(), Angle);
		}

		/// <summary>
		/// Brush and format are rebuilt on next use, so a disposed drawer can still draw.
		/// </summary>
		public void Dispose()
		{
			if (brush != null)
			{
				brush.Dispose();
				brush = null;
			}
			if (format != null)
			{
				format.Dispose();
				format = null;
			}
		}

		// IGraphicsEx turns clockwise in degrees (ImageMapWriter.AddRotatedRect, Graphics.RotateTransform).
		float Angle
		{
			get
			{
				// Example: escapement 900 gives -90, a quarter turn counter-clockwise on the
				// screen; 2700 gives -270.
				return -escapement / 10f;
			}
		}

		bool Has(DrawTextFlags flag)
		{
			// A zero flag such as LEFT never counts as set. Without this test, (flags & 0) == 0
			// would always be true.
			return flag != 0 && (flags & flag) == flag;
		}

		// SINGLELINE: line breaks do not break the line.
		string PrepareText(string text)
		{
			if (Has(DrawTextFlags.SINGLELINE) && text.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
				text = text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
			return text;
		}

		// End: each line that is wider than the rectangle loses its end to an ellipsis, so that
		// it fits (done here rather than by StringTrimming, which libgdiplus ignores on a line
		// that does not wrap).
		static string CutWithEllipsis(IGraphicsEx gx, Font font, string text, int width)
		{
			string[] lines = text.Split('\n');
			bool cut = false;
			for (int i = 0; i < lines.Length; i++)
			{
				// Lines are split on '\n' only, so the '\r' is dropped before measuring. A cut
				// line loses it; an uncut one keeps it.
				string line = lines[i].TrimEnd('\r');
				if (line.Length == 0 || gx.MeasureString(line, font).Width <= width)
					continue;
				// fits is the longest length known to fit with the ellipsis, tooLong the shortest
				// known not to fit; they close in until adjacent. If no prefix fits, fits stays 0
				// and the line becomes the ellipsis alone.
				int fits = 0, tooLong = line.Length;
				while (tooLong - fits > 1)
				{
					int n = (fits + tooLong) / 2;
					// Trailing spaces are trimmed before the ellipsis is added, both when
					// measuring and in the result.
					if (gx.MeasureString(line.Substring(0, n).TrimEnd() + Ellipsis, font).Width <= width)
						fits = n;
					else
						tooLong = n;
				}
				lines[i] = line.Substring(0, fits).TrimEnd() + Ellipsis;
				cut = true;
			}
			// When nothing was cut, the original string is returned, '\r' included.
			return cut ? string.Join("\n", lines) : text;
		}

		const string Ellipsis = "\u2026";

		SolidBrush GetBrush()
		{
			if (brush == null)
				brush = new SolidBrush(color);
			return brush;
		}

		// No word wrap (none of the flags asks for it: the callers size their rectangles to the
		// unwrapped text, Title.cs, ConstantLine.cs); clipped to the rectangle unless NoClip.
		StringFormat GetFormat()
		{
			// Built once at first use. The alignments and flags it copies are set only in the
			// constructors.
			if (format == null)
			{
				format = new StringFormat();
				format.Alignment = alignment;
				format.LineAlignment = lineAlignment;
				StringFormatFlags formatFlags = StringFormatFlags.NoWrap;
				if (Has(DrawTextFlags.NoClip))
					formatFlags |= StringFormatFlags.NoClip;
				format.FormatFlags = formatFlags;
				format.Trimming = StringTrimming.None;
			}
			return format;
		}
	}
}
