using System.Collections;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The chart's commands, by ID. On the server there is no toolbar to show: the bar only keeps the state of
	/// its commands, which the elements set before a context menu is built.
	/// </summary>
	public class CommandBar : ICommandBar
	{
		readonly Hashtable commands = new Hashtable();
		bool ignoreDirty;
		// a command changed while IgnoreDirty was false
		internal bool Dirty;

		public bool IgnoreDirty
		{
			get { return ignoreDirty; }
			set { ignoreDirty = value; }
		}

		public CommandItem GetCommandFromPos(int pos)
		{
			CommandItem item = (CommandItem)commands[pos];
			if (item == null)
			{
				item = new CommandItem(this, pos);
				commands[pos] = item;
			}
			return item;
		}

		internal void OnCommandChanged()
		{
			if (!ignoreDirty)
				Dirty = true;
		}
	}
}
