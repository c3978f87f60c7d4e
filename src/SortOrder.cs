/*
 * Two sort directions; Ascending is 0, so it is the default value.
 */
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum SortOrder
	{
		
		Ascending = 0,
		
		Descending = 1
	}
}
