/*
 * Defines a set of point display attributes that apply only where a condition holds, optionally
 * limited to one series. ConditionalAttributesCollection.FindCondition calls MatchesPoint on each
 * item in list order and takes the first match. Once SetDisplayInfo has supplied the owning chart,
 * setting Condition or Series makes the chart's ConditionalAttributesList recalculate. Setting
 * Legend only marks that list's user legend dirty.
 */
namespace SysaVo.ChartFX.Internet.Server
{   using System;
	using System.ComponentModel;
#region SourceName="Internet/Server/ConditionalAttributes"

    using SysaVo.ChartFX.Base;
    using SysaVo.ChartFX.Internet.Server.Design;
    using System.Web.UI;
    /// <summary>
    /// Defines conditional display attributes.
    /// </summary>
    [TypeConverterAttribute("SysaVo.ChartFX.Designer.InstanceDescriptorConverter,ChartFX.Designer, Version=6.2.1342.0")]
    public class ConditionalAttributes : PointAttributes, IPersistable, IRequiresDisplayInfo, IRefreshable
    {
#region member attributes

        /// <summary>
        /// A null condition makes MatchesPoint return false for every point. The Condition getter
        /// fills this field in on first read.
        /// </summary>
        internal Condition   condition;
        private string      m_strLegend;
        private ChartCore   m_chart;
        /// <summary>
        /// -1 lets the item match any series; any other value limits matching to that series index.
        /// </summary>
        private int         m_iSeries = -1;

        /// <summary>
        /// MatchesPoint clears this at the start of each call and sets it only on a match, so it
        /// reflects the last point evaluated.
        /// </summary>
        internal bool   matched = false;

#endregion member attributes

#region construction
		/// <summary>
		/// Creates a new instance of the <see cref="ConditionalAttributes"/>.
		/// </summary>
        public ConditionalAttributes()
        {
            m_iSeries   = -1;
        }
#endregion construction

#region IPersist
        void IPersistable.Serialize(bool fSaving, IPersistBase p)
        {
            // The base point attributes are persisted first, followed by the label, the series
            // filter and the condition.
            SerializeAttributes(fSaving, p);

            p.Serialize("Label",        ref m_strLegend, null);
            p.Serialize("Series",  ref m_iSeries, -1);
            condition = (Condition) p.Serialize("Condition", condition,
                "Condition", ObjFlags.None);
            // After loading, the deserialized condition is linked back to this item through its
            // owner field.
            if (!fSaving && condition != null)
                condition.owner   = this;
        }
#endregion
#region IRequiresDisplayInfo
        void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo displayInfo)
        {
            SetDisplayInfo(displayInfo);

            // The cast requires a ChartDisplayInfo. Until this runs, m_chart is null and the
            // property setters skip recalculation.
            m_chart = ((ChartDisplayInfo) displayInfo).OwnerChart;
        }
#endregion
#region IRefreshable
        void IRefreshable.Refresh()
        {
            // Recalculates only in design mode.
            if (m_chart != null && m_chart.IsDesignMode)
                m_chart.ConditionalAttributesList.Recalculate();
        }
#endregion

#region GetAttributes
        /// <summary>
        /// Returns true only when a condition exists, the series filter passes and EvaluateAt
        /// succeeds. For example, with Series = 2 and seriesIndex = 1, it returns false without
        /// evaluating the condition.
        /// </summary>
        internal bool MatchesPoint(int seriesIndex, int pointOffset, IData dataValue)
        {
            matched = false;

            if (condition == null)
                return false;

            if (m_iSeries != -1 && m_iSeries != seriesIndex)
                return false;

            if (condition.EvaluateAt(seriesIndex, pointOffset, dataValue))
            {
                matched = true;
                return true;
            }

            return false;
        }
#endregion GetAttributes

#region public properties
        /// <summary>
        /// A <see cref="Condition"/> class used to determine if the
        /// attributes should be applied to <see cref="Point(Object,Object)"/> instance.
        /// </summary>
        [
        PersistenceMode(PersistenceMode.InnerProperty),
        EldevexDescription("ConditionalAttributes.Condition"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public Condition Condition
        {
            get
            {
                // Because of this, reading the property makes MatchesPoint go on to call
                // EvaluateAt instead of returning false.
                if (condition == null)
                    condition = new Condition(this);
                return condition;
            }
            set
            {
                condition = value;
                if (m_chart != null)
                    m_chart.ConditionalAttributesList.Recalculate();
            }
        }
        /// <summary>
        /// The legend text for a <see cref="Point(Object,Object)"/>
        /// that uses this condition.
        /// </summary>
        [
        NotifyParentProperty(true),
        DefaultValue(null)
        ]
        public string Legend
        {
            get { return m_strLegend;   }
            set
            {
                m_strLegend = value;
                // Setting the legend is flagged as a user appearance and legend change.
                SetProp(SetPropFlag.AnyAppearance
                    | SetPropFlag.Legend | SetPropFlag.User);
                // The user legend is only marked dirty here; RefreshLegendIfDirty rebuilds it
                // later.
                if (m_chart != null)
                    m_chart.ConditionalAttributesList.MarkLegendDirty();
            }
        }
        /// <summary>
        /// The series that the conditional attributes
        /// should apply to.
        /// </summary>
        [
        NotifyParentProperty(true),
        DefaultValue(-1),
        EldevexDescription("ConditionalAttributes.Series")
        ]
        public int Series
        {
            get { return m_iSeries;    }
            set
            {
                m_iSeries = value;
                if (m_chart != null)
                    m_chart.ConditionalAttributesList.Recalculate();
            }
        }
#endregion public properties
        /// <summary>
        /// Returns the legend text.
        /// </summary>
        public override string ToString()
        {
            // Falls back to the base text when no legend label is set.
            if (m_strLegend == null)
                return base.ToString();

            return m_strLegend;
        }
    }
#endregion public classes
}
