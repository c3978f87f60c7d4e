/*
 * Enum with no named members; every value in use is a cast integer.
 */
namespace SysaVo.ChartFX.Base
{
	public enum LayoutClientState
	{
	}
}
