using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum Face
	{
		none = 0,	// the low 16 bits carry a BorderEffect (Renderer3D.BorderMask)

		front = 0x00010000,

		back = 0x00020000,

		right = 0x00040000,

		left = 0x00080000,

		bottom = 0x00100000,

		top = 0x00200000,

		Top = 0x00200000,

		Border = 0x01000000,

		backRight = 0x02000000,	// Renderer3D's left edge

		frontRight = 0x04000000,	// Renderer3D's right edge

		allSides = 0x003F0000,

		PAll = 0x003F0000,

		PVertical = 0x000F0000,

		XFace = 0x000C0000,	// XFace | XFace2: the bits Bar.PaintBar swaps for horizontal bars

		XFace2 = 0x00300000,

		AreaLightVertical = 0x00200000,

		AreaShadeVertical = 0x00040000,

		AreaShadeHorizontal = 0x00100000,

		LineLightVertical = 0x04000000,

		LineShadeVertical = 0x02000000,

		LineShadeHorizontal = 0x01000000
	}
}
