/*
 * An empty base class that declares no members of its own.
 */
namespace SysaVo.ChartFX.Base
{
	public class AttributesBase
	{
	}
}
