/*
 * Two states, Open as 1 and Closed as 2; zero is unnamed.
 */
using System.Runtime.CompilerServices;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum ToggleState
	{
		
		Open = 1,
		
		Closed = 2
	}
}
