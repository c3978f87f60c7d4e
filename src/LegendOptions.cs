/*
 * A flag set for legend sides, display modes and axis parts, built from single bits and their
 * unions.
 */
using System;
using System.Drawing.Text;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum LegendOptions
	{
		
		None = 0,
		
		Top = 1,
		
		Bottom = 2,
		
		Left = 4,
		
		/// <summary>
		/// AllSides is Top | Bottom | Left, that is 1 + 2 + 4 = 7.
		/// </summary>
		AllSides = 7,
		
		Hidden = 0x8000,
		
		Compact = 0x4000,
		
		Wide = 0x2000,
		
		Tall = 0x4000,
		
		Visible = 0x8000,
		
		SCROLLBAR = 0x0010,
		
		AXIS = 0x0020,
		
		AXISRESIZE = 0x0040,
		
		ALLAXIS = 0x0070	// every part: AxisCollection.HitTestAxes asks with it
	}
}
