using System;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	public enum ImgMap
	{
		SearchWithAlt = 0x0001,

		OutputAlts = 0x0002	// 4 and 8 are ChartInternalFlag's, 16 is DevStudioLogo's
	}
}
