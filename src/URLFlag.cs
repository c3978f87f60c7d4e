/*
 * Values come from declaration order, so Jump is 0, which is also the default, and Reload is 1,
 * the only set bit.
 */
using System;
using System.Security;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	public enum URLFlag
	{
		Jump,
		Reload
	}
}
