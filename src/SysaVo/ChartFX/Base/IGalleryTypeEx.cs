namespace SysaVo.ChartFX.Base
{
	// a gallery that turns the chart's data into the data it draws, each time a channel is closed
	public interface IGalleryTypeEx
	{
		bool ConvertData(int bPrimary, COD channel);
	}
}
