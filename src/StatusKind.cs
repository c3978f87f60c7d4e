/*
 * Status levels in which Failure and Critical share 4096, and four further codes, 4097 to 4100,
 * are counted up from Critical.
 */
using System.Reflection.Emit;
using System.Threading;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum StatusKind
	{
		None = 0,
		Info = 1,
		Warning = 2,
		Failure = 4096,
		Critical = 0x1000,
		Timeout = Critical+1,
		Cancelled = Critical+2,
		Disconnected = Critical+3,
		ServerBusy = Critical+4
	}
}
