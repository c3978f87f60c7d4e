/*
 * Client-side event kinds as single-bit flags from 0x01 to 0x80, which can be joined into one mask
 * with |.
 */
using System;

namespace SysaVo.ChartFX.Internet.Server
{
	
	[Flags]
	public enum ClientEvents
	{
		
		MouseMove = 0x0001,
		
		MouseAction = 0x0002,
		
		PaintGeneral = 0x0004,
		
		PaintMarker = 0x0008,
		
		LabelMultiple = 0x0010,
		
		Command = 0x0020,
		
		UserAction = 0x0040,
		
		ToolTip = 0x0080
	}
}
