/*
 * Builds the IUIObject for a painted object; GraphicsEx stores one of these hosts as CurrentHost.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IPaintDCHost
	{
		IUIObject BuildUIObject(object obj);
	}
}
