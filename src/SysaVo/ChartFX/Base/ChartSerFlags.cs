namespace SysaVo.ChartFX.Base
{
	// Radar tests IPersistBase.Flags (a PersFlags) under this name
	internal static class ChartSerFlags
	{
		internal const PersFlags SaveBackCompat = PersFlags.SaveBackCompat;
	}
}
