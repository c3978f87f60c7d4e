/*
 * A frame's client: it supplies display info, creates bars by id, reports adornment info, lays out
 * its area and paints it, and PaintClient takes the client rectangle by reference.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface IFrameClient : IFrameAmbient
	{
		IDisplayInfo DisplayInfo { get; }
		IBar CreateKnownBar(int id);
		void GetAdornmentInfo(ref AdornmentInfo info);
		void LayoutClient(BarLayoutEventArgs e, LayoutClientState state);
		void PaintClient(PaintBar paintBar, IGraphicsEx gx, ref Rectangle rClient);
	}
}
