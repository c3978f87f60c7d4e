namespace SysaVo.ChartFX.Base
{
	public enum ImageMode
	{
		Normal = 0,

		Stretch = 1,

		Tile = 2,

		Center = 3,

		Watermark = 4	// ChartDisplayInfo.DrawWatermark draws with (ImageMode)4
	}
}
