namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The only member is 0, so default(IDataXMethod) is always NewData.
	/// </summary>
	public enum IDataXMethod
	{
		NewData = 0	// ChartData.HandleNewData invokes the IDataX method named by default(IDataXMethod)
	}
}
