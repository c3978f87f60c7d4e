using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum ObjFlags
	{
		None = 0,

		Embedded = 0x0001,

		NoElement = 0x0002,

		Collection = 0x0004,

		AsNew = 0x0008,	// BaseFrame's bar contents (ObjFlags)8

		IndexedCollection = 0x0010,

		COLLECTION = 0x0010,	// == IndexedCollection: AxisCollection's array has null slots, so items keep their index

		UseExisting = 0x0020,

		AssemblyInfo = 0x0040,	// BaseFrame's adornments (ObjFlags)72 = AssemblyInfo | AsNew

		NeedNew = 0x0080,

		CUSTOM = 0x0100
	}
}
