// The example's web server: serves example/Site on 127.0.0.1 through Mono's own ASP.NET runtime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace ChartFX.Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// The port is the first argument, or 8080 when none is given; a non-numeric argument
			// makes int.Parse throw before anything starts.
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			// The site root is the parent of the directory the executable runs from, so the host
			// binary sits one folder below the pages it serves.
			string site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
			// ASP.NET builds a separate application domain rooted at the site and creates Host
			// there; the value returned is a proxy to it, which is why Host derives from
			// MarshalByRefObject.
			Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
			Console.WriteLine("Serving {0} at http://127.0.0.1:{1}/Default.aspx", site, port);
			// Serve loops forever, so Main never returns past this call.
			host.Serve("http://127.0.0.1:" + port + "/");
		}
	}

	/// <summary>
	/// Runs in the site's application domain: takes each request from the listener to HttpRuntime.
	/// </summary>
	public sealed class Host : MarshalByRefObject
	{
		public void Serve(string prefix)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			// Requests are taken one at a time, and each is handed to the runtime on this thread
			// before the next GetContext.
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					HttpRuntime.ProcessRequest(new WorkerRequest(context));
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					// A failure drops the connection instead of sending an error page.
					context.Response.Abort();
				}
			}
		}

		public override object InitializeLifetimeService()
		{
			// A null lease makes the remoting proxy never expire, so the host object stays
			// reachable for the whole process.
			return null;
		}
	}

	/// <summary>
	/// One request: the listener's request in, the runtime's bytes out, unchanged.
	/// </summary>
	sealed class WorkerRequest : SimpleWorkerRequest
	{
		readonly HttpListenerContext context;
		readonly byte[] body;
		readonly MemoryStream output = new MemoryStream();

		/// <summary>
		/// The base gets the page and query without their leading '/' and '?', so
		/// "/Default.aspx?x=1" becomes "Default.aspx" and "x=1"; no writer is passed because every
		/// output method below is overridden.
		/// </summary>
		public WorkerRequest(HttpListenerContext context)
			: base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
		{
			this.context = context;
			// The whole body is read up front so it can be reported as entirely preloaded.
			using (MemoryStream m = new MemoryStream())
			{
				context.Request.InputStream.CopyTo(m);
				body = m.ToArray();
			}
		}

		public override string GetHttpVerbName() { return context.Request.HttpMethod; }
		public override string GetUriPath() { return context.Request.Url.LocalPath; }
		public override string GetFilePath() { return context.Request.Url.LocalPath; }
		public override string GetPathInfo() { return ""; }
		public override string GetFilePathTranslated()
		{
			// Maps the URL onto the application folder, e.g. "/img/a.png" becomes the app path
			// plus "img", a separator and "a.png".
			return Path.Combine(HttpRuntime.AppDomainAppPath, context.Request.Url.LocalPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
		}
		public override string GetRawUrl() { return context.Request.RawUrl; }
		public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
		public override byte[] GetPreloadedEntityBody() { return body; }
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }

		public override string GetKnownRequestHeader(int index)
		{
			return context.Request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return context.Request.Headers[name];
		}

		/// <summary>
		/// Only headers the runtime has no index for are listed here; known ones reach it through
		/// GetKnownRequestHeader.
		/// </summary>
		public override string[][] GetUnknownRequestHeaders()
		{
			List<string[]> headers = new List<string[]>();
			foreach (string name in context.Request.Headers.AllKeys)
				if (GetKnownRequestHeaderIndex(name) < 0)
					headers.Add(new string[] { name, context.Request.Headers[name] });
			return headers.ToArray();
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			context.Response.StatusCode = statusCode;
			context.Response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			// Content-Length is dropped because EndOfRequest sets it from the buffered output.
			if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase))
				return;
			if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
				context.Response.ContentType = value;
			else
				context.Response.AppendHeader(name, value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			// Output is only buffered; nothing reaches the client until EndOfRequest.
			output.Write(data, 0, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (FileStream f = File.OpenRead(filename))
			{
				f.Seek(offset, SeekOrigin.Begin);
				// A negative length means the rest of the file from offset, e.g. a 1000-byte file
				// at offset 200 gives 800 bytes.
				byte[] buffer = new byte[length < 0 ? f.Length - offset : length];
				int n = f.Read(buffer, 0, buffer.Length);
				output.Write(buffer, 0, n);
			}
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			throw new NotSupportedException();
		}

		public override void FlushResponse(bool finalFlush)
		{
		}

		public override void EndOfRequest()
		{
			// The length must be set before the body is written and the response closed.
			context.Response.ContentLength64 = output.Length;
			output.WriteTo(context.Response.OutputStream);
			context.Response.Close();
		}
	}
}
