using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ChartType
	{
		Stacked = 0x0001,

		Unstacked = 0x0002,

		Error = 0x0004,

		Spark = 0x0008,

		ThreeDeeLine = 0x0010,

		PointLine = 0x0020,

		Combined = 0x0040,

		Lines3d = 0x0080,

		Scatter = 0x0100,

		BottomMode = 0x0400,	// 0x0200 is the horizontal chart that ChartDisplayInfo tests as (ChartType)512

		PercentageLabel = 0x0800,

		ShowPercent = 0x0800,	// == PercentageLabel: Pyramid asks for the percentages under this name

		Doughnut = 0x1000,

		MultipleColors = 0x2000,

		Pareto = 0x4000
	}
}
