/*
 * Highlight modes with None as zero, then Auto, Marker and Series as 1, 2 and 4.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;

namespace SysaVo.ChartFX.Internet.Server
{
	public enum HighlightData
	{
		None = 0x0000,
		Auto = 0x0001,
		Marker = 0x0002,
		Series = 0x0004
	}
}
