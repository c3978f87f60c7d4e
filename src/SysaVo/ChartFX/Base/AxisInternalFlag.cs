using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	// axis.styleFlags is an AxisStyle; ChartDisplayInfo tests it under these names
	internal static class AxisInternalFlag
	{
		/// <summary>
		/// Cast to AxisStyle so it can be masked against styleFlags directly.
		/// </summary>
		internal const AxisStyle StartFromZero = (AxisStyle)0x0040;

		internal const AxisStyle Invert = AxisStyle.INVERTED;
	}
}
