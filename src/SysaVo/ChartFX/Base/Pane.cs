using System;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// A band of the plot area with its own value axes; an axis goes into a pane through Axis.Pane.
	/// </summary>
	public class Pane
	{
		// pixels between the plot's near edge (bottom, or left in a horizontal chart) and the pane, and between the plot's far edge and the pane
		internal int akx, aky;
		// non-zero when axes were assigned to the pane in this pass
		internal int akz;
		// the axes of the pane and their number
		internal int alb;
		internal Axis[] alc;

		internal Pane()
		{
			alc = new Axis[0];
		}

		/// <summary>
		/// Empties the pane's axis list, with room for <paramref name="capacity"/> axes.
		/// </summary>
		internal void Reset(int capacity)
		{
			alc = new Axis[capacity];
			alb = 0;
			akz = 0;
		}

		/// <summary>
		/// Adds an axis to the pane.
		/// </summary>
		internal void LJ(Axis axis)
		{
			if (alb == alc.Length)
			{
				Axis[] a = new Axis[Math.Max(4, alc.Length * 2)];
				Array.Copy(alc, a, alb);
				alc = a;
			}
			alc[alb++] = axis;
			akz = alb;
		}

		/// <summary>
		/// Paints what belongs to the pane once its axes are painted.
		/// </summary>
		internal void LM(ViewSettings gr)
		{
			if (akz == 0 || gr == null || gr.m_gx == null || gr.m_scaleInfo == null || gr.m_chart == null)
				return;
			ScaleInfoBase scale = gr.m_scaleInfo;
			RECT rc = scale.m_rcChart;
			Rectangle r;
			if (scale.m_bHorizontal)
				r = Rectangle.FromLTRB(rc.left + akx, rc.top, rc.right - aky, rc.bottom);
			else
				r = Rectangle.FromLTRB(rc.left, rc.top + aky, rc.right, rc.bottom - akx);
			if (r.Width <= 1 || r.Height <= 1)
				return;
			// the frame of the pane, in the colour of the axes' lines
			object savedObject = gr.m_gx.CurrentObject;
			gr.m_gx.CurrentObject = null;
			Pen pen = new Pen(gr.m_chart.WP.GetElementColor(ElementColor.AxisGridLines, Color.Empty));
			gr.m_gx.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
			pen.Dispose();
			gr.m_gx.CurrentObject = savedObject;
		}
	}
}
