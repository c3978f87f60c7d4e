/*
 * Scheme choice with two values: None (0) or Custom (1).
 */
namespace SysaVo.ChartFX.Base
{
	public enum Scheme
	{
		None = 0,

		Custom = 1
	}
}
