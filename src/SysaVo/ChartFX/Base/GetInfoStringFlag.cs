using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum GetInfoStringFlag
	{
		Html = 0x0001,	// PointUIObject asks for its image-map text with (GetInfoStringFlag)1

		Console = 0x0002,

		RealValues = 0x0004,

		ShowLabels = 0x0008,

		EncodeHtml = 0x0010,

		EncodeHexHtml = 0x0020,

		SubstituteSpace = 0x0040,

		NewlineFormat = 0x0080,

		HtmlEncode = 0x0090,	// EncodeHtml | NewlineFormat: GetInfoString then also breaks lines with <br>

		SUBSTITUTE_LABEL_TAGS = 0x0020,	// == EncodeHexHtml: AxisLinkWrapper puts the label into a query string

		SUBSTITUTE_PARAMETER_TAGS = 0x0040	// == SubstituteSpace
	}
}
