/*
 * Style flags; KeepOutChartArea, the only member, is bit 0x0001.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ChartStyle
	{
		KeepOutChartArea = 0x0001
	}
}
