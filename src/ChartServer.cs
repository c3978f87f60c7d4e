using System;
using System.IO;
using System.Web;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Keeps the files the chart writes (its pictures) in a folder of the web application, which the site serves.
	/// </summary>
	internal sealed class ChartServer : IChartServer
	{
		internal const string Folder = "ChartFXTemp";

		Stream IChartServer.CreateOutputStream(OutputText output, IOutputWriter writer, OutputInfo info)
		{
			string appPath = HttpRuntime.AppDomainAppPath;
			string folder = appPath != null ? Path.Combine(appPath, Folder) : Path.Combine(Path.GetTempPath(), Folder);
			Directory.CreateDirectory(folder);
			info.sName = Guid.NewGuid().ToString("N") + "." + writer.FileExtension;
			string appUrl = HttpRuntime.AppDomainAppVirtualPath;
			info.sPath = (appUrl != null ? appUrl.TrimEnd('/') : "") + "/" + Folder;
			return new FileStream(Path.Combine(folder, info.sName), FileMode.Create, FileAccess.Write);
		}

		// no configuration source: every setting keeps its default
		IPersistBase IChartServer.GetConfigReader(string section)
		{
			return new DefaultPersister();
		}
	}
}
