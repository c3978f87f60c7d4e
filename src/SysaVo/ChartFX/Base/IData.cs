/*
 * Chart data held as series by points, with value, x-value and initial-value arrays; the methods
 * resize it, fit a new value into a channel, and convert between point, index and offset
 * numbering.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IData
	{
		int Series { get; set; }
		int Points { get; set; }
		IDataArrayEx Values { get; set; }
		IDataArrayEx XValues { get; set; }
		IDataArrayEx IniValues { get; set; }
		void AdjustSize(int nSeries, int nPoints);
		void FitNewValue(int nSeries, int nPoint, COD nChannel, double dValue);
		int GetDataIndex(int nSeries, int nValue);
		int GetDataIndexFromOffset(int nSeries, int nValue);
		int GetPointFromIndex(int nPointNow);
		int GetValueIndexFromOffset(int nValue);
		double NoHiddenValue(int nIndex);
	}
}
