using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal enum ItemStates
	{
		
		Active = 0x0001,
		
		Selected = 0x0002,
		
		Hovered = 0x0004,
		
		Pressed = 0x0008
	}
}
