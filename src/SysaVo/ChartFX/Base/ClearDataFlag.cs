/*
 * Which data arrays to clear; ALL_AXES is 7, the other three ORed.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ClearDataFlag
	{
		Data = 1,

		XData = 2,

		IniData = 4,

		ALL_AXES = 7
	}
}
