using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ConstantFlag
	{
		None = 0,

		DisableText = 0x0001,

		ShowLine = 0x0002,	// set means the line is hidden: ConstantLine.ShowLine returns (flags & ShowLine) == 0

		OutsideText = 0x0004,

		DisableLine = 0x0008,	// set means the line is drawn in the back pass

		Hidden = 0x0010,

		TestView = 0x0020,

		UseLineColor = 0x0040,

		DoubleValue = 0x0080
	}
}
