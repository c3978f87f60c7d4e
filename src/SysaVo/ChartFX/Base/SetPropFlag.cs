/*
 * Change bits that say what a property change affects; UserLegendBox, for example, sends Legend |
 * AllMargins. Several names share one bit, so the low four bits stand for sides, margins or axes
 * depending on the caller. Bits from 0x10 upward each name one kind of change.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum SetPropFlag
	{
		None = 0,

		Left = 0x00000001,	// == 1 << DockArea.Left (RenderHelpers.DockAreaToFlag)

		MarginLeft = 0x00000001,

		AxisLeft = 0x00000001,

		Top = 0x00000002,	// == 1 << DockArea.Top

		MarginTop = 0x00000002,

		AxisTop = 0x00000002,

		Right = 0x00000004,	// == 1 << DockArea.Right

		InnerWidth = 0x00000004,

		AxisRight = 0x00000004,

		Bottom = 0x00000008,	// == 1 << DockArea.Bottom

		InnerHeight = 0x00000008,

		AxisBottom = 0x00000008,

		/// <summary>
		/// 0x0F is Left | Top | Right | Bottom, the four side bits at once; MFlags is the same
		/// mask.
		/// </summary>
		AllMargins = 0x0000000F,

		MFlags = 0x0000000F,

		Margin = 0x00000010,

		/// <summary>
		/// Repaint, REFRESH and Redraw are one bit, so a test for any of them matches all three.
		/// </summary>
		Repaint = 0x00000020,

		REFRESH = 0x00000020,

		Redraw = 0x00000020,

		/// <summary>
		/// SCALE and Scales share 0x40, while AllScales is a separate bit.
		/// </summary>
		SCALE = 0x00000040,

		Scales = 0x00000040,

		AllScales = 0x00000080,

		DATA = 0x00000100,

		GRID = 0x00000200,

		LABELS = 0x00000400,

		SCROLL = 0x00000800,

		ZOOM = 0x00001000,

		VALUES = 0x00002000,

		POINTS = 0x00004000,

		ELEMENTS = 0x00008000,

		ALLAXES = 0x00010000,

		AnyAppearance = 0x00020000,

		BarWidth = 0x00040000,

		Binary = 0x00080000,

		Binary2 = 0x00100000,

		ClipRect = 0x00200000,

		InitZero = 0x00400000,

		Internal = 0x00800000,

		LabelPos = 0x01000000,

		Legend = 0x02000000,

		User = 0x04000000,

		UserType = 0x08000000,

		VolatileProp = 0x10000000
	}
}
