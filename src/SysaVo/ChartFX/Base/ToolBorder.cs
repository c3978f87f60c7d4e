/*
 * Border choice for tools, with two values: None or NoBorder.
 */
namespace SysaVo.ChartFX.Base
{
	public enum ToolBorder
	{
		None = 0,

		NoBorder = 1
	}
}
