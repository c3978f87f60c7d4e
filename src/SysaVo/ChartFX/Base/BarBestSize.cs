using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The question a bar's client answers on BarEvent.BestSize: the room there is, and the size it wants (size).
	/// A class, so that the client writes its answer into the object the bar passed.
	/// </summary>
	public class BarBestSize
	{
		public IGraphicsEx gx;
		public bool bPrint;
		public Docked nDockPos;
		public Size sizeAvail;
		public Size rTotal;
		public Size size;
	}
}
