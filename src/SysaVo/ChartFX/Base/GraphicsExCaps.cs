using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum GraphicsExCaps
	{
		Antialiasing = 0x0001,

		Path = 0x0002,	// 0x0004 is Renderer3D's 'draw polygons as lines'

		DoubleBuffered = 0x0008
	}
}
