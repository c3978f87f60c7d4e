/*
 * Combinable flags in which UseDefaults, zero, means that none of the bits is set.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum MultiFlag
	{
		UseDefaults = 0,

		OuterMark = 0x0001,

		Visibility = 0x0002,

		DBVisible = 0x0002,	// == Visibility

		Stacked = 0x0004,

		YAxis = 0x0008,

		HiLowClose = 0x0010,

		Separated = 0x0020
	}
}
