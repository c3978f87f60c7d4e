/*
 * Passed by ref to IAdornment.Draw; DefaultBorder reads bNoBack and clrBack to decide whether it
 * fills the inside.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public struct AdornmentInfo
	{
		public IAdornmentHost host;
		public Color clrBack;
		public Color clrExternal;
		public IAdornment adornmentBack;
		public Rectangle rBack;
		public Point ptOffset;
		public bool bNoBack;
		public ToolBorder toolBorder;
	}
}
