using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Lacks [Flags], yet values are single bits and PANE combines two.
	/// </summary>
	internal enum ItemStates
	{
		
		Active = 0x0001,
		
		Selected = 0x0002,
		
		Hovered = 0x0004,
		
		Pressed = 0x0008,
		
		RedrawData = 0x0010,
		
		IfEmpty = 0x0020,
		
		UpdateScale = 0x0040,
		
		KeepScale = 0x0080,
		
		PANE = 0x0050	// RedrawData | UpdateScale: new sample data on the new scale
	}
}
