/*
 * Keeps the frame's bars in an ArrayList ordered by FindInsertIndex, and gives BaseFrame that list
 * and ClientBounds as the layout area. It also paints docked bars into strips of a shrinking
 * rectangle and forwards events to every bar.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet;
using SysaVo.ChartFX.Internet.Server;
namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed class ListFrame : BaseFrame
	{
		public ListFrame(IFrameClient frameClient)
			: base(frameClient)
		{
			BarList = new ArrayList();
		}

		protected override IEnumerable Bars
		{
			get
			{
				return BarList;
			}
		}

		protected override Rectangle ClientRectangle
		{
			get
			{
				return ClientBounds;
			}
		}

		public override void Add(IBar bar, bool bKnown, bool bDesign)
		{
			// Display info is applied before the bar is placed, and AddToFrame runs last, once the
			// bar is in the list.
			RenderHelpers.SetDisplayInfoRecursive(bar, FrameClient.DisplayInfo);
			int index = FindInsertIndex(bar);
			bool bAppend = index == -1;
			if (bAppend)
			{
				BarList.Add(bar);
			}
			else
			{
				BarList.Insert(index, bar);
			}
			bar.AddToFrame(this, bKnown);
		}

		public override void PostAdd(IBar bar)
		{
		}

		public void OnBeforePaint()
		{
		}

		/// <summary>
		/// Each visible docked bar gets a strip on its side of rBounds; with rBounds (0,0,100,80),
		/// a Right bar of width 20 gets (80,0,20,80). rBounds is then passed to
		/// ChartUtils.DockBarBounds, so later bars are placed within what that call leaves.
		/// </summary>
		public void PaintDockedBars(Rectangle rBounds, PaintBar paintFlags, ref PaintInfo pi)
		{
			foreach (IBar bar in BarList)
			{
				bool bVisibleDocked = bar.Visible && bar.PaintTest(PaintDocked);
				if (bVisibleDocked)
				{
					pi.r = rBounds;
					Docked docked = bar.Docked;
					switch (docked)
					{
					case Docked.Left:
						pi.r.Width = bar.Width;
						break;
					case Docked.Top:
						pi.r.Height = bar.Height;
						break;
					case Docked.Right:
						pi.r.X = rBounds.Right - bar.Width;
						pi.r.Width = bar.Width;
						break;
					case Docked.Bottom:
						pi.r.Y = rBounds.Bottom - bar.Height;
						pi.r.Height = bar.Height;
						break;
					}
					pi.rClient = pi.r;
					bar.Paint(paintFlags, ref pi);
					ChartUtils.DockBarBounds(bar, ref rBounds);
				}
			}
		}

		public void ClearBars(bool bDeleteKnown)
		{
			BarList.Clear();
		}

		public void RemoveBar(IBarImpl bar)
		{
			BarList.Remove(bar);
		}

		public void NotifyBars(BarEvent evt, object param)
		{
			foreach (IBar bar in BarList)
			{
				bar.BarEvent(evt, param);
			}
		}

		internal ArrayList BarList;

		internal Rectangle ClientBounds;
	}
}
