/*
 * A contract for value math: normalising a range in place, interpolating, computing steps and
 * ranges, and formatting a value through an IValueFormat.
 */
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal interface IValueCalculator
	{
		void Normalize(ref double min, ref double max) ;

		double Interpolate(double start, double end) ;

		double ComputeStep(bool flag, double min, double max, double step, ref bool changed) ;

		/// <summary>
		/// Reports through two out flags whether min or max changed, and can adjust step by
		/// reference.
		/// </summary>
		double ComputeRange(double min, double max, out bool minChanged, out bool maxChanged, ref double step) ;

		string FormatValue(double value, IValueFormat format) ;

		bool DataDriven {get;}
	}
}
