// Description:
//  Support for displaying Chart FX charts in javascript
using System;
using System.IO;
using SysaVo.ChartFX.Internet.Server;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Summary description for ScriptWrapperWriter.
	/// </summary>
	sealed internal class ScriptWrapperWriter : IOutputWriter, OutputText
	{	
		/// <summary>
		/// A single shared, stateless JavaScriptWriter is passed to CreateOutputStream when the
		/// script file stream is opened. Its Type and FileExtension are both "js".
		/// </summary>
		static IOutputWriter dumWriter;

		static ScriptWrapperWriter() {
			dumWriter = new JavaScriptWriter();
		}

		public ScriptWrapperWriter( IOutputWriter outputWriter ) {
			this.outputWriter = outputWriter;
		}

		#region IOutputWriter interface

		#region Properties

		/// <summary>
		/// Adds ExternalChanges and External to the wrapped writer's flags. The other properties
		/// forward to that writer.
		/// </summary>
		OutputFlags IOutputWriter.Flags {
			get { return outputWriter.Flags | OutputFlags.ExternalChanges | OutputFlags.External; }
		}

		IOutputWriter IOutputWriter.NextWriter {
			get { return outputWriter.NextWriter; }
			set { outputWriter.NextWriter = value; }
		}

		string IOutputWriter.Mime {
			get { return outputWriter.Mime; }
		}

		string IOutputWriter.Type {
			get { return outputWriter.Type; }
		}

		string IOutputWriter.FileExtension {
			get { return outputWriter.FileExtension; }
		}


		#endregion

		void IOutputWriter.InitInstance(object o) {
			outputWriter.InitInstance(o);
		}

		void IOutputWriter.OnPreRender() {
			outputWriter.OnPreRender();
		}

		IOutputWriter IOutputWriter.Clone() {
			return null;
		}

		IGraphicsEx IOutputWriter.CreateGraphics(OutputText outText, OutputInfo outInfo) {
			return outputWriter.CreateGraphics(outText, outInfo);
		}


		/// <summary>
		/// With text output, this opens a second stream, links it from the page with a script tag,
		/// and starts a function named cfx_replace plus the chart ID inside it. The wrapped writer
		/// then gets this object as its text output, so its markup lands inside that function.
		/// Without text output, streamWriter stays null and Write does nothing.
		/// </summary>
		void IOutputWriter.StartStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {
			if (outText != null) {
				OutputInfo oi = new OutputInfo();
				this.stmOutput = outInfo.chartServer.CreateOutputStream(outText, dumWriter, oi);
				fileName = oi.sName;
				streamWriter = new StreamWriter(this.stmOutput);
				bStartLine = true;

				outText.WriteLine("<script src=\"{0}/{1}\"></script>", outInfo.sPath, fileName);
				// The doubled brace in the format string produces a single literal brace.
				streamWriter.WriteLine("function cfx_replace{0}() {{", outInfo.sID);
			}
			outputWriter.StartStream(stmOutput, this, outInfo);
		}

		void IOutputWriter.EndStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {
			// The wrapped writer must finish first, so its markup is inside the function before
			// the closing brace and Close.
			outputWriter.EndStream(stmOutput, this, outInfo);
			if (outText != null) {
				streamWriter.WriteLine("}");
				streamWriter.Close();
				// Calling the function at this point in the page runs the document.write lines it
				// holds.
				outText.WriteLine("<script>cfx_replace{0}();</script>", outInfo.sID);
			}
		}

		#region OutputText

		public void WriteLine(string s, params object[] args) {
			Write(s, args);
			EndLine();
		}

		public void WriteLine(string s) {
			Write(s);
			EndLine();
		}

		public void Write(string s, params object[] args) {
			Write(string.Format(s, args));
		}

		/// <summary>
		/// Each text line becomes one document.write statement: the first Write of a line opens the
		/// call and EndLine closes it. For example, Write("it's") then EndLine gives
		/// document.write('it\'s');
		/// </summary>
		public void Write(string s) {
			if (streamWriter == null)
				return;

			if (bStartLine) {
				streamWriter.Write("document.write('");
				bStartLine = false;
			}
			if (s != null) // the markup goes into a single-quoted script string
				s = s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
			streamWriter.Write(s);
		}

		public void Flush() {
			if (streamWriter != null)
				streamWriter.Flush();
		}

		#endregion

		#endregion

		/// <summary>
		/// Resets bStartLine even when streamWriter is null, so the next Write opens a new call.
		/// </summary>
		private void EndLine() {
			if (streamWriter != null)
				streamWriter.WriteLine("');");
			bStartLine = true;
		}

		#region Private Fields

		private IOutputWriter outputWriter;
		private Stream stmOutput;
		private string fileName;
		private StreamWriter streamWriter;
		private bool bStartLine;

		#endregion

		private class JavaScriptWriter : IOutputWriter {
			OutputFlags IOutputWriter.Flags {
				get { return 0; }
			}

			IOutputWriter IOutputWriter.NextWriter {
				get { return null; }
				set {  }
			}

			string IOutputWriter.Mime {
				get { return "text/html"; }
			}

			string IOutputWriter.Type {
				get { return "js"; }
			}

			string IOutputWriter.FileExtension {
				get { return "js"; }
			}


			void IOutputWriter.InitInstance(object host) {}
			void IOutputWriter.OnPreRender() {}
			IOutputWriter IOutputWriter.Clone() {
				return null;
			}

			IGraphicsEx IOutputWriter.CreateGraphics(OutputText outText, OutputInfo outInfo) {
				return null;
			}


			void IOutputWriter.StartStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {}
			void IOutputWriter.EndStream(Stream stmOutput, OutputText outText, OutputInfo outInfo) {}
		}
	}

	/// <summary>
	/// A plain holder pairing a writer with its output stream and stream name.
	/// </summary>
	sealed class WriterStream {
		public WriterStream(IOutputWriter writer, Stream stream, string sName) {
			this.Writer = writer;
			this.OutputStream = stream;
			this.StreamName = sName;
		}

		public IOutputWriter Writer;
		public Stream OutputStream;
		public string StreamName;
	}
}
