using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum AdornmentFlag
	{
		Default = 1	// returned by IAdornment.Draw: the background is already painted (RenderHelpers.FillRectWithAdornment)
	}
}
