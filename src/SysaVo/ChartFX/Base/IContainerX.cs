/*
 * An interface without members, so implementers owe nothing to it.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IContainerX
	{
	}
}
