using System;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// Several names share a value, so ToString may print either alias. Test sides with masks, as
	/// Bottom carries Top's bit.
	/// </summary>
	[Flags]
	public enum Docked
	{
		Top = 0x0001,

		Horizontal = 0x0001,	// == Top: a bar docked at the top or bottom lies horizontally

		Bottom = 0x0005,	// Top's bit and 4: ChartUtils.DockBarBounds tests (dock & Top) for both, (dock == Top) for the top

		Right = 0x0002,

		Vertical = 0x0002,	// == Right

		Left = 0x0006,	// Right's bit and 4, likewise

		Outside = 0x0010,

		Inside = 0x0020,

		Floating = 0x0400	// DataEditor tests (int)docked & 1024
	}
}
