/*
 * A flag set for drawing in which None is zero and every other member is a distinct single bit, so
 * any mix can be stored in one int and tested with a bitwise AND.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum DrawOptions
	{
		
		None = 0,
		
		Fill = 1,
		
		Stroke = 2,
		
		Shadow = 4,
		
		Gradient = 8,
		
		Texture = 16,
		
		Glow = 32,
		
		Bevel = 64,
		
		Outline = 128,
		
		Blur = 256,
		
		Dither = 512,
		
		Antialias = 1024,
		
		UseSeriesLabels = 2048,
		
		UsePointLabels = 4096,
		
		FromTable = 8192,
		
		AutoPoints = 16384,
		
		SeriesUpdated = 32768,
		
		PointsUpdated = 65536,
		
		ResetIndexesOnSwap = 131072,
		
		PointLabelSwapDirection = 262144,
		
		PointLabelUseCount = 524288,
		
		PointLabelBackwardCalc = 1048576,
		
		/// <summary>
		/// This is the highest bit, 2097152 (1 &lt;&lt; 21), so the whole set fits in the low 22
		/// bits.
		/// </summary>
		UpdateAfterData = 2097152
	}
}
