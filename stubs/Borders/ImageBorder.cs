// Stand-in for SysaVo.ChartFX.Borders.ImageBorder from another product of the same maker (the borders library);
// not part of ChartFX.Internet. Written from its callers here: a border object that the page's <Extensions>
// markup can name (Design/ExtensionsBuilder.cs) and that the chart draws around itself (IAdornment).
using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Borders
{
	/// <summary>
	/// A border of Width pixels around the chart, painted with an image (tiled) or, without one, with Color.
	/// </summary>
	public class ImageBorder : IAdornment, IBorderAdornment, IDisposable
	{
		// the frame paints the background inside the border, and this adornment is a border (as DefaultBorder says)
		const AdornmentFlag FillsBack = (AdornmentFlag)4;
		const AdornmentFlag HasBorder = (AdornmentFlag)32;

		IAdornmentHost host;
		Color color = Color.Gray;
		int width = 8;
		Image image;

		public ImageBorder()
		{
		}

		/// <summary>
		/// The colour of the border where there is no image.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; Changed(); }
		}

		/// <summary>
		/// The width of the border, in pixels.
		/// </summary>
		public int Width
		{
			get { return width; }
			set { width = Math.Max(value, 0); Changed(); }
		}

		/// <summary>
		/// The image the border is painted with; null paints it with Color.
		/// </summary>
		public Image Image
		{
			get { return image; }
			set { image = value; Changed(); }
		}

		IAdornmentHost IAdornment.Host
		{
			get { return host; }
			set { host = value; }
		}

		AdornmentFlags IAdornment.Flags
		{
			get { return FillsBack | HasBorder; }
		}

		void IAdornment.RecalcLayout(AdornmentItem dataType, ref Rectangle ptBounds, ref Rectangle rc, int iData)
		{
			if (dataType != AdornmentItem.Frame)
				return;
			Deflate(ref ptBounds);
			Deflate(ref rc);
		}

		void IAdornment.GetInternalOffset(IAdornment target, InternalBorder dataType, out int x, out int y)
		{
			x = width;
			y = width;
		}

		AdornmentFlags IAdornment.Draw(AdornmentItem dataType, IGraphicsEx graphicsex, ref Rectangle rc, ref AdornmentInfo adornmentInfo, ref PaintInfo paint)
		{
			if (dataType != AdornmentItem.Frame)
				return (AdornmentFlags)0;
			AdornmentFlags result = (AdornmentFlags)0;
			Rectangle inside = rc;
			Deflate(ref inside);
			if (!adornmentInfo.bNoBack && adornmentInfo.clrBack.A != 0 && inside.Width > 0 && inside.Height > 0)
			{
				using (Brush back = new SolidBrush(adornmentInfo.clrBack))
					graphicsex.FillRectangle(back, inside);
				result |= AdornmentFlag.Default;
			}
			using (Brush brush = CreateBrush())
			{
				foreach (Rectangle side in Sides(rc, inside))
				{
					if (side.Width > 0 && side.Height > 0)
						graphicsex.FillRectangle(brush, side);
				}
			}
			rc = inside;
			return result;
		}

		void IAdornment.Draw(Graphics g, Rectangle rc, Color backColor)
		{
			if (rc.Width <= 0 || rc.Height <= 0)
				return;
			Rectangle inside = rc;
			Deflate(ref inside);
			if (!backColor.IsEmpty)
			{
				using (Brush back = new SolidBrush(backColor))
					g.FillRectangle(back, inside);
			}
			using (Brush brush = CreateBrush())
			{
				foreach (Rectangle side in Sides(rc, inside))
				{
					if (side.Width > 0 && side.Height > 0)
						g.FillRectangle(brush, side);
				}
			}
		}

		public void Dispose()
		{
		}

		Brush CreateBrush()
		{
			if (image != null)
				return new TextureBrush(image);
			return new SolidBrush(color);
		}

		// the four bands between the outer rectangle and the inner one
		static Rectangle[] Sides(Rectangle outer, Rectangle inner)
		{
			return new Rectangle[] {
				Rectangle.FromLTRB(outer.Left, outer.Top, outer.Right, inner.Top),
				Rectangle.FromLTRB(outer.Left, inner.Bottom, outer.Right, outer.Bottom),
				Rectangle.FromLTRB(outer.Left, inner.Top, inner.Left, inner.Bottom),
				Rectangle.FromLTRB(inner.Right, inner.Top, outer.Right, inner.Bottom)
			};
		}

		void Deflate(ref Rectangle r)
		{
			r.Inflate(-width, -width);
			if (r.Width < 0)
				r.Width = 0;
			if (r.Height < 0)
				r.Height = 0;
		}

		void Changed()
		{
			if (host != null)
				host.RecalcLayout(true);
		}
	}
}
