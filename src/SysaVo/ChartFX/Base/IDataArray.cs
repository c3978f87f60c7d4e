/*
 * Values addressed by series and point, read and written through one indexer.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IDataArray
	{
		double this[int series, int point] { get; set; }
	}
}
