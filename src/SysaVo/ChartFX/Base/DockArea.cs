namespace SysaVo.ChartFX.Base
{
	public enum DockArea
	{
		Left = 0,	// 1 << DockArea is the SetPropFlag side (RenderHelpers.DockAreaToFlag)

		Top = 1,

		Right = 2,

		/// <summary>
		/// Bottom is 3, so its side flag is 1 &lt;&lt; 3 = 8.
		/// </summary>
		Bottom = 3
	}
}
