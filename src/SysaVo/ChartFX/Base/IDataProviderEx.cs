/*
 * Returns an array of DataType values for the requested DataProviderEx kind.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IDataProviderEx
	{
		SysaVo.ChartFX.Internet.Server.DataType[] GetObjectEx(DataProviderEx what);
	}
}
