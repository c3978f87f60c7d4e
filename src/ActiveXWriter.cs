/*
 * Emits an HTML object tag that embeds a COM client control. The tag's CODEBASE points at a cab
 * file next to the client path, and chart data and the download path are passed as PARAM elements.
 * Nothing is written when the stream starts. The whole tag is produced in EndStream, and only when
 * a text output is given.
 */
namespace SysaVo.ChartFX.Internet.Server {
	using System;
	using System.IO;
	using SysaVo.ChartFX;
	using SysaVo.ChartFX.Base;

	/// <summary>
	/// Summary description for ActiveXWriter.
	/// </summary>
	sealed internal class ActiveXWriter : ActiveXWriterBase, IOutputWriter {
		#region IOutputWriter interface

		#region Properties

		OutputFlags IOutputWriter.Flags {
			get { return OutputFlags.DeviceMask | OutputFlags.ExternalDataUsed | OutputFlags.CahceExisting; }
		}

		string IOutputWriter.Mime {
			get { return "application/octet-stream"; }
		}

		string IOutputWriter.FileExtension {
			get { return "chw"; }
		}

		/// <summary>
		/// There is no chaining: the getter returns null and the setter discards its value.
		/// </summary>
		IOutputWriter IOutputWriter.NextWriter {
			get { return null; }
			set {  }
		}

		string IOutputWriter.Type {
			get { return "activex"; }
		}

		#endregion

		void IOutputWriter.StartStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {
		}

		void IOutputWriter.EndStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {
			if (outText != null) {
				outText.Write("<object id=\"");
				outText.Write(outInfo.sID);
				outText.Write("\" classid=\"CLSID:80017034-d4f8-410d-9b03-0e713c34cead\"");
				outText.Write(outInfo.extraTags);

				// Keeps sClient up to its last slash, so "/cfx/client/core.dll" gives
				// "/cfx/client". sClient must contain a '/', or Substring throws.
				string path = outInfo.sClient.Substring(0, outInfo.sClient.LastIndexOf('/'));
				string comName = "ChartFX.ComIEClient.Core";
				string dllPath = Path.Combine(path, comName + ".dll");
				outText.Write(" CODEBASE=\"{0}/{1}.cab{2}\"", path, comName, GetAssemblyName(dllPath, true));
				outText.WriteLine(">");

				// Data parameters are written after the opening tag and before the DownloadPath
				// PARAM, so they sit inside the object element.
				WriteDataParams(stmOutput, outText, outInfo);

				outText.WriteLine("<PARAM NAME=\"DownloadPath\" VALUE=\"{0}\" >", Chart.DownloadPath);
				outText.WriteLine("</object>");
			}
		}

		public void InitInstance(object host) {
		}

		public void OnPreRender() {
		}

		public IOutputWriter Clone() {
			return null;
		}

		public IGraphicsEx CreateGraphics(OutputText map, OutputInfo info) {
			return null;
		}

		#endregion
	}
}
