using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum COD
	{
		UNCHANGE = 0x0000,

		Values = 0x0001,	// channels live in the low 4 bits (ChartData.ChannelMask); 5 and 6 are the ini and X channels

		VALUES = 0x0001,

		ZVALUES = 0x0005,	// Z columns go into the ini channel

		XVALUES = 0x0006,

		FromTable = 0x0010,

		ALLOCHIDDEN = 0x0010,	// == FromTable: new arrays start filled with hidden values

		Graphing = 0x0020,

		Insert = 0x0040,

		Append = 0x0080,

		OptimizeNoRefresh = 0x0100,

		NoScaleUpdate = 0x0200
	}
}
