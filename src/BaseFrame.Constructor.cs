using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal abstract partial class BaseFrame
	{
		/// <summary>
		/// A frame around the client: the client lays out and paints what the frame leaves it, and hosts the frame's adornments.
		/// </summary>
		protected BaseFrame(IFrameClient frameClient)
		{
			FrameClient = frameClient;
			// Null when the client does not implement IAdornmentHost.
			AdornmentHost = frameClient as IAdornmentHost;
			Flags = BorderStyles.No;
		}
	}
}
