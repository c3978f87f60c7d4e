/*
 * Point marker shapes, with None at zero as the enum's default value.
 */
namespace SysaVo.ChartFX.Base
{
	public enum MarkerShape
	{
		None = 0,

		Rect = 1,

		Circle = 2,

		Triangle = 3,

		Diamond = 4,

		Cross = 5,

		X = 6
	}
}
