/*
 * Data style flags that combine with '|': each style has its own bit, and None is 0.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum DataStyle
	{
		None = 0,

		AutoDetectSeries = 0x0001,

		AutoXY = 0x0002,

		First2ValuesXY = 0x0004,

		DynamicData = 0x0008,

		MultiSeriesData = 0x0010,

		NoColumnLegends = 0x0020,

		NoLabelsByDefault = 0x0040
	}
}
