/*
 * Two combinable flags for painting a mark; zero has no name.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum PaintMarkFlags
	{
		Legend = 0x0001,

		HighlightSlice = 0x0002
	}
}
