/*
 * Turns a double into its display string.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IValueFormat
	{
		string FormatNumber(double d);
	}
}
