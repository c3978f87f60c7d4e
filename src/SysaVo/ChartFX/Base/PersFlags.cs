using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum PersFlags
	{
		StronglyTyped = 0x0001,

		AssemblyVersion = 0x0002,	// 4 is DefaultPersister's, 8 and 0xA0 are ReflectionHelper's

		SaveBackCompat = 0x0010	// flag bits persisted one by one as bool properties
	}
}
