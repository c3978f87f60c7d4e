/*
 * Declares an enum with no named values; its default value is 0.
 */
namespace SysaVo.ChartFX.Base
{
	public enum DesignProperty
	{
	}
}
