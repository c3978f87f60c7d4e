using System;
using System.Collections;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The user legend: lines of text with a marker each, such as the legends of the conditional attributes.
	/// It is a bar docked on the right of the chart's frame that takes room while it has lines.
	/// </summary>
	public sealed class UserLegendBox : IBarClient
	{
		private ChartCore chart;
		private ItemCollection items;
		private IBarImpl bar;
		// the box takes the size of its items (set by SizeToFit)
		internal bool autoMode;

		// pixels around the lines, and between a marker and its text
		private const int Margin = 4, Gap = 4;

		internal UserLegendBox(ChartCore chart)
		{
			this.chart = chart;
			items = new ItemCollection(this);
			if (chart != null && chart.XH != null)
			{
				// not a bar the frame knows: a saved chart does not hold it
				DockableBar dockable = new DockableBar(this);
				chart.XH.Add(dockable, false, false);
			}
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

		// the height of a line: the font's, and a little more
		private int LineHeight(IGraphicsEx gx, Font font)
		{
			return (int)Math.Ceiling(gx.GetFontHeight(font)) + 2;
		}

		private Font Font
		{
			get { return chart.XA; }
		}

		// IBarClient: the bar asks the legend for its size and has it paint its lines

		IBarImpl IBarClient.Bar
		{
			get { return bar; }
		}

		Docked IBarClient.Docked
		{
			get { return bar.Docked; }
		}

		int IBarClient.Width
		{
			get { return bar.Width; }
		}

		int IBarClient.Height
		{
			get { return bar.Height; }
		}

		/// <summary>
		/// Create: the legend's bar, on the right. BestSize: the size of the lines (the conditions' legends brought up
		/// to date first), none without lines; a box that was not sized to fit keeps its size.
		/// </summary>
		int IBarClient.BarEvent(BarEvent nCommand, object pParam)
		{
			if (nCommand == BarEvent.Create)
			{
				bar = (IBarImpl)pParam;
				bar.Docked = Docked.Right;
				bar.AutoSize = true;
				bar.ExternalGap = 5;
			}
			else if (nCommand == BarEvent.BestSize)
			{
				BarBestSize best = (BarBestSize)pParam;
				if (chart.ConditionalAttributesList != null)
					chart.ConditionalAttributesList.RefreshLegendIfDirty();
				if (items.Count == 0)
				{
					best.size = Size.Empty;
					return 0;
				}
				if (!autoMode)
				{
					best.size = new Size(bar.Width, bar.Height);
					return 0;
				}
				bool dispose = best.gx == null;
				IGraphicsEx gx = dispose ? new GraphicsEx(bar.CreateGraphics()) : best.gx;
				int line = LineHeight(gx, Font), width = 0;
				foreach (UserLegendBoxItem item in items)
					if (item.Label != null)
						width = Math.Max(width, (int)Math.Ceiling(gx.MeasureString(item.Label, Font).Width));
				if (dispose)
					gx.Dispose();
				best.size = new Size(3 * Margin + line + Gap + width, 2 * Margin + items.Count * line);
			}
			return 0;
		}

		void IBarClient.GetCompactDisplay(IGraphicsEx gx, Docked DockPos, ref Rectangle rArea, ref Size sizeAvail, ref Size sizeTotal)
		{
		}

		bool IBarClient.GetToolTipText(Point pt, ref string text)
		{
			return false;
		}

		object IBarClient.HitTest(bool bClick, int x, int y, ref object obj, ref HitType hit)
		{
			return null;
		}

		bool IBarClient.ShowToolTips()
		{
			return false;
		}

		/// <summary>
		/// Paints the lines in a box centred down the bar: each line's marker in its attributes' colour, then its text.
		/// </summary>
		bool IBarClient.PaintClient(PaintBar states, ref PaintInfo info)
		{
			IGraphicsEx gx = info.gx;
			Rectangle r = info.rClient;
			if (gx == null || items.Count == 0 || r.Width <= 0 || r.Height <= 0)
				return false;
			Font font = Font;
			int line = LineHeight(gx, font);
			int height = Math.Min(r.Height, 2 * Margin + items.Count * line);
			Rectangle box = new Rectangle(r.X, r.Y + (r.Height - height) / 2, r.Width - 1, height - 1);
			object current = gx.CurrentObject;
			gx.CurrentObject = null;
			gx.FillRectangle(Brushes.White, box);
			gx.DrawRectangle(Pens.Gray, box);
			using (DrawText text = new DrawText(Color.Black, StringAlignment.Near, StringAlignment.Center))
			{
				int y = box.Y + Margin;
				foreach (UserLegendBoxItem item in items)
				{
					Color color = item.Attributes != null ? item.Attributes.Color : Color.Empty;
					int size = line - 4;
					if (!color.IsEmpty)
					{
						using (Brush brush = new SolidBrush(color))
							gx.FillRectangle(brush, box.X + Margin, y + 2, size, size);
						gx.DrawRectangle(Pens.Black, box.X + Margin, y + 2, size, size);
					}
					Rectangle rText = new Rectangle(box.X + Margin + line + Gap, y, box.Right - Margin - (box.X + Margin + line + Gap), line);
					if (item.Label != null)
						text.DrawString(gx, font, item.Label, ref rText);
					y += line;
				}
			}
			gx.CurrentObject = current;
			return true;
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
