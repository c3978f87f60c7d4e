using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ScaleFlags
	{
		PrnLogInvalid = 0x0010,	// the low 4 bits are the axis sides (AxisCollection.UpdateScaleFlags)

		LogInvalid = 0x0020,	// part of the initial (ScaleFlags)41 = LogInvalid | left | bottom

		AutoMinMax = 0x0040,

		AutoDataScale = 0x0080
	}
}
