/*
 * Bit flags describing an output; the bits run from 0x0001 to 0x0200 and resume at 0x1000, leaving
 * 0x0400 and 0x0800 without names.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum OutputFlags
	{
		IsImage = 0x0001,

		SupportsMap = 0x0002,

		SupportsBackColors = 0x0004,

		SupportsCulture = 0x0008,

		SupportsData = 0x0010,

		DeviceMask = 0x0020,

		ExternalDataUsed = 0x0040,

		CahceExisting = 0x0080,

		External = 0x0100,

		ExternalChanges = 0x0200,

		EmbeddedData = 0x1000,

		LockWidth = 0x2000,

		LockHeight = 0x4000,

		UsingZip = 0x8000
	}
}
