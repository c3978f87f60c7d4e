using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum PaintBar
	{
		Print = 0x8000,	// 1 to 0x4000 are BaseFrame's paint passes

		PrintPreview = 0x10000
	}
}
