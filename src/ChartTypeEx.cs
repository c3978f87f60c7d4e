using System;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	public enum ChartTypeEx
	{
		PPie = 0x02000000,	// chart-mode bits sit where no gallery's GalleryProp has a bit (Initial, MultiData)

		Threed = 0x04000000,	// black and white drawing: Title, Stripe, ConstantLine, DataEditor and element colours all turn monochrome

		White = 0x04000000,

		Gantt = 0x04000000,

		RadialGraph = 0x04000000,

		Requires3D = 0x00010280,	// the chart has axes: GalleryProp.YAxis, CanExpandX (Curve, Bubble, HiLow) or HasPoints (Surface); Pie, Pyramid and Radar have none

		PolarOrBollinger = 0x00001000,	// == GalleryProp.HasXYData

		Hot = 0x01000000	// == GalleryProp.RoundedBars, which only Gantt (20) has: a horizontal gallery
	}
}
