using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum FileMask
	{
		DontUseDllAttributes = 0x1000	// 2048 is BaseFrame's bar bit, 1 is MaskFlags.DISPLAY
	}
}
