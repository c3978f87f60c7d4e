namespace SysaVo.ChartFX.Base
{
	// ConstantLine tests IPersistBase.Flags (a PersFlags) under this name
	internal static class PersistFlags
	{
		internal const PersFlags CreatePath = PersFlags.SaveBackCompat;
	}
}
