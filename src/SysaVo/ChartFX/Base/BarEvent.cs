namespace SysaVo.ChartFX.Base
{
	public enum BarEvent
	{
		Create = 1,

		PositionChange = 2,

		FloatSingle = 3,

		BestSize = 4,	// 5 and 14 are BaseFrame's docked size and insert order

		UpdateHighlight = 6,

		GetExternalGap = 7
	}
}
