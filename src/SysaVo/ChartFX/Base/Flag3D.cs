using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum Flag3D
	{
		Nothing = 0,

		Lineal3d = 0x0001,	// Renderer3D's outline bit

		Hide = 0x0004,	// Renderer3D's hole bit (doughnut)

		Horizontal = 0x0008,	// 0x0010 is Renderer3D's inset bit

		TransparentLines = 0x0020,

		Flat = 0x0040,

		DoubleSurface = 0x0080
	}
}
