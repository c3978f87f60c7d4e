using System;
using System.Collections;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The user legend: lines of text with a marker each, such as the legends of the conditional attributes.
	/// </summary>
	public sealed class UserLegendBox
	{
		private ChartCore chart;
		private ItemCollection items;
		// the box takes the size of its items (set by SizeToFit)
		internal bool autoMode;

		internal UserLegendBox(ChartCore chart)
		{
			this.chart = chart;
			items = new ItemCollection(this);
		}

		/// <summary>
		/// The lines of the legend; asking for the line at Count adds one.
		/// </summary>
		public ItemCollection Item
		{
			get { return items; }
		}

		/// <summary>
		/// Removes every line.
		/// </summary>
		public void Clear()
		{
			items.Clear();
			Changed();
		}

		/// <summary>
		/// Makes the box as large as its lines: the size is measured again when the chart is laid out.
		/// </summary>
		public void SizeToFit()
		{
			autoMode = true;
			Changed();
		}

		private void Changed()
		{
			if (chart != null)
				chart.OnSetProp(SetPropFlag.Legend | SetPropFlag.AllMargins);
		}

		/// <summary>
		/// The lines of a user legend, by index.
		/// </summary>
		public sealed class ItemCollection : IEnumerable
		{
			private UserLegendBox owner;
			private ArrayList list = new ArrayList();

			internal ItemCollection(UserLegendBox owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// The line at the index; lines up to the index are added when it is not below Count.
			/// </summary>
			public UserLegendBoxItem this[int index]
			{
				get
				{
					if (index < 0)
						throw new ArgumentOutOfRangeException("index");
					if (index >= list.Count)
					{
						while (list.Count <= index)
							list.Add(new UserLegendBoxItem());
						owner.Changed();
					}
					return (UserLegendBoxItem)list[index];
				}
			}

			/// <summary>
			/// The number of lines.
			/// </summary>
			public int Count
			{
				get { return list.Count; }
			}

			internal void Clear()
			{
				list.Clear();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return list.GetEnumerator();
			}
		}
	}
}
