/*
 * A bar in a frame: it reports size, docking, flags and id, joins a frame, answers bar events,
 * lays itself out and paints.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IBar
	{
		bool Visible { get; }
		Docked Docked { get; }
		int Width { get; }
		int Height { get; }
		BarFlags Flags { get; }
		int ID { get; }
		void AddToFrame(IFrame frame, bool bKnown);
		int BarEvent(BarEvent nEvent, object param);
		void Paint(PaintBar paintBar, ref PaintInfo pi);
		bool PaintTest(PaintBar paintBar);
		void RecalcLayout(BarLayoutEventArgs e);
	}
}
