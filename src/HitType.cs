/*
 * Flags for what a hit test found: chart elements in the low bits, link and tooltip kinds from
 * 0x0100.
 */
using System;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	public enum HitType
	{
		None = 0,

		Bar = 0x0001,

		PointOutline = 0x0002,

		Title = 0x0004,

		Stripe = 0x0008,

		ConstLine = 0x0010,

		Axis = 0x0020,

		DataEditor = 0x0040,

		/// <summary>
		/// No member takes 0x0080.
		/// </summary>
		HYPERLINK = 0x0100,

		DRILLDOWNTEXT = 0x0200,

		TOOLTIP = 0x0400,

		OBJECT_LINK = 0x0800
	}
}
