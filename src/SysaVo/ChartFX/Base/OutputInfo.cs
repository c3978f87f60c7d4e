/*
 * Public mutable fields for an output's ids, paths, tags, flags, image, settings, control and
 * server; with no constructor, each starts null or zero.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public class OutputInfo
	{
		public string sID;
		public string sPath;
		public string sName;
		public string extraTags;
		public string sImgTags;
		public OutputFlags flags;
		public Image bitmap;
		public IImageSettings imgSettings;
		public object control;
		public IChartServer chartServer;
		public string sClient;
		public string sLicense;
	}
}
