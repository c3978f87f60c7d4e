namespace SysaVo.ChartFX.Base
{
	public enum AxisPosition
	{
		LEFT = 0,	// the sides follow DockArea: 1 << position is the axis side flag

		TOP = 1,

		RIGHT = 2,

		BOTTOM = 3
	}
}
