/*
 * Line style that builds a Pen and persists itself through IPersistBase, each field under its own
 * name with a default.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SysaVo.ChartFX.Base
{
	public class LineInfo
	{
		public Color Color;
		public int Width;
		public DashStyle DashStyle;
		public LineCap StartCap;
		public LineCap EndCap;

		/// <summary>
		/// The colour comes from the caller, not the Color field, and the caller owns and disposes
		/// the returned Pen.
		/// </summary>
		public Pen CreatePen(Color color)
		{
			Pen pen = new Pen(color, Width);
			pen.DashStyle = DashStyle;
			pen.StartCap = StartCap;
			pen.EndCap = EndCap;
			return pen;
		}

		public void Serialize(bool saving, IPersistBase pers)
		{
			pers.Serialize("Color", ref Color);
			pers.Serialize("Width", ref Width, 1);
			DashStyle = (DashStyle)pers.Serialize("Style", DashStyle, DashStyle.Solid);
			StartCap = (LineCap)pers.Serialize("StartCap", StartCap, LineCap.Flat);
			EndCap = (LineCap)pers.Serialize("EndCap", EndCap, LineCap.Flat);
		}
	}
}
