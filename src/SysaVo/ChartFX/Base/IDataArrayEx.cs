/*
 * Adds flat-index reads, a bound data object, clearing and reordering to IDataArray.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IDataArrayEx : IDataArray
	{
		double this[int index] { get; }
		COD Channel { get; set; }
		IData DataObj { get; set; }
		bool HasData { get; }
		void ClearData();
		void ReOrder(int series, int points, bool allocHidden);
	}
}
