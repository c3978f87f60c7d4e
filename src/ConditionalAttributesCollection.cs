namespace SysaVo.ChartFX.Internet.Server
{	using System;
	using System.ComponentModel;
#region SourceName="Internet/Server/ConditionalAttributesCollection"
    using SysaVo.ChartFX.Base;

    /// <summary>
    /// You can use the <see cref="ConditionalAttributesCollection"/> to
    /// specify conditional attributes for a
    /// <see cref="ChartCore"/> control.
    /// </summary>
    public class ConditionalAttributesCollection : DisplayBaseCollection,
        IRequiresDisplayInfo, IPersistable
    {
        /// <summary>
        /// Order matters: ApplyAttributes uses the first item whose condition matches a point, and
        /// Point stores that item.
        /// </summary>
        private ChartCore   m_chart;
        /// <summary>
        /// Nesting counter for SuspendUpdate and ResumeUpdate. While it is not zero, ShouldRefresh
        /// is false and Recalculate does nothing.
        /// </summary>
        private int         m_iSuspendUpdate = 0;
        private bool        m_fUserLegend;
        private bool        m_fUserLegendDirty;

        /// <summary>
        /// Construct a new <see cref="ConditionalAttributesCollection"/>
        /// class.
        /// </summary>
        public ConditionalAttributesCollection()
        {
            m_fUserLegend       = true;
            m_fUserLegendDirty  = false;
        }

#region IPersist
        void IPersistable.Serialize(bool fSaving, IPersistBase p)
        {
            p.Serialize("UserLegend", ref m_fUserLegend, true);
        }
#endregion
#region IRequiresDisplayInfo
        void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo displayInfo)
        {
            this.displayInfo    = displayInfo;
            m_chart = ((ChartDisplayInfo) displayInfo).OwnerChart;
            // Attaching to a chart recomputes every point immediately.
            Recalculate();
        }
#endregion

        /// <summary>
        /// Update the user <see cref="Legend"/> after an update.
        /// </summary>
        /// <remarks>
        /// Use this method if you want to recalculate the user legend after
        /// you have made changes to an attribute.
        /// </remarks>
        public void RefreshLegend()
        {
            // Precondition: m_chart must be set. Calling this before SetDisplayInfo dereferences
            // null.
            m_fUserLegendDirty = false;

            UserLegendBox box   = m_chart.UserLegendBoxObj;
            box.Clear();

            foreach (ConditionalAttributes att in items)
            {
                // Only items with a non-null Legend get an entry, in collection order. The box is
                // emptied first, so no stale entries remain.
                if (att.Legend != null)
                {
                    UserLegendBoxItem item = box.Item[box.Item.Count];
                    item.Attributes      = att;
                    item.Label  = att.Legend;
                }
            }
            box.SizeToFit();
            box.autoMode   = true;
        }

#region new item
        /// <summary>
        /// Create a new conditional attributes object.
        /// </summary>
        protected override object NewItem()
        {
            return new ConditionalAttributes();
        }
#endregion NewItem

#region user legend
        internal void MarkLegendDirty()
        {
            m_fUserLegendDirty = true;
        }
        /// <summary>
        /// Rebuilds only after a Legend change has marked the legend dirty. RefreshLegend clears
        /// the mark.
        /// </summary>
        internal void RefreshLegendIfDirty()
        {
            if (m_fUserLegendDirty)
                RefreshLegend();
        }
#endregion user legend

#region default indexer
        /// <summary>
        /// Retrieve the <see cref="ConditionalAttributes"/> item
        /// with the specified index number.
        /// </summary>
        public ConditionalAttributes this[int n]
        {
            get
            {
                EnsureItemCount(n);
                return (ConditionalAttributes) List[n];
            }
        }
#endregion default indexer

#region WriteProp
        /// <summary>
        /// Builds user legend for all the elements.
        /// </summary>
        public bool UserLegend
        {
            get { return m_fUserLegend; }
            set
            {
                // Turning the legend on rebuilds it, and turning it off empties the box. Without a
                // chart only the flag is stored.
                m_fUserLegend = value;
                if (value && m_chart != null)
                    RefreshLegend();
                else if (m_chart != null)
                    m_chart.UserLegendBoxObj.Clear();
            }
        }
#endregion WriteProp

        /// <summary>
        /// Recalculate all attributes in the collection.
        /// </summary>
        public void Recalculate()
        {
            // Skipped while suspended, when the collection is empty, or before a chart is
            // attached. Because of this, Clear has to wipe points and legend itself.
            if (!ShouldRefresh || m_chart == null)
                return;

            // Cleared first so attributes left over from a previous, larger grid do not survive.
            m_chart.Point.Clear();

            int nSeries   = m_chart.VisualDataValues.Series;
            int nPoints   = m_chart.VisualDataValues.Points;
            int offset;

            // Point-major order: with 3 series and 10 points, ApplyAttributes runs 30 times,
            // covering all series of point 0 before point 1.
            for (offset = 0; offset < nPoints; offset++)
            {
                for (int series = 0; series < nSeries; series++)
                    ApplyAttributes(series, offset);
            }

            if (m_fUserLegend)
                RefreshLegend();

            m_chart.OnSetProp(SetPropFlag.AnyAppearance);
        }

        /// <summary>
        /// Suspend updating the points when an item is
        /// added or removed from the collection.
        /// </summary>
        public void SuspendUpdate()
        {
            m_iSuspendUpdate++;
        }
        /// <summary>
        /// Allow updating the points when an item is
        /// added or removed from the collection.
        /// </summary>
        public void ResumeUpdate()
        {
            // Resuming does not recalculate on its own. Call Recalculate once the counter is back
            // at zero.
            m_iSuspendUpdate--;
        }
        /// <summary>
        /// Remove all <see cref="ConditionalAttributes"/> from the collection.
        /// </summary>
        public override void Clear()
        {
            // Points and the legend are cleared here because Recalculate returns early on an empty
            // collection.
            base.Clear();
            if (m_chart != null)
            {
                m_chart.Point.Clear();
                m_chart.UserLegendBoxObj.Clear();
                m_chart.OnAttributesChanged(EventArgs.Empty);
            }
            Recalculate();
        }
        /// <summary>
        /// Remove the <see cref="ConditionalAttributes"/> at the specified index.
        /// </summary>
        public override void RemoveAt(int index)
        {
            base.RemoveAt(index);
            // Removing the last item goes through Clear so points and legend are wiped. The
            // Recalculate that follows then does nothing.
            if (Count == 0)
                Clear();
            else if (m_chart != null)
               m_chart.OnAttributesChanged(EventArgs.Empty);
            Recalculate();
        }
        /// <summary>
        /// Add a range of <see cref="ConditionalAttributes"/> to the collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void AddRange(ConditionalAttributes[] items)
        {
            AddItems(items);
            if (m_chart != null)
                m_chart.OnAttributesChanged(EventArgs.Empty);
            Recalculate();
        }

        /// <summary>
        /// Add a <see cref="ConditionalAttributes"/> to the collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void Add(ConditionalAttributes attributes)
        {
            ConditionalAttributes[] items = {attributes};
            AddRange(items);
        }
        /// <summary>
        /// Copy the <see cref="ConditionalAttributes"/> of the collection to an array.
        /// </summary>
		public void CopyTo(ConditionalAttributes[] items, int index)
        {
            List.CopyTo(items, index);
        }
        /// <summary>
        /// Return the index position of a specified object.
        /// </summary>
        public int IndexOf(ConditionalAttributes attributes)
        {
            return base.IndexOf(attributes);
        }
#region implementation
        private bool ShouldRefresh
        {
            get { return (m_iSuspendUpdate == 0 && Count > 0); }
        }

        private void FindCondition(ConditionalAttributesEventArgs args)
        {
            int series      = args.Series;
            int offset      = args.Point;
            IData dataValue = m_chart.VisualDataValues;

            int n = 0;
            // The first match wins. Later items are not evaluated, so their matched flag keeps its
            // value from an earlier point. When nothing matches, args.Attributes is left as
            // constructed.
            foreach (ConditionalAttributes cond in items)
            {
                if (cond.MatchesPoint(series, offset, dataValue))
                {
                    args.Attributes = n;
                    break;
                }
                n++;
            }
        }

        internal void ApplyAttributes(int series, int offset)
        {
            if (!ShouldRefresh && items.Count == 0)
                return;

            ConditionalAttributesEventArgs args =
                new ConditionalAttributesEventArgs(series, offset);

            FindCondition(args);

            // Handlers may change Series, Point or Attributes. The values are read back only after
            // the event has run.
            m_chart.OnConditionalAttributes(args);

            int attributes  = args.Attributes;
            series      = args.Series;
            // The point offset is converted to a value index only after the event, so handlers
            // work with offsets.
            offset      = m_chart.VisualDataValues.
                GetValueIndexFromOffset(args.Point);

            // -1, or an index past the end, clears the point's attributes instead of throwing.
            if (attributes == -1 || attributes >= items.Count)
                m_chart.Point[series, offset] = null;
            else 
                m_chart.Point[series, offset] = this[attributes];
        }
#endregion
    }
#endregion public classes
}
