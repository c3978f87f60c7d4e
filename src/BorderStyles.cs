/*
 * A flag set for borders: five single-bit line or shape styles valued 1 to 16, a zero No value,
 * and two extra bits, 32 and 64, that can be combined with any of them.
 */
using System;
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum BorderStyles
	{
		
		Solid = 1,
		
		Dashed = 2,
		
		Dotted = 4,
		
		Double = 8,
		
		Rounded = 16,
		
		No = 0,
		
		fillBack = 32,
		
		fullBorder = 64
	}
}
