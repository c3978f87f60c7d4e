namespace SysaVo.ChartFX.Base
{
	public enum Outside
	{
		None = 0,

		NotOutside = 0,	// == None: Scatter tests this name where the other galleries test None

		Low = 1
	}
}
