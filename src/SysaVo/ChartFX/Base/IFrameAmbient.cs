/*
 * No members: implementing it only marks the type.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IFrameAmbient
	{
	}
}
