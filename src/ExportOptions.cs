/*
 * Export content switches as the single bits 0x1 to 0x8; joining them with | includes several
 * parts at once.
 */
using System;
using SysaVo.ChartFX.Base;
using System.IO.Compression;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum ExportOptions
	{
		
		IncludeData = 0x0001,
		
		IncludeLabels = 0x0002,
		
		IncludeLegend = 0x0004,
		
		IncludeTitle = 0x0008
	}
}
