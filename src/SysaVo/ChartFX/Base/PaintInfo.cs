/*
 * A struct, so assignment copies it; IAdornment and IBar take it by ref to share changes.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public struct PaintInfo
	{
		public IGraphicsEx gx;
		public Rectangle rMain;
		public Rectangle r;
		public Rectangle rClient;
		public IAdornment adornment;
		public AdornmentInfo adornmentInfo;
		public PaintBar paintBar;
	}
}
