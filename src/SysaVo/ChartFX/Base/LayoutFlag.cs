/*
 * No named members: the type only tags integers cast to it.
 */
namespace SysaVo.ChartFX.Base
{
	public enum LayoutFlag
	{
	}
}
