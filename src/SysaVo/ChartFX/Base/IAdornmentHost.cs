/*
 * A host that is asked to recalculate its layout, repainting too when bRepaint is true.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IAdornmentHost
	{
		void RecalcLayout(bool bRepaint);
	}
}
