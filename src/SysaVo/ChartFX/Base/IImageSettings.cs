/*
 * Exposes one read-only integer setting, the image Quality.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IImageSettings
	{
		int Quality { get; }
	}
}
