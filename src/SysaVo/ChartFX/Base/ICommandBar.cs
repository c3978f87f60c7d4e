namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The state of the chart's commands: checked and enabled, as the context menus of the elements set them.
	/// </summary>
	public interface ICommandBar
	{
		/// <summary>
		/// While true, changing a command does not mark the bar as changed.
		/// </summary>
		bool IgnoreDirty { get; set; }

		/// <summary>
		/// The command with the given ID; it is created the first time it is asked for.
		/// </summary>
		CommandItem GetCommandFromPos(int pos);
	}
}
