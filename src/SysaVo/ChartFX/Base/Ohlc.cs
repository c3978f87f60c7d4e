namespace SysaVo.ChartFX.Base
{
	public enum Ohlc
	{
		Low = 0,	// levels from the bottom: HiLow draws wicks on the odd ones

		Open = 1,

		Close = 2,

		High = 3
	}
}
