using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Extensions
{
	/// <summary>
	/// An extension of the chart: an object of the chart's Extensions that attaches to the chart and adds its
	/// commands. It can also take part in painting, mouse, keyboard and data events (IPaintX, IMouseX, IKeyboardX,
	/// IDataX).
	/// </summary>
	public interface IExtensionX
	{
		/// <summary>
		/// Attaches the extension to a chart; null detaches it.
		/// </summary>
		void Attach(IContainerX container);

		/// <summary>
		/// Adds the extension's commands to the chart's command bar.
		/// </summary>
		void InitializeCommands(ICommandBar bar);
	}
}
