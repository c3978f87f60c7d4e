/*
 * No members are declared; any value passed to GetInternalOffset is cast from a number.
 */
namespace SysaVo.ChartFX.Base
{
	public enum InternalBorder
	{
	}
}
