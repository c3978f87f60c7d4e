/*
 * Declares one extended data provider item, Properties, with the value 1.
 */
namespace SysaVo.ChartFX.Base
{
	public enum DataProviderEx
	{
		Properties = 1
	}
}
