/*
 * Plain integer 3D point; ViewSettings fills one with z = 0 for a front point.
 */
namespace SysaVo.ChartFX.Base
{
	public struct Point3D
	{
		public int x;
		public int y;
		public int z;
	}
}
