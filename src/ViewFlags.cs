/*
 * Display toggles as the single bits 1 to 32, for example ShowGrid | ShowLegend = 9.
 */
using System;
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum ViewFlags
	{
		
		ShowGrid = 1,
		
		ShowLabels = 2,
		
		ShowTitle = 4,
		
		ShowLegend = 8,
		
		ShowMarkers = 16,
		
		ShowValues = 32
	}
}
