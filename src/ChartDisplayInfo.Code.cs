namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed partial class ChartDisplayInfo
	{
		/// <summary>
		/// The chart this display context belongs to.
		/// </summary>
		internal Chart als
		{
			get { return OwnerChart; }
		}
	}
}
