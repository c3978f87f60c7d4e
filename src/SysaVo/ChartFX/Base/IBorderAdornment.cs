/*
 * Declares no members; a type carries it only to be recognised by type.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IBorderAdornment
	{
	}
}
