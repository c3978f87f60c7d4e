/*
 * Text-drawing options as bit flags; LEFT is zero, so a value with neither CENTER nor RIGHT set
 * draws left-aligned.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum DrawTextFlags
	{
		LEFT = 0x0000,

		CENTER = 0x0001,

		RIGHT = 0x0002,

		VCENTER = 0x0004,

		SINGLELINE = 0x0020,

		NoClip = 0x0100,

		End = 0x8000	// ellipsis at the end
	}
}
