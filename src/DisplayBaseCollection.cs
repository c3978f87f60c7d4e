using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Base class for collections of chart objects.
	/// </summary>
	public abstract class DisplayBaseCollection : MarshalByRefObject, ICollection, SysaVo.ChartFX.Base.IRequiresDisplayInfo, IDisposable
	{
		internal SysaVo.ChartFX.Base.IDisplayInfo displayInfo;
		internal ArrayList items;

		/// <summary>
		/// Factory that EnsureItemCount uses to fill gaps up to a requested index.
		/// </summary>
		protected abstract object NewItem();

		#region Construction

		protected DisplayBaseCollection()
		{
			this.items = new ArrayList();
		}
		#endregion

		#region IRequiresDisplayInfo interface
		/// <summary>
		/// Only stores the info. Items already in the list are not updated; later items receive it
		/// through AttachItemDisplay.
		/// </summary>
		void SysaVo.ChartFX.Base.IRequiresDisplayInfo.SetDisplayInfo( SysaVo.ChartFX.Base.IDisplayInfo info )
		{ 
			this.displayInfo = info;
		}
		#endregion

		#region ICollection Members

		void ICollection.CopyTo(Array array, int index)
		{
			this.items.CopyTo(array, index);
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return this.items.IsSynchronized;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this.items.SyncRoot;
			}
		}

		#endregion
        
		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			// Every item must implement IDisposable, or the foreach cast throws.
			foreach( IDisposable item in this.items )
				item.Dispose();
		}

		#endregion

		// -------------------------------------------------------------

		internal void AttachItemDisplay( object item, int index )
		{
			// Display info is passed only once it is known, but the position is always set so the
			// item knows its index.
			if( this.displayInfo != null )
				RenderHelpers.SetDisplayInfoRecursive( item, this.displayInfo );

			RenderHelpers.SetPositionRecursive( item, index );
		}

		/// <summary>
		/// Grows the list until index is valid. Example: Count 2 and index 4 creates items 2, 3 and
		/// 4; an index below Count adds nothing. No repaint is requested.
		/// </summary>
		internal void EnsureItemCount( int index )
		{
			// insert objects into the List that have not been added yet
			for( int n=this.Count; n<=index; ++n )
			{
				object item = NewItem();
				AttachItemDisplay( item, n );
				this.List.Add( item );
			}
		}

		/// <summary>
		/// You can create an additional method to add (multiple) objects to collections.
		/// </summary>
		protected void AddItems( ICollection collection )
		{
			// Positions are numbered from the current Count in enumeration order, matching the
			// indices the items get after AddRange.
			int n = this.Count;
			foreach( object item in collection )
				AttachItemDisplay( item, n++ );

			List.AddRange( collection );
			UpdateDisplay();
		}
		/// <summary>
		/// Gets the data associated to the collection.
		/// </summary>
		protected ArrayList List
		{
			get{ return this.items; }
		}

		protected void UpdateDisplay()
		{
			if( this.displayInfo != null )
				this.displayInfo.Repaint();
		}

		/// <summary>
		/// Gets the location of the specified object in the collection.
		/// </summary>
		public int IndexOf( object obj )
		{
			return this.items.IndexOf( obj );
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		public virtual void Clear()
		{
			// Items are dropped without being disposed.
			this.items.Clear();
			UpdateDisplay();
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		public virtual void RemoveAt( int index )
		{
			// Every later item shifts down by one, so positions are renumbered from index on;
			// earlier items keep theirs.
			this.items.RemoveAt( index );

			// for safety, index all elements again
			// otherwise indexing based on the index of 1st element will fail when you delete elements at position 0 more than once
			for( int n=index; n<this.items.Count; ++n )
				RenderHelpers.SetPositionRecursive( this.items[n], n );

			UpdateDisplay();
		}
	}



	// ---------------------------------------------------------------------



	/// <summary>
	/// Collection of AxisSection objects.
	/// </summary>
	public class AxisSectionCollection : DisplayBaseCollection, SysaVo.ChartFX.Base.IRequiresDisplayInfo
	{
		private int			sectionIndex;
		private double		sectionFrom;
		private double		sectionTo;
		private AxisSection	currentSection;
		private Font		savedFont, createdFont;
		private SysaVo.ChartFX.Base.DrawText savedDrawText, createdDrawText;
		private Pen			savedPen, createdPen;
		private TickMark	savedTickMark;
		private bool		savedItalic;
		private Color		savedLabelColor;
		private AxisBase	axis;
		private bool		inverted;

		#region Constructor(s)
		public AxisSectionCollection()
		{
		}
		internal AxisSectionCollection( AxisBase axis )
		{
		}
		#endregion

		#region IRequiresDisplayInfo interface
		/// <summary>
		/// Unlike the base class, this also pushes the info to existing sections. Each item must
		/// implement IRequiresDisplayInfo.
		/// </summary>
		void SysaVo.ChartFX.Base.IRequiresDisplayInfo.SetDisplayInfo( SysaVo.ChartFX.Base.IDisplayInfo info )
		{
			this.displayInfo = info;
			foreach( object item in this.items )
				((SysaVo.ChartFX.Base.IRequiresDisplayInfo)item).SetDisplayInfo( info );
		}
		#endregion

		// -------------------------------------------------------------

		protected override object NewItem()
		{
			return new AxisSection();
		}

		/// <summary>
		/// Returns an AxisSection object.
		/// </summary>
		public AxisSection this[int n]
		{
			get
			{
				// A non-negative index never runs past the end: missing sections are created up to
				// n.
				EnsureItemCount( n );
				return (AxisSection)this.items[n];
			}
		}

		/// <summary>
		/// Adds the AxisSection objects to the collection.
		/// </summary>
		/// <param name="items">AxisSection objects</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void AddRange( AxisSection[] items )
		{
			AddItems( items );
		}

		/// <summary>
		/// Add a AxisSection object to the collection.
		/// </summary>
		/// <param name="axisSections">
		/// The AxisSection object to add.
		/// </param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Add( AxisSection axisSections )
		{
			AxisSection[] items = new AxisSection[1];
			items[0] = axisSections;
			AddRange( items );
		}

		/// <summary>
		/// Copies the collection to an one dimensional array of the same type.
		/// </summary>
		/// <param name="items">
		/// The array to copy to.
		/// </param>
		/// <param name="index">
		/// The starting index.
		/// </param>
		public void CopyTo( AxisSection[] items, int index )
		{
			this.List.CopyTo( items, index );
		}

		/// <summary>
		/// Returns the index of the specified AxisSection in the collection
		/// </summary>
		/// <param name="axisSection">
		/// The AxisSection to get the index from.
		/// </param>
		/// <returns>
		/// Returns the index of the specified AxisSection in the collection.
		/// </returns>
		public int IndexOf( AxisSection axisSection )
		{
			return base.IndexOf( axisSection );
		}

		// -------------------------------------------------------------

		internal void Initialize( AxisBase axis, bool inverted )
		{
			// Resets the forward-only cursor. It must run before each pass of FindSection, because
			// the scan never moves back past earlier sections.
			this.sectionIndex = -1;
			this.sectionTo = this.sectionFrom = double.NegativeInfinity;
			this.axis = axis;

			this.createdFont =null;
			this.createdDrawText =null;
			this.currentSection =null;

			this.inverted = inverted;
		}
		internal AxisSection FindSection( RenderContext context, bool bPaint, double axisValue, ref Font font, ref SysaVo.ChartFX.Base.DrawText dt, ref bool bItalic, ref Pen penLine, ref TickMark tickMark, ref Color labelColor )
		{
			int sectionCount = this.items.Count;
			bool bFound = true;

			// Save original values: the caller passes the axis' values for each tick (major or minor)
			this.savedFont		= font;
			this.savedDrawText		= dt;
			this.savedPen		= penLine;
			this.savedItalic		= bItalic;
			this.savedTickMark		= tickMark;
			this.savedLabelColor	= labelColor;

			// On inverted axes the tick values and section limits are negated, so they still
			// ascend and the forward scan works. Example: section 2..5 becomes -5..-2.
			int	nInverse = ( this.inverted ? -1 : 1 );
			axisValue *= nInverse;

			double	dSectionTo = 0.0;
			Stripe	stripe;
			FontStyle		textStyle;
			Color col;

			Line	sl;
			TickMark	tmTemp;

			// The tick lies before the current section, in a gap or before the first section.
			if( axisValue < this.sectionFrom )
				bFound = false;
			else if( axisValue <= this.sectionTo )
			{
				// no change on Section ranges: the current section's style applies to this tick too
			}
			else
			{
				// Sections are entered in list order, so they must ascend without overlap. Each
				// section passed gets its background stripe on entry.
				while( axisValue > this.sectionTo )
				{
					if( this.sectionIndex < sectionCount-1 )
					{
						// Get next section
						this.sectionIndex++;
						this.currentSection = (AxisSection)this.items[this.sectionIndex];

						this.sectionFrom	= ( this.inverted ? -this.currentSection.To : this.currentSection.From );
						dSectionTo		= ( this.inverted ? -this.currentSection.From : this.currentSection.To );

						// The tick falls in a gap before the next section; step back so that
						// section is entered again by a later tick.
						if( axisValue < this.sectionFrom )
						{
							this.sectionIndex--;
							bFound = false;
							break;
						}

						col = this.currentSection.BackColor;
						if( !col.IsEmpty )
						{
							// The stripe is drawn when bPaint is false or the axis has no positive
							// minor step. Multiplying by nInverse restores the real limits.
							if( !bPaint || this.axis.axisMinorStep <= 0.0 )
							{
								stripe = new Stripe();
								stripe.Color	= this.currentSection.BackColor;
								stripe.AxisObject = this.axis;
								stripe.SetRangeAndDraw( context, nInverse * this.sectionFrom, nInverse * dSectionTo, false );
							}
						}
						this.sectionTo = dSectionTo;
					}
					else
					{
						// Axis value is greater than all sections
						bFound = false;
						break;
					}
				}
			}

			// Objects created for the previous tick are disposed before the caller's values are
			// restored.
			ReleaseCreatedObjects();

			// Restore original axis values in case we gonna continue checking next elements
			font		= this.savedFont;
			dt		= this.savedDrawText;
			penLine = this.savedPen;
			bItalic	= this.savedItalic;
			tickMark =this.savedTickMark;
			labelColor = this.savedLabelColor;

			if( !bFound )
			{
				context.m_gx.CurrentObject = this.axis;
			}
			else
			{
				context.m_gx.CurrentObject = this.currentSection;
				if( bPaint )
				{
					textStyle = this.currentSection.FontStyle;
					// A font is created only when the style differs; it is kept so the next call
					// or Release disposes it.
					if( textStyle != font.Style )
						this.createdFont = font = new Font( font.Name, font.Size, textStyle );
					col = this.currentSection.TextColor;
					if( !col.IsEmpty )
						this.createdDrawText = dt = new SysaVo.ChartFX.Base.DrawText( dt, col );
				}
				// bPaint selects the section's major settings, otherwise its minor ones.
				bItalic	= ( bPaint ? this.currentSection.gridlines : this.currentSection.minorGridlines );
				sl = bPaint ? this.currentSection.gridLine : this.currentSection.minorGridLine;
				if( sl != null )
					penLine = context.CreateLinePen( sl, SysaVo.ChartFX.Base.ElementColor.Grid, -3, -3 );

				tmTemp = bPaint ? this.currentSection.tickMark : this.currentSection.minorTickMark;
				// A zero tick mark on the section keeps the axis tick mark.
				if( tmTemp != 0 )
					tickMark = tmTemp;

				if( this.currentSection.alternateColor != Color.Empty )
					labelColor = this.currentSection.alternateColor;
				this.currentSection.OwnerAxis = this.axis;
				return this.currentSection;
			}
			return null;
		}

		/// <summary>
		/// Call at the end of a pass; the font and DrawText returned for the last tick stay alive
		/// until then.
		/// </summary>
		internal void Release()
		{
			ReleaseCreatedObjects();
		}

		private void ReleaseCreatedObjects()
		{
			if( this.createdFont != null )
			{
				this.createdFont.Dispose();
				this.createdFont = null;
			}
			if( this.createdDrawText != null )
			{
				this.createdDrawText.Dispose();
				this.createdDrawText = null;
			}
			if( this.createdPen != null )
			{
				this.createdPen.Dispose();
				this.createdPen = null;
			}
		}
	}
}
