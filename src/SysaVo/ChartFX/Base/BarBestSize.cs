using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public struct BarBestSize
	{
		public IGraphicsEx gx;
		public bool bPrint;
		public Docked nDockPos;
		public Size sizeAvail;
		public Size rTotal;
		public Size size;
	}
}
