/*
 * A write-only Position contract: callers can set an int, but the interface gives no getter.
 */
using System.Drawing.Drawing2D;
using SysaVo.ChartFX.Base;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	internal interface IPositionable
	{
		
		int Position
		{
			set;
		}
	}
}
