namespace SysaVo.ChartFX.Base
{
	public enum ElementColor
	{
		AxisGridLines = 0,

		Grid = 0,	// == AxisGridLines: an axis section's grid line is created with AxisGridLines

		YNormal = 0,	// == AxisGridLines: Radar's pens for the axes' grid lines

		AxisText = 1,

		AxisAlternateColor = 2,

		ConstLine = 3,

		ConstLines_Def = 3,	// == ConstLine: the real-time loop line is a constant line

		ConstLineText = 4,

		FontColor = 5,

		Gridline = 6,

		ToolMargin = 7,

		DataBack = 8,

		DataText = 9,

		DataBackAlternate = 10,

		DataTextAlternate = 11,

		HeaderBack = 12,

		HeaderText = 13,

		DataGrid = 14
	}
}
