namespace SysaVo.ChartFX.Base
{
	public enum AxisItem
	{
		Default = 0,	// Stripe and ConstantLine persist their axis index with default 0

		PrimaryX = 0
	}
}
