/*
 * Alignment of tools: Near, Center, Far or Spread.
 */
namespace SysaVo.ChartFX.Base
{
	public enum ToolAlignment
	{
		Near = 0,

		Center = 1,

		Far = 2,

		Spread = 3
	}
}
