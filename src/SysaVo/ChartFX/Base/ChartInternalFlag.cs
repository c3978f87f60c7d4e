using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	// chart.m_ImageMapFlags is an ImgMap; ChartDisplayInfo tests it under these names
	internal static class ChartInternalFlag
	{
		/// <summary>
		/// Cast to ImgMap so m_ImageMapFlags can be masked with it directly.
		/// </summary>
		internal const ImgMap Html = (ImgMap)0x0004;

		internal const ImgMap ExportImageMap = (ImgMap)0x0008;
	}
}
