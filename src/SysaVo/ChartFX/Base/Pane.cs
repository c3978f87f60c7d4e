using System;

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
			throw new NotImplementedException("pane painting: J5");
		}
	}
}
