namespace SysaVo.ChartFX.Internet.Server
{
	// internal style flags that have no public enum member
	internal class StyleConstants
	{
		/// <summary>
		/// Raw bit values cast into the public flag enums, so internal code can set and test bits
		/// those enums do not name.
		/// </summary>
		internal const LegendBoxFlag LegendBoxOutline = (LegendBoxFlag)0x80;
		internal const AxisStyle AxisStyleGrid = (AxisStyle)0x2000000;
		internal const ChartTypeEx ChartTypeStacked = (ChartTypeEx)0x40000;
		internal const AxisStyle AxisStyleTicks = (AxisStyle)0x4000000;
	}
}
