/*
 * Two directions, Forward as 1 and Backward as 2; zero is unnamed, so the default value matches
 * neither.
 */
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum ScrollDirection
	{
		
		Forward = 1,
		
		Backward = 2
	}
}
