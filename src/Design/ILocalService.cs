/*
 * A one-method interface whose implementers answer IsLocal with a bool and need no other members.
 */
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Internet.Server.Design
{
	public interface ILocalService
	{
		bool IsLocal();
	}
}
