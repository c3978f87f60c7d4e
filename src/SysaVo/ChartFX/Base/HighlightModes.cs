/*
 * Combinable highlight bits; HighlightMode repeats Points and User as internal constants.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum HighlightModes
	{
		Normal = 0,

		Enabled = 0x0001,

		Dim = 0x0002,

		Points = 0x0004,

		User = 0x0008
	}
}
