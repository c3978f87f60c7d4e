using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum GalleryAttrFlag
	{
		XY = 0x1000,	// above every HitType bit: ChartDisplayInfo casts the hit type into these flags

		Initial = 0x2000
	}
}
