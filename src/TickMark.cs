/*
 * Tick placement bits; Inside | Outside (3) puts ticks on both sides.
 */
using System;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	public enum TickMark
	{
		NONE = 0,

		Inside = 0x0001,

		Outside = 0x0002
	}
}
