namespace SysaVo.ChartFX.Base
{
	// Pie tests IPersistBase.Flags (a PersFlags) under this name
	internal static class SaveLoadFlags
	{
		internal const PersFlags Pies = PersFlags.SaveBackCompat;
	}
}
