/*
 * Three actions numbered by declaration order: Save is 0, Load is 1 and Reset is 2.
 */
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Internet.Server
{
	public enum PersonalizedAction
	{
		Save,
		Load,
		Reset
	}
}
