using System;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Each member is one bit so styles combine, e.g. STAGGERED | INVERTED is 0x000A.
	/// </summary>
	[Flags]
	public enum AxisStyle
	{
		NOTIFY = 0x0001,

		STAGGERED = 0x0002,

		INTERLACE = 0x0004,

		INVERTED = 0x0008,

		LOGSTYLE = 0x0010,

		Crossover = 0x0020,	// 0x0040 is AxisInternalFlag.StartFromZero

		AUTOSCALE = 0x1000	// ChartData.GenerateData tests (int)styleFlags & 0x1000
	}
}
