/*
 * Alignment choices numbered 0 to 3: Start, Center and End, then Stretch.
 */
using System.Reflection.Emit;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Base
{
	internal enum Placement
	{
		
		Start = 0,
		
		Center = 1,
		
		End = 2,
		
		Stretch = 3
	}
}
