/*
 * Title option bits, one per value, so they combine freely; there is no named zero value.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum TitleFlag
	{
		NoPaint = 0x0001,

		NoObjects = 0x0002,

		IncludeMargin = 0x0004,

		DockLocked = 0x0008,

		InSize = 0x0010,

		PropagateMargin = 0x0020,

		NoMoreLayoutTransform = 0x0040,

		NoTextLayoutTransform = 0x0080
	}
}
