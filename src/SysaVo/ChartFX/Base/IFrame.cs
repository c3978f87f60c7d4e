/*
 * A frame's ambient settings and whether its border is full.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IFrame
	{
		IFrameAmbient Ambient { get; }
		bool FullBorder { get; }
	}
}
