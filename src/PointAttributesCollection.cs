/*
 * Keeps per-point attribute objects in a hashtable keyed by Point(series, point), where series -1
 * holds the settings shared by every series at that point index. The indexer creates and stores an
 * entry on first read, and every store or removal goes through SetPointAttributes, which stamps
 * the indices, attaches display info when the entry lacks it and notifies the chart when the
 * collection has global attributes. PointUIObject resolves an attribute for one series and point
 * by searching the series' own point entry, then the all-series entry, then the series settings,
 * and only then the chart's defaults for link, colour and labels.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel.Design;
	using SysaVo.ChartFX.Base;
	using SysaVo.ChartFX.Internet.Server.Design;

	/// <summary>
	/// <para>Represents a collection of <see cref="PointAttributes"/> used for modifying the individual
	/// characteristics of each point in the Chart.</para>
	/// </summary>
	/// <see cref="PointAttributes"/>
	public sealed class PointAttributesCollection : MarshalByRefObject , IListPersist, IRequiresDisplayInfo, IDisposable, ICollection
	{
		/// <summary>
		/// Key X is the series index (-1 for all series) and Y the point index; values are
		/// PointAttributes.
		/// </summary>
		private Hashtable htb = null;
		internal GlobalAttributes globalAttributes = null;

		public PointAttributesCollection()
		{
			htb = new Hashtable();
		}

		internal PointAttributesCollection(GlobalAttributes globalAttributes)
		{
			htb = new Hashtable();
			this.globalAttributes = globalAttributes;
		}

        /// <summary>
        /// Disposes each stored value but leaves the entries in the table.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (htb != null)
                foreach (DictionaryEntry de in htb)
                    ((IDisposable)de.Value).Dispose();
        }
		
		/// <summary>
		/// Takes the global attributes from the display's owner chart, then passes the display info
		/// on to every stored entry.
		/// </summary>
		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo di)
		{
			globalAttributes = ((ChartDisplayInfo)di).OwnerChart.m_GlobalAttributes;
			foreach (DictionaryEntry de in htb)
				((IRequiresDisplayInfo)de.Value).SetDisplayInfo(di);
		}
		
		IEnumerator IEnumerable.GetEnumerator() { return htb.GetEnumerator(); }
		int  ICollection.Count { get { return htb.Count; } }
		void ICollection.CopyTo(System.Array array, int index) { htb.CopyTo(array, index); }
		object ICollection.SyncRoot { get { return htb.SyncRoot; } }
		bool ICollection.IsSynchronized { get { return htb.IsSynchronized; } }
		
		/// <summary>
		/// True when either the all-series entry (-1, point) or the series' own entry sets any
		/// attribute of attrsShared; for example, an all-series colour with an empty series entry
		/// still gives true.
		/// </summary>
		internal bool HasAttributeFor(int series, int point, AttributesBase attrsShared)
		{
			Point Position = new Point(-1, point);
			bool hasAttrs = false;
			
			PointAttributes attrsPoint = (PointAttributes)htb[Position];
			if (attrsPoint != null)
				hasAttrs = attrsPoint.SetsAnyOf(attrsShared);
			
			Position.X = series;
			attrsPoint = (PointAttributes)htb[Position];
			if (attrsPoint != null)
				hasAttrs = attrsPoint.SetsAnyOf(attrsShared) ? true : hasAttrs;
				
			return hasAttrs;
		}
		
		internal PointAttributes FindPointAttributes(int series, int point)
		{
			Point Position = new Point(series, point);
			return (PointAttributes)htb[Position];
		}
		
		internal void SetPointAttributes(int series, int point, PointAttributes attrib)
		{
			Point Position = new Point(series, point);
			// A null value removes the key rather than storing null.
			if (attrib != null) {
				if (attrib.displayInfo == null && globalAttributes != null)
					attrib.Attach(globalAttributes.chart.WP);
				// The object learns its own key here, so an object moved to another key takes the
				// new indices.
				attrib.seriesIndex = series; attrib.pointIndex = point;
				htb[Position] = attrib;
			} else
				htb.Remove(Position);
			if (globalAttributes != null) globalAttributes.chart.OnAttributesChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Never returns null: reading an unset position creates an entry, stores it and raises the
		/// change event, so a read alone adds to the count.
		/// </summary>
		public PointAttributes this[int series, int point]
		{
			get
			{
				Point Position = new Point(series, point);
				
				PointAttributes attrib = (PointAttributes)htb[Position];
				if (attrib != null)
					return attrib;
					
				attrib = new PointAttributes(globalAttributes);
				SetPointAttributes(series, point, attrib);
				return attrib;
			}
			set { SetPointAttributes(series, point, value); }
		}
		
		/// <summary>
		/// The single-index form addresses (-1, point), the point's settings for all series.
		/// </summary>
		public PointAttributes this[int point]
			{ get { return this[-1, point]; } set { this[-1, point] = value; } }
				
		/// <summary>
		/// Clears the attribute in every entry and its bit in the global point mask; true when
		/// every entry reported it cleared (null values count as cleared), and true for an empty
		/// table since 0 equals Count.
		/// </summary>
		internal bool ResetAttribute(SysaVo.ChartFX.Base.AttributeCode code)
		{
			int found = 0;
			
			foreach (DictionaryEntry de in htb) {
				PointAttributes attrib = (PointAttributes)de.Value;
				if (attrib == null || attrib.SetAttribute(code, null))
					++found;
			}
				
			globalAttributes.pointAttributeMask &= ~GlobalAttributes.AttributeBit(code);
			
			return found == htb.Count;
		}

		/// <summary>
		/// Clears <see cref="PointAttributesCollection"/>.
		/// </summary>
		public void Clear() { htb.Clear(); }
		
		int IListPersist.GetIndexes(out string[] names)
			{ names = new string[2] {"series", "point"}; return 2; }
		/// <summary>
		/// Goes through the indexer, so the entry is created when absent.
		/// </summary>
		object IListPersist.AddNewItem(int[] indexes)
			{ return this[indexes[0], indexes[1]]; }
		void IListPersist.AddNewItem(int[] indexes, object obj)
			{ SetPointAttributes(indexes[0], indexes[1], (PointAttributes)obj); }
		
		/// <summary>
		/// A null holder yields null attributes and indexes {0, 0}.
		/// </summary>
		void IListPersist.EnumaratedItemToIndex(object enumHolder, out int[] indexes, out object attrs)
		{
			if (enumHolder == null) {
				attrs = null;
				indexes = new int[2];
				return;
			}
			DictionaryEntry de = (DictionaryEntry)enumHolder;
			attrs = de.Value;
			Point Position = (Point)de.Key;
			
			indexes = new int[2] {Position.X, Position.Y};
		}

		/// <summary>
		/// Copies the collection elements, starting at the specified index, to a specified one-dimensional
		/// array of <see cref="PointAttributes"/> objects.
		/// </summary>
		public void CopyTo(PointAttributes[] items, int index) { htb.Values.CopyTo(items, index); }
	}

	/// <summary>
	/// The hit object of one series and point, answering link, colour, tooltip and menu queries
	/// from the attributes found for it.
	/// </summary>
	internal sealed class PointUIObject : SysaVo.ChartFX.Base.ILink, SysaVo.ChartFX.Base.IUIObject
	{
		private ChartCore core;
		private ChartDisplayInfo displayInfo;
		private PointAttributes[] attributeSets;
		internal int seriesIndex;
		internal int pointIndex;
		internal HitType hitType;
		
		public PointUIObject(ChartCore chart, int nSeries, int nPoint)
		{
			core = chart; displayInfo = chart.WP;
			seriesIndex = nSeries; pointIndex = nPoint; hitType = HitType.Bar;
			
			// Series settings are consulted only when the chart is not multicolour.
			bool pattr = core.m_SeriesAttributes != null && !core.m_GlobalAttributes.IsMultiColor();
			if (core.m_PointAttributes != null || pattr) {
				int ci = 0;
				// At most three slots get filled, in priority order: the series' point entry, the
				// all-series point entry, the series settings; the rest stay null.
				attributeSets = new PointAttributes[4];
				if (core.m_PointAttributes != null && nPoint != -1) {
					if (nSeries != -1) attributeSets[ci++] = core.m_PointAttributes.FindPointAttributes(nSeries, nPoint);
					attributeSets[ci++] = core.m_PointAttributes.FindPointAttributes(-1, nPoint);
				}
				if (pattr && nSeries != -1) attributeSets[ci++] = core.m_SeriesAttributes.FindSeriesAttributes(nSeries);
			}
		}
		
		/// <summary>
		/// Returns the first non-null value in the slot order, else the chart default: its link
		/// object, the palette colour indexed by point when multicolour and by series otherwise, or
		/// the chart's point labels.
		/// </summary>
		private object GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode code)
		{
			if (attributeSets != null)
				foreach (PointAttributes pattrs in attributeSets)
					if (pattrs != null) {
						object obj = pattrs.GetAttribute(code);
						if (obj != null)
							return obj;
					}
			
			switch (code) {
				case SysaVo.ChartFX.Base.AttributeCode.Link:
					return core.LinkObject;
				case SysaVo.ChartFX.Base.AttributeCode.Color:
					return displayInfo.GetSeriesColor(core.m_GlobalAttributes.IsMultiColor() ? pointIndex : seriesIndex);
				case SysaVo.ChartFX.Base.AttributeCode.Labels:
					return core.PointLabels;

				default:
					return null;
			}
		}

		public string GetString(UIString nType)
		{
			switch (nType) {
				case UIString.Info:
					// A negative series or point index gives no info string.
					if (seriesIndex < 0 || pointIndex < 0)
						return null;
					return displayInfo.GetInfoString(core.m_PaintMark, core.m_ToolTipMask, hitType, seriesIndex, pointIndex, GetInfoStringFlag.Html, null);
			}
			return null;
		}
    
		int SysaVo.ChartFX.Base.IUIObject.GetCommandMenu(object objSender, int pos, int id)
		{
			SysaVo.ChartFX.Base.ICommandBar com = displayInfo.OwnerChart.Commands;
			com.GetCommandFromPos((int)CommandID.PointKeepOutChartArea).Enabled
				= core.HasChartStyle(ChartStyle.KeepOutChartArea);
			// The labels value is unboxed as bool, from a point, series or chart setting.
			com.GetCommandFromPos((int)CommandID.Labels).Checked
				= (bool)GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode.Labels);
			return (int)DefaultContextMenu.Point;
		}
		
		HitType SysaVo.ChartFX.Base.IUIObject.HitType { get { return hitType; } }
		object SysaVo.ChartFX.Base.IUIObject.GetValue(UIValue nType)
		{
			switch (nType) {
				case UIValue.OwnerObject:
					return this;
				case UIValue.CatIndex:
					return pointIndex;
				case UIValue.SerIndex:
					return seriesIndex;
				case UIValue.Color:
					return (Color)GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode.Color);
			}
			return null;
		}

		void SysaVo.ChartFX.Base.IUIObject.OnCommandEvent(object objSender, CommandsEventArgs e)
		{
		}
		
		bool SysaVo.ChartFX.Base.IUIObject.MouseTrack(int x, int y)
		{
			return false;
		}
		
		string ILink.Target
		{
			get
			{
				ILink ilink = GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode.Link) as ILink;
				if (ilink == null)
					return null;
				return ilink.Target;
			}
			// Writing goes to the chart's link, not to the link the getter reads.
			set
			{
				ILink ilink = core.Link;
				if (ilink != null) ilink.Target = value;
			}
		}

        string ILink.FinalUrl
		{
			get
			{
				// The chart's point URL takes precedence; the link's own final URL is used only
				// when that returns null.
				Link l = GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode.Link) as Link;
				string url = core.GetPointLinkUrl(l, seriesIndex, pointIndex);
				if (url != null) return url;
				if (l != null) return ((ILink)l).FinalUrl;
				return null;
			}
		}
		
		bool ILink.Reload
		{
			get
			{
				ILink ilink = GetAttributeValue(SysaVo.ChartFX.Base.AttributeCode.Link) as ILink;
				if (ilink == null)
					return false;
				return ilink.Reload;
			}
		}
	}
}
