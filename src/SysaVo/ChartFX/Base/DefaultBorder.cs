using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The plain border of the chart: a solid line, one pixel wide, in Color, around the frame.
	/// BaseFrame.PaintFrame creates one in its first paint pass when the front adornment has no
	/// border of its own; it can also be the chart's border object itself.
	/// </summary>
	public class DefaultBorder : IAdornment, IDisposable
	{
		const int BorderWidth = 1;

		// IAdornment.Flags bits as BaseFrame reads them (BaseFrame.cs): the frame paints the
		// background (BorderStyles.fillBack, BaseFrame.UpdateBorderFlag), and this adornment is a border.
		const AdornmentFlag FillsBack = (AdornmentFlag)4;
		const AdornmentFlag HasBorder = (AdornmentFlag)32;

		IAdornmentHost host;
		Color color = Color.Black;

		public DefaultBorder()
		{
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		IAdornmentHost IAdornment.Host
		{
			get
			{
				return host;
			}
			set
			{
				host = value;
			}
		}

		AdornmentFlags IAdornment.Flags
		{
			get
			{
				return FillsBack | HasBorder;
			}
		}

		// The frame's bounds and its background both lie inside the line (BaseFrame.LayoutFrame and
		// PaintFrame: what is left of ptBounds goes to the bars and the chart, rc is where the
		// background is filled and rBack.Location becomes the adornment offset).
		void IAdornment.RecalcLayout(AdornmentItem dataType, ref Rectangle ptBounds, ref Rectangle rc, int iData)
		{
			if (dataType != AdornmentItem.Frame)
				return;
			Deflate(ref ptBounds);
			Deflate(ref rc);
		}

		// Whatever lies inside the border starts one line width in from its corner.
		void IAdornment.GetInternalOffset(IAdornment target, InternalBorder dataType, out int x, out int y)
		{
			x = BorderWidth;
			y = BorderWidth;
		}

		// Paints the line around rc (BaseFrame.PaintFrame passes its DrawRect) and leaves in rc the
		// space inside it, which becomes PaintInfo.r for the bars. The background is the frame's
		// to paint (adornmentInfo.bNoBack); when it is not, the inside is filled with clrBack and
		// the result says so (AdornmentFlag.Default, as RenderHelpers.FillRectWithAdornment reads it).
		AdornmentFlags IAdornment.Draw(AdornmentItem dataType, IGraphicsEx graphicsex, ref Rectangle rc, ref AdornmentInfo adornmentInfo, ref PaintInfo paint)
		{
			if (dataType != AdornmentItem.Frame)
				return (AdornmentFlags)0;
			AdornmentFlags result = (AdornmentFlags)0;
			Rectangle inside = rc;
			Deflate(ref inside);
			if (!adornmentInfo.bNoBack && adornmentInfo.clrBack.A != 0 && inside.Width > 0 && inside.Height > 0)
			{
				Brush back = new SolidBrush(adornmentInfo.clrBack);
				graphicsex.FillRectangle(back, inside);
				back.Dispose();
				result |= AdornmentFlag.Default;
			}
			if (rc.Width > 0 && rc.Height > 0 && color.A != 0)
			{
				Pen pen = new Pen(color, BorderWidth);
				graphicsex.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
				pen.Dispose();
			}
			rc = inside;
			return result;
		}

		// A picture of the border alone: rc filled with backColor and the line around it.
		void IAdornment.Draw(Graphics g, Rectangle rc, Color backColor)
		{
			if (rc.Width <= 0 || rc.Height <= 0)
				return;
			if (!backColor.IsEmpty)
			{
				Brush back = new SolidBrush(backColor);
				g.FillRectangle(back, rc);
				back.Dispose();
			}
			if (color.A != 0)
			{
				Pen pen = new Pen(color, BorderWidth);
				g.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
				pen.Dispose();
			}
		}

		public void Dispose()
		{
		}

		static void Deflate(ref Rectangle r)
		{
			r.Inflate(-BorderWidth, -BorderWidth);
			if (r.Width < 0)
				r.Width = 0;
			if (r.Height < 0)
				r.Height = 0;
		}
	}
}
