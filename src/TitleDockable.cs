using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// This class represents the addition of docked properties to a title.
	/// </summary>
	[TypeConverter("SysaVo.ChartFX.Designer.InstanceDescriptorConverter,ChartFX.Designer, Version=6.2.1342.0"),
	 DefaultProperty("Text")]
	public class TitleDockable : Title
	{
		/// <summary>
		/// Creates a new instance of the TitleDockable class
		/// </summary>
		public TitleDockable() : base()
		{
		}

		// -----------------------------------------------------
		// Title.DockArea Property :

		/// <summary>
		/// Identifies the title's docking area
		/// </summary>
		[EldevexDescription("TitleDockable.DockArea"),
		 NotifyParentProperty(true)]
		public DockArea DockArea
		{
			get
			{
				return Dock;
			}
			set
			{
				// While DockLocked is set, a new dock area is ignored without notice.
				if( (FlagsValue & TitleFlag.DockLocked) != 0 ) return;
				Dock = value;
				// The dock side changes the margins, so they are updated; LineAlignment only needs
				// a redisplay.
				UpdateMargin();
			}
		}


		// -----------------------------------------------------
		// Title.LineAlignment :

		/// <summary>
		/// Specifies the alignment of the title's lines with respect to each other.
		/// </summary>
		[EldevexDescription("TitleDockable.LineAlignment"),
		 NotifyParentProperty(true)]
		public StringAlignment LineAlignment
		{
			get
			{
				return LineAlignmentValue;
			}
			set
			{
				LineAlignmentValue = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// This is used by Visual Studio .NET to determine whether the LineAlignment
		/// property should be serialized as code within InitializeComponents
		/// </summary>
		/// <returns>Whether the LineAlignment property should
		/// be serialized as code by Visual Studio .NET</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeLineAlignment()
		{
			// True only when the value differs from this title's own default.
			return(!(LineAlignmentValue == DefaultLineAlignment));
		}

		/// <summary>
		/// This is used by Visual Studio .NET to determine whether the DockArea
		/// property should be serialized as code within InitializeComponents
		/// </summary>
		/// <returns>Whether the DockArea property should
		/// be serialized as code by Visual Studio .NET</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeDockArea()
		{
			return(!(Dock == DockSide));
		}
	}

	/// <summary>
	/// This class represents a collection of titles
	/// </summary>
	public sealed class TitleCollection : DisplayBaseCollection
	{
		/// <summary>
		/// Creates a new Title item
		/// </summary>
		protected override object NewItem()
		{
			// Every item is a TitleDockable, which the casts in the indexer and the foreach loops
			// rely on.
			TitleDockable tile = new TitleDockable();
			return tile;
		}

		// -----------------------------------------------------
		internal void LayoutAll(ViewSettings cv, Rectangle[] rcs)
		{
			if( Count == 0 ) return;

			// One rectangle goes by ref through every DrawTitle call, so each title sees it as the
			// one before left it.
			Rectangle rc = new Rectangle(0, 0, 0, 0);

			foreach(TitleDockable ttl in this.List)
			{
				ttl.DrawTitle(cv, rcs, ref rc, false);
			}
		}

		// -----------------------------------------------------
		internal void AdjustBounds(SetPropFlag which, ref Rectangle s, IGraphicsEx gfx)
		{
			SetPropFlag flag;

			foreach(TitleDockable title in this.List)
			{
				flag = RenderHelpers.DockAreaToFlag(title.DockArea);
				// Each title docked on a side in which shrinks s on that edge by its height; two
				// titles at the top both take their height. Titles with PropagateMargin or InSize
				// are skipped.
				if( title != null && (flag & which) != 0 && (title.FlagsValue & (TitleFlag.PropagateMargin|TitleFlag.InSize)) == 0 )
				{
					RenderHelpers.OffsetRectEdge(ref s, flag, title.MeasureHeight(gfx));
				}
			}
		}

		// -----------------------------------------------------
		internal TitleDockable FindByDockArea(DockArea where, TitleFlag flags)
		{
			foreach( TitleDockable title in this.List )
			{
				// The first title at that area that has none of the flags; flags of 0 match any
				// title there.
				if(title.DockArea == where && (title.FlagsValue & flags) == 0)
				{	return title; }
			}
			return null;
		}

		/// <summary>
		/// Gets the title at the specified index
		/// </summary>
		public TitleDockable this[int n] 
		{
			get
			{
				EnsureItemCount(n);
				return (TitleDockable)List[n];
			}
		}

		/// <summary>
		/// This method is used internally by Visual Studio .NET.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRange(TitleDockable[] items)
		{
			AddItems(items);
			// Margins are updated once for the whole range, and only when the collection belongs
			// to a display.
			if( displayInfo != null ) displayInfo.UpdateMargin(SetPropFlag.MarginLeft | SetPropFlag.MarginTop | SetPropFlag.InnerWidth | SetPropFlag.InnerHeight);
		}

		/// <summary>
		/// This method is used internally by Visual Studio .NET.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Add(TitleDockable title)
		{
			TitleDockable [] items = new TitleDockable[]{title};
			// A single title goes through AddRange so that it updates the margins too.
			AddRange(items);
		}

		/// <summary>
		/// Copies the titles to an array, starting at the specified index.
		/// </summary>
		public void CopyTo(Title[] items, int index)
		{
			List.CopyTo(items, index);
		}

		// -----------------------------------------------------
		/// <devdoc>
		/// Returns the index of a Title
		/// </devdoc>
		public int IndexOf(Title title)
		{
			return base.IndexOf(title);
		}
	}
}
