/*
 * A design-time hook that handles verbs and gets or sets design properties on the objects it is
 * given.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IExternalDesigner
	{
		object OnVerb(DesignVerb verb, object objEnumerator, object objDesigner, bool bDesigner);
		object GetProperty(DesignProperty prop, object obj);
		void SetProperty(DesignProperty prop, object obj1, object obj2);
	}
}
