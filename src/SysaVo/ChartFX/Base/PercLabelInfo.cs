/*
 * A label count and label size, kept as public mutable fields.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public class PercLabelInfo
	{
		public int m_nLabelCount;
		public Size m_szSizeLabel;
	}
}
