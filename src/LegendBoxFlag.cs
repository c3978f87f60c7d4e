/*
 * Enum with no members, so only zero or cast values exist.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	public enum LegendBoxFlag
	{
	}
}
