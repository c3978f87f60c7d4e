/*
 * A link's final URL, its settable target, and whether it reloads.
 */
namespace SysaVo.ChartFX.Base
{
	public interface ILink
	{
		string FinalUrl { get; }
		string Target { get; set; }
		bool Reload { get; }
	}
}
