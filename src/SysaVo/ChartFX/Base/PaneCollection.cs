using System;
using System.Collections.Generic;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The panes of the chart; a pane is created when an axis is put into it.
	/// </summary>
	public class PaneCollection
	{
		private readonly List<Pane> panes = new List<Pane>();

		internal PaneCollection()
		{
		}

		/// <summary>
		/// The number of panes.
		/// </summary>
		public int Count
		{
			get { return panes.Count; }
		}

		/// <summary>
		/// The pane at the index; the panes up to it are created when missing.
		/// </summary>
		public Pane this[int index]
		{
			get
			{
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				// Reading a pane creates every pane up to it: pane 3 of an empty collection makes
				// Count 4.
				while (panes.Count <= index)
					panes.Add(new Pane());
				return panes[index];
			}
		}

		/// <summary>
		/// Empties the axis list of every pane, with room for <paramref name="capacity"/> axes each.
		/// </summary>
		internal void Reset(int capacity)
		{
			// Only panes that exist now are reset; a pane made later starts with the empty array
			// from its constructor.
			foreach (Pane pane in panes)
				pane.Reset(capacity);
		}
	}
}
