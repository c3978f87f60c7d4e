/*
 * Three error codes, all negative from -1 to -3, which keeps them apart from zero and positive
 * values.
 */
using Microsoft.Win32;
using System.Reflection;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum ErrorCode
	{
		
		Unknown = -1,
		
		Invalid = -2,
		
		Missing = -3
	}
}
