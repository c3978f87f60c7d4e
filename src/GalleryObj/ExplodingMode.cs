/*
 * Four modes numbered 0 to 3 by declaration order; None is 0 and so is the default.
 */
namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	public enum ExplodingMode
	{
		None,
		All,
		First,
		Last
	}
}
