/*
 * An enum with one member; Default is its only named value.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	internal enum StatusCode
	{
		
		Default = 25008
	}
}
