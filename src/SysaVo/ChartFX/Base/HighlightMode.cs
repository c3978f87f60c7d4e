namespace SysaVo.ChartFX.Base
{
	// m_modeHighlight is a HighlightModes; GalleryImp tests it under this name
	internal static class HighlightMode
	{
		internal const HighlightModes Points = HighlightModes.Points;

		internal const HighlightModes User = HighlightModes.User;
	}
}
