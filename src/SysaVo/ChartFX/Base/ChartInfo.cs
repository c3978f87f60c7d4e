/*
 * Holds one constant: a registry key path, without its hive root.
 */
namespace SysaVo.ChartFX.Base
{
	internal static class ChartInfo
	{
		internal const string RegistryPath = @"Software\SysaVo\ChartFX.Internet";
	}
}
