namespace SysaVo.ChartFX.Base
{
	public enum Gallery
	{
		Lines = 1,

		Bar = 2,	// Bar.GetProperties: 2 Bar, 12 Cube, 20 Gantt

		Area = 3,

		Scatter = 4,

		Pie = 5,

		CurveArea = 6,	// Curve.GetProperties gives 6 the Filled property

		HighLow = 9,	// HiLow draws gallery 9 without rising/falling bodies

		Surface = 10,	// Surface.GetProperties: 10 Surface, 18 Contour

		Radar = 11,

		Cube = 12,

		Doughnut = 13,

		Pyramid = 14,

		Bubble = 15,

		OpenHighLowClose = 16,

		Candlestick = 17,

		Contour = 18,

		Curve = 19,

		Gantt = 20
	}
}
