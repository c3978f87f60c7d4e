/*
 * Names two elements of a data point: the value (0) and the X value (1).
 */
namespace SysaVo.ChartFX.Base
{
	public enum DataElement
	{
		Value = 0,

		XValue = 1
	}
}
