namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// None is -1, so a zeroed value is neither None nor Point.
	/// </summary>
	public enum DefaultContextMenu
	{
		None = -1,	// the same 'no menu' as DevStudioLogo's GetCommandMenu returns

		Point = 1
	}
}
