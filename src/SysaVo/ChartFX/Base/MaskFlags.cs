namespace SysaVo.ChartFX.Base
{
	// IPersistBase.FileMask is an int
	internal static class MaskFlags
	{
		internal const int DISPLAY = 0x0001;
	}
}
