/*
 * Notification codes; only DataBinding, 1, is declared, so zero has no name.
 */
namespace SysaVo.ChartFX.Base
{
	public enum NOTIFY
	{
		DataBinding = 1
	}
}
