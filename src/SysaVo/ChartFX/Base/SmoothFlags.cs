/*
 * Smoothing option bits; None (0) turns off every kind of smoothing.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum SmoothFlags
	{
		None = 0,

		Lines = 0x0001,	// Renderer3D's smooth-edges bit

		Text = 0x0002,

		AllowHighSpeed = 0x0004
	}
}
