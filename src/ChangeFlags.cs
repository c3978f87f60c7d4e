/*
 * A flag set that marks which chart parts have changed, each as its own bit.
 */
using System;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum ChangeFlags
	{
		
		Header = 16,
		
		Footer = 32,
		
		Legend = 64,
		
		Axis = 128,
		
		Series = 256,
		
		Labels = 512,
		
		/// <summary>
		/// Layout is 1008, which is Header through Labels added together (16+32+64+128+256+512), so
		/// one test covers all six parts.
		/// </summary>
		Layout = 1008,
		
		Title = 4096,
		
		Grid = 8192,
		
		Background = 16384,
		
		Border = 32768,
		
		Data = 131072,
		
		Tooltip = 262144,
		
		Selection = 524288
	}
}
