/*
 * Event data for highlight events; it adds nothing to EventArgs.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	public class HighlightEventArgs : EventArgs
	{
	}
}
