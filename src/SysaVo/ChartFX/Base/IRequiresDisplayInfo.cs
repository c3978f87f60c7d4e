/*
 * Implemented by objects that are handed an IDisplayInfo through SetDisplayInfo.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IRequiresDisplayInfo
	{
		void SetDisplayInfo(IDisplayInfo displayInfo);
	}
}
