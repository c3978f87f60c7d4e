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
		internal int nearOffset, farOffset;
		// non-zero when axes were assigned to the pane in this pass
		internal int assignedAxes;
		// the axes of the pane and their number
		internal int axisCount;
		internal Axis[] axes;

		internal Pane()
		{
			axes = new Axis[0];
		}

		/// <summary>
		/// Empties the pane's axis list, with room for <paramref name="capacity"/> axes.
		/// </summary>
		internal void Reset(int capacity)
		{
			axes = new Axis[capacity];
			axisCount = 0;
			assignedAxes = 0;
		}

		/// <summary>
		/// Adds an axis to the pane.
		/// </summary>
		internal void AddAxis(Axis axis)
		{
			if (axisCount == axes.Length)
			{
				// Capacity grows 0, 4, 8, 16, so adding stays cheap however Reset sized the array.
				Axis[] a = new Axis[Math.Max(4, axes.Length * 2)];
				Array.Copy(axes, a, axisCount);
				axes = a;
			}
			axes[axisCount++] = axis;
			// assignedAxes stays non-zero from the first AddAxis until the next Reset, and that is
			// what lets Paint draw.
			assignedAxes = axisCount;
		}

		/// <summary>
		/// Paints what belongs to the pane once its axes are painted.
		/// </summary>
		internal void Paint(ViewSettings gr)
		{
			// No frame for a pane that has no axes in this pass, or when the layout or graphics
			// are not set up.
			if (assignedAxes == 0 || gr == null || gr.m_gx == null || gr.m_scaleInfo == null || gr.m_chart == null)
				return;
			ScaleInfoBase scale = gr.m_scaleInfo;
			RECT rc = scale.m_rcChart;
			Rectangle r;
			// In a horizontal chart the offsets cut from the left and right; otherwise near cuts
			// from the bottom and far from the top.
			if (scale.m_bHorizontal)
				r = Rectangle.FromLTRB(rc.left + nearOffset, rc.top, rc.right - farOffset, rc.bottom);
			else
				r = Rectangle.FromLTRB(rc.left, rc.top + farOffset, rc.right, rc.bottom - nearOffset);
			// A pane squeezed to one pixel or less, or whose offsets overlap, is not drawn.
			if (r.Width <= 1 || r.Height <= 1)
				return;
			// the frame of the pane, in the colour of the axes' lines
			object savedObject = gr.m_gx.CurrentObject;
			// The current object is cleared only while the frame is drawn and is put back
			// afterwards, so drawing that follows keeps it.
			gr.m_gx.CurrentObject = null;
			Pen pen = new Pen(gr.m_chart.WP.GetElementColor(ElementColor.AxisGridLines, Color.Empty));
			// Width - 1 and Height - 1 keep the right and bottom lines inside r.
			gr.m_gx.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
			pen.Dispose();
			gr.m_gx.CurrentObject = savedObject;
		}
	}
}
