/*
 * Read-only getters for an axis's scale, style, gridline, font and label settings, plus methods
 * that format labels, give the range and map values to pixels.
 */
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// An axis as the galleries and the scale calculators see it.
	/// </summary>
	public interface IAxisBase
	{
		double Min { get; }
		double StepBase { get; }
		double MinorStep { get; }
		double LabelValue { get; }
		int FirstLabel { get; }
		AxisStyle Style { get; }
		bool Visible { get; }
		bool Gridlines { get; }
		LineInfo GridInfo { get; }
		Font MyFont { get; }
		Color TextColor { get; }
		double[] CustomStepsArray { get; }

		string GetAxisLabel(string label);
		string GetPointLabel(string label, int series, int point);
		/// <summary>
		/// Returns the label list and its count together, the count through the out parameter.
		/// </summary>
		ILabelList GetILabelList(out int count);
		void GetMinMax(out double min, out double max, bool bView);
		/// <summary>
		/// bData picks which of the axis's value formats comes back.
		/// </summary>
		IValueFormat GetValueFormat(bool bData);
		int ValueToPixel(double value);
		void CalculateStep(PaintMarkBase paint, int pixels);
	}
}
