/*
 * Empty interface with no members, so implementing it adds no obligations.
 */
namespace SysaVo.ChartFX.Extensions
{
	public interface IDataX
	{
	}
}
