/*
 * Creates the stream that output is written to, and gives a configuration reader for a named
 * section.
 */
using System.IO;

namespace SysaVo.ChartFX.Base
{
	public interface IChartServer
	{
		Stream CreateOutputStream(OutputText output, IOutputWriter writer, OutputInfo info);
		IPersistBase GetConfigReader(string section);
	}
}
