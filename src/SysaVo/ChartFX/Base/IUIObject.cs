/*
 * A hit-testable chart element: its hit type, values and strings by id, mouse tracking, and
 * building and handling its command menu.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IUIObject
	{
		SysaVo.ChartFX.Internet.Server.HitType HitType { get; }
		object GetValue(UIValue valueId);
		string GetString(UIString valueId);
		bool MouseTrack(int nX, int nY);
		int GetCommandMenu(object pTag, int iAdrCmd, int iAdrView);
		void OnCommandEvent(object pTag, CommandsEventArgs e);
	}
}
