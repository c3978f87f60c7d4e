using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IOffscreenSurface : IDisposable
	{
		Graphics JE(object reference, int width, int height);
		Bitmap JF(bool bKeep);
	}
}
