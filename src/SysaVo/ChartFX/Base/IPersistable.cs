/*
 * An object that saves or loads itself through an IPersistBase, chosen by saving.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IPersistable
	{
		void Serialize(bool saving, IPersistBase obj);
	}
}
