namespace SysaVo.ChartFX.Base
{
	public enum UIString
	{
		AltText = 1,

		Tooltip = 1,	// == AltText: the image map asks AltText, objects answer Tooltip, Info or Semantic

		Info = 1,

		Semantic = 1,

		ElementName = 2,

		Object = 2	// == ElementName
	}
}
