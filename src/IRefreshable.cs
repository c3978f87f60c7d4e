/*
 * Implementers supply a single Refresh method that takes no arguments and returns nothing.
 */
using SysaVo.ChartFX.Base;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	internal interface IRefreshable
	{
		void Refresh() ;
	}
}
