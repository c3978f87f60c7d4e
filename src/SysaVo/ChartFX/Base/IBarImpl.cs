/*
 * The settings of a bar (size, docking, border object, gap, flags, visibility), plus calls to
 * create a Graphics, invalidate it and recalculate the frame layout.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IBarImpl
	{
		bool AutoSize { get; set; }
		IAdornment BorderObject { get; set; }
		bool Compact { get; set; }
		Docked Docked { get; set; }
		int ExternalGap { get; set; }
		BarFlags Flags { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		ToolBorder ToolBorder { get; set; }
		bool Visible { get; set; }
		Graphics CreateGraphics();
		void Invalidate();
		void RecalcFrameLayout(bool bRepaint);
	}
}
