/*
 * Event data for a command: two IDs and a bContinue flag.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	public class CommandsEventArgs : EventArgs
	{
		public int nID;
		public int nID2;
		public bool bContinue;
	}
}
