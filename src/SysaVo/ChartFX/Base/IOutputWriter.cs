/*
 * An output-format writer that can be chained through NextWriter: it names its MIME type, file
 * extension and type, can clone itself, creates the graphics for a render, and has StartStream and
 * EndStream calls for the output stream.
 */
using System.IO;

namespace SysaVo.ChartFX.Base
{
	public interface IOutputWriter
	{
		OutputFlags Flags { get; }
		string Mime { get; }
		string FileExtension { get; }
		string Type { get; }
		IOutputWriter NextWriter { get; set; }
		void InitInstance(object host);
		void OnPreRender();
		IOutputWriter Clone();
		IGraphicsEx CreateGraphics(OutputText map, OutputInfo info);
		void StartStream(Stream stmOutput, OutputText outText, OutputInfo outInfo);
		void EndStream(Stream stmOutput, OutputText outText, OutputInfo outInfo);
	}
}
