using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// A bitmap to paint into off the screen (BaseFrame.RenderToBitmap): CreateGraphics makes the bitmap
	/// and returns its Graphics, GetBitmap hands back the finished bitmap.
	/// </summary>
	public class OffscreenSurface : IOffscreenSurface
	{
		Bitmap bitmap;
		Graphics graphics;
		bool kept;

		// A new transparent 32-bit bitmap of width x height (GDI+ has no empty bitmap: at least
		// 1 x 1). When reference is a Graphics, the bitmap takes its resolution.
		public Graphics CreateGraphics(object reference, int width, int height)
		{
			// Frees the previous Graphics and bitmap (a kept bitmap is only dropped), so calling
			// this again replaces the surface.
			Release();
			width = Math.Max(1, width);
			height = Math.Max(1, height);
			Graphics g = reference as Graphics;
			if (g != null)
				bitmap = new Bitmap(width, height, g);
			else
				bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			graphics = Graphics.FromImage(bitmap);
			// A new bitmap belongs to the surface again until GetBitmap(true).
			kept = false;
			return graphics;
		}

		// Flushes the painting into the bitmap and returns it. bKeep: the caller keeps the bitmap
		// (BaseFrame.RenderToBitmap returns it after disposing the surface), so Dispose leaves it
		// alone; otherwise the bitmap stays the surface's and dies with it.
		public Bitmap GetBitmap(bool bKeep)
		{
			// A Sync flush puts all pending drawing into the bitmap before the caller reads it.
			if (graphics != null)
				graphics.Flush(FlushIntention.Sync);
			if (bKeep)
				kept = true;
			return bitmap;
		}

		public void Dispose()
		{
			Release();
		}

		void Release()
		{
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
			if (bitmap != null)
			{
				// A kept bitmap is only dropped, not disposed: the caller owns it now.
				if (!kept)
					bitmap.Dispose();
				bitmap = null;
			}
			kept = false;
		}
	}
}
