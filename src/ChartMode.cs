/*
 * A plain, non-flag list of chart modes numbered 0 to 5, where NewData reuses the value 4.
 */
using SysaVo.ChartFX.Base;
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum ChartMode
	{
		
		Normal = 0,
		
		Zoomed = 1,
		
		Panned = 2,
		
		Fitted = 3,
		
		Rotated = 4,
		
		Custom = 5,
		
		NewData = 4	// ExtensionManager.s_aTypes[4] is IDataX
	}
}
