/*
 * Sample data for designing a gallery: desired series and point counts, random values, and a
 * range.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IGalleryDesign
	{
		int DesiredSeries { get; }
		int DesiredPoints { get; }
		void GetRandomData(double[] data, System.Random r);
		double SetRange(double min, double max);
	}
}
