/*
 * Empty interface: implementing it adds no members, and only a type test can detect it.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IBackAdornment
	{
	}
}
