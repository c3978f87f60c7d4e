/*
 * Chart type property bits; ChartData tests Positioning through TypeFlags.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum TypeProp
	{
		PointLegend = 0x0001,

		Categorical = 0x0002,

		Positioning = 0x0004
	}
}
