using System;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// FirstRowAsNames and HasLabels are one bit; 0x0001 has no name here.
	/// </summary>
	[Flags]
	public enum DataProviderFlags
	{
		FirstRowAsNames = 0x0002,	// == HasLabels: the text provider sets it for a header row, the binding reads HasLabels

		HasLabels = 0x0002,

		Dynamic = 0x0004,

		UserTypes = 0x0008,

		MultiValue = 0x0010,

		VerticalOnly = 0x0020,

		ForceObject = 0x0040
	}
}
