/*
 * Indexed labels with a count; GetTextExtent measures them and reports through bAny.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface ILabelList
	{
		string this[int index] { get; }
		int Count { get; }
		Size GetTextExtent(IGraphicsEx gx, Font font, bool bAll, out bool bAny);
	}
}
