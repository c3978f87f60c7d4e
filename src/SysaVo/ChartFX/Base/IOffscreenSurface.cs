/*
 * A disposable off-screen drawing target: it creates a Graphics of a given width and height and
 * returns its bitmap.
 */
using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IOffscreenSurface : IDisposable
	{
		Graphics CreateGraphics(object reference, int width, int height);
		Bitmap GetBitmap(bool bKeep);
	}
}
