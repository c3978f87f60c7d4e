/*
 * Real-time option bits; None (0) means that no option is set.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum RealTimeStyle
	{
		None = 0,

		RawOrder = 0x0001
	}
}
