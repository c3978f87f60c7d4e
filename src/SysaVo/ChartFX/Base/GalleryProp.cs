using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum GalleryProp
	{
		None = 0,

		Expression = 0x00000001,	// Pie and Pyramid (raw masks): percentage tooltips

		HasLineStyle = 0x00000002,

		Filled = 0x00000004,

		NeedsAllPoints = 0x00000008,	// Radar's raw mask 0x4E = HasLineStyle | Filled | NeedsAllPoints | Legend

		ForceMarker = 0x00000010,

		XAxis = 0x00000020,

		Legend = 0x00000040,

		CanExpandX = 0x00000080,

		Faces = 0x00000100,

		YAxis = 0x00000200,	// Scatter's raw mask 0x1660 = XAxis | Legend | YAxis | HasMarker | HasXYData

		HasMarker = 0x00000400,

		Points3D = 0x00000800,

		HasXYData = 0x00001000,

		HasValueArrays = 0x00002000,

		HasLimitedValues = 0x00004000,

		MultiSeries = 0x00008000,

		HasPoints = 0x00010000,

		MultiColor = 0x00020000,

		BordersStyle = 0x00040000,

		BordersColor = 0x00080000,

		SwapValues = 0x00100000,

		SideBySide = 0x00200000,

		Allows3D = 0x00400000,

		InnerMarkers = 0x00800000,

		RoundedBars = 0x01000000,

		Initial = 0x02000000,

		MultiData = 0x04000000,	// in no gallery's mask: ChartDisplayInfo then asks the gallery for its tooltip mask

		Borders = 0x08000000,	// Pie 0x28420001 = Expression | MultiColor | Allows3D | Borders | CanRotate

		Simple = 0x10000000,

		CanRotate = 0x20000000,	// Pyramid 0x08C20901 = Expression | Faces | Points3D | MultiColor | Allows3D | InnerMarkers | Borders

		Elements = 0x40000000,

		UseForTables = unchecked((int)0x80000000)
	}
}
