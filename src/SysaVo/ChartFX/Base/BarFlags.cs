using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum BarFlags
	{
		Float = 1	// 8 is BaseFrame's known bar
	}
}
