/*
 * Numbers three design verbs from 0: open wizard, sample center, upgrade.
 */
namespace SysaVo.ChartFX.Base
{
	public enum DesignVerb
	{
		OpenWizard = 0,

		SampleCenter = 1,

		Upgrade = 2
	}
}
