using System;
using System.ComponentModel;
using System.Globalization;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		// the data the page writes, and the data the chart shows (the same unless a gallery converts it)
		internal ChartData m_ChartData;
		internal ChartData m_VisualData;

		// the chart-wide settings that series and points inherit (gallery, stacking, chart type)
		internal GlobalAttributes m_GlobalAttributes;
		// the series legends and keys
		internal CommonLabels m_CommonLabels;
		private DataSourceSettings dataSourceSettings;

		// state flags: data being bound (DATA_MODIFIED), bar widths to compute again (BarsWidthCalculation)
		internal PrintOptions m_Modified;
		internal PrintOptions m_PendingCalc;
		// behaviour flags: 0x10000 makes the sample data the same each time
		internal int m_BehaviorFlags;

		// the settings of each series, of single points, and the conditional attributes
		internal SeriesAttributesCollection m_SeriesAttributes;
		internal PointAttributesCollection m_PointAttributes;
		private ConditionalAttributesCollection conditionalAttributes;
		private UserLegendBox userLegendBox;
		private Link link;
		private bool pointLabels;
		private ChartStyle chartStyle;
		// the tooltip mask of the points (null: the default mask of the gallery)
		internal string m_ToolTipMask;

		/// <summary>
		/// Raised for each point when the conditional attributes are applied: the handler can pick other
		/// attributes (an index in <see cref="ConditionalAttributes"/>, or -1 for none).
		/// </summary>
		public event ConditionalAttributesEventHandler OnPaintConditionalAttributes;

		/// <summary>
		/// Creates the data, the chart-wide attributes, the labels and the data source settings.
		/// </summary>
		internal void InitData()
		{
			m_ChartData = new ChartData(this);
			// Starts as the same object. ClearData compares the two references, so the data is
			// cleared only once while they are the same.
			m_VisualData = m_ChartData;
			m_GlobalAttributes = new GlobalAttributes(this);
			m_CommonLabels = new CommonLabels(this);
			dataSourceSettings = new DataSourceSettings(this);
		}

		/// <summary>
		/// Creates the series attributes, the conditional attributes, the user legend and the points' link.
		/// </summary>
		internal void InitAttributes()
		{
			m_SeriesAttributes = new SeriesAttributesCollection(m_GlobalAttributes);
			RenderHelpers.SetDisplayInfoRecursive(m_SeriesAttributes, WP);
			conditionalAttributes = new ConditionalAttributesCollection();
			RenderHelpers.SetDisplayInfoRecursive(conditionalAttributes, WP);
			userLegendBox = new UserLegendBox(this);
			link = new Link(this, WP, false);
		}

		#region Data

		/// <summary>
		/// The values of the chart, by [series, point].
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartDataObj Values
		{
			get { return m_ChartData.valuesObj; }
		}

		/// <summary>
		/// The X values of the points, by [series, point] (XY charts).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartDataObj XValues
		{
			get { return m_ChartData.xObj; }
		}

		/// <summary>
		/// The initial values of the points, by [series, point] (floating bars, Gantt).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartDataObj IniValues
		{
			get { return m_ChartData.iniObj; }
		}

		/// <summary>
		/// Opens a channel of data (COD.Values, COD.XVALUES, COD.ZVALUES for the initial values) for
		/// <paramref name="series"/> series of <paramref name="points"/> points (-1: as many as are written).
		/// </summary>
		public void OpenData(COD channel, int series, int points)
		{
			m_ChartData.OpenData(channel, series, points);
		}

		/// <summary>
		/// Closes the channel: the data is sized to what was written and the scales are computed again.
		/// </summary>
		public void CloseData(COD channel)
		{
			m_ChartData.CloseData(channel);
		}

		/// <summary>
		/// Removes the data of the channels named: the values (which also sets the counts to zero),
		/// the X values, the initial values.
		/// </summary>
		public void ClearData(ClearDataFlag channels)
		{
			m_ChartData.ClearData(channels);
			if (m_VisualData != m_ChartData)
				m_VisualData.ClearData(channels);
			// Once the data is gone, every scale is computed again and the chart redrawn.
			OnSetProp(SetPropFlag.Scales | SetPropFlag.AllScales | SetPropFlag.Redraw);
		}

		/// <summary>
		/// The legend of each series.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LabelList SeriesLegend
		{
			get { return SerLeg; }
		}

		/// <summary>
		/// The real-time settings: a buffer size makes appended points scroll the oldest out.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RealTimeSettings RealTimeSettings
		{
			get
			{
				// Made on first use and kept on the ChartData, next to the buffer state it drives.
				if (m_ChartData.realTimeSettings == null)
					m_ChartData.realTimeSettings = new RealTimeSettings(m_ChartData);
				return m_ChartData.realTimeSettings;
			}
		}

		/// <summary>
		/// The object the chart takes its data from when it is bound: a DataTable, DataView, DataSet,
		/// IDataReader or IDataProvider.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource
		{
			get { return dataSourceSettings.DataSource; }
			set { dataSourceSettings.DataSource = value; }
		}

		/// <summary>
		/// How the data source is read: which columns are values, labels or X values (DataType), the layout
		/// of the data (DataStyle), the separator of labels made of several columns.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataSourceSettings DataSourceSettings
		{
			get { return dataSourceSettings; }
		}

		/// <summary>
		/// Binds the data source (DataBind): a source that setting it did not bind (a DataSet, a table that had no
		/// rows, a dynamic provider) is read now.
		/// </summary>
		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding(e);
			// The base raises DataBinding first; only then is a pending source read.
			dataSourceSettings.BindIfPending();
		}

		/// <summary>
		/// Brings the data up to date before the chart is laid out: a data source that is not bound yet is bound,
		/// and an empty chart that fills itself (design time) gets its sample data.
		/// </summary>
		internal void PrepareData()
		{
			// Binding comes first, so the design-time check below sees the bound data and not an
			// empty chart.
			dataSourceSettings.BindIfPending();
			ChartData data = m_ChartData;
			if (IsDesignMode && (data.dataFlags & DrawOptions.UseSeriesLabels) == 0)
				data.RequestRefresh(ItemStates.IfEmpty);
			if ((data.dataFlags & DrawOptions.UpdateAfterData) != 0)
				data.ApplyPending(ItemStates.UpdateScale);
		}

		/// <summary>
		/// The real-time loop-position line: when the buffer is shown in its own order (RealTimeStyle.RawOrder),
		/// a line across the plot at the start of the category the next point is written to.
		/// </summary>
		internal void PaintLoopPos(IGraphicsEx gx)
		{
			ChartData data = m_ChartData;
			// Nothing is drawn without a real-time buffer, outside raw order, with no points yet,
			// or when WP.HasValueData is set.
			if (data.bufferSize == 0 || (data.realTimeStyle & RealTimeStyle.RawOrder) == 0 || data.pointCount <= 0 || WP.HasValueData)
				return;
			double low, high;
			PrimaryXAxis.GetMinMax(out low, out high, false);
			// The category offset is added to the X axis minimum. With a minimum of 0 and index 4,
			// the line goes at the pixel of value 4.
			int pixel = PrimaryXAxis.ValueToPixel(low + data.GetValueIndexFromOffset(data.pointCount));
			System.Drawing.Rectangle plot = WP.m_rcChart;
			// A horizontal chart runs its categories down the vertical axis, so the pixel is
			// tested against top and bottom and the line is drawn across. A pixel outside the plot
			// draws nothing.
			if (WP.m_bHorizontal ? pixel < plot.Top || pixel > plot.Bottom : pixel < plot.Left || pixel > plot.Right)
				return;
			using (System.Drawing.Pen pen = RealTimeSettings.LoopPos.CreatePen(System.Drawing.Color.Empty))
			{
				if (WP.m_bHorizontal)
					gx.DrawLine(pen, plot.Left, pixel, plot.Right, pixel);
				else
					gx.DrawLine(pen, pixel, plot.Top, pixel, plot.Bottom);
			}
		}

		internal ChartData m_Data
		{
			get { return m_ChartData; }
		}

		internal IData VisualDataValues
		{
			get { return m_VisualData; }
		}

		internal LabelList SerLeg
		{
			get { return m_CommonLabels.SerLeg; }
		}

		internal LabelList SerKey
		{
			get { return m_CommonLabels.SerKey; }
		}

		// the point labels and point keys: the labels of the X axis
		internal LabelList Legend
		{
			get { return PrimaryXAxis.Label; }
		}

		internal LabelList KeyLeg
		{
			get { return PrimaryXAxis.KeyLabel; }
		}

		// the series legends and keys, null while no series has one
		internal ILabelList ExistingSeriesLegend
		{
			get { return m_CommonLabels.serLeg; }
		}

		internal ILabelList ExistingSeriesKey
		{
			get { return m_CommonLabels.serKey; }
		}

		/// <summary>
		/// Receives the state of the data after OpenData and after CloseData of the values; moves the
		/// start of a real-time buffer when appended or inserted points wrap around it.
		/// </summary>
		internal void AdjustRealTimeBuffer(DrawOptions flags)
		{
			ChartData data = m_ChartData;
			if (data == null || data.bufferSize == 0)
				return;
			// Only the append and insert bits matter here. With neither bit set, the buffer is
			// left as it is.
			DrawOptions batch = flags & (DrawOptions.PointLabelUseCount | DrawOptions.PointLabelBackwardCalc);
			if (batch == 0)
				return;
			int size = data.bufferSize;
			// OpenData passes the data's own flags; CloseData has cleared the batch bits before it passes them
			bool opening = (data.dataFlags & batch) != 0;
			if ((batch & DrawOptions.PointLabelUseCount) != 0)
			{
				// appended points that overflow the buffer are written from the end of the old points on
				if ((flags & DrawOptions.PointLabelSwapDirection) == 0)
					return;
				if (opening)
					data.headOffset = (data.headOffset + data.maxPoint) % size;
				else
				{
					// The points that no longer fit push the data offset on. With 8 old points, 5
					// added and size 10, it grows by 3; it grows by 0 while they fit.
					data.dataOffset += Math.Max(0, data.maxPoint + data.addedPoints - size);
					// Head 7 with 5 added and size 10 gives 12 % 10 = 2.
					data.headOffset = (data.headOffset + data.addedPoints) % size;
				}
			}
			else if (!opening)
			{
				// inserted points were written backwards from the start: they now come first
				data.headOffset = ((data.headOffset - data.addedPoints) % size + size) % size;
			}
		}

		#endregion

		#region Attributes

		/// <summary>
		/// The settings of each series, by series index: whether it is shown, stacked, on which Y axis (an index in
		/// <see cref="Axes"/>), its gallery, its marker, its colour.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SeriesAttributesCollection Series
		{
			get { return m_SeriesAttributes; }
		}

		/// <summary>
		/// The attributes of single points, by [series, point], or by [point] for the point in every series.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PointAttributesCollection Point
		{
			get
			{
				if (m_PointAttributes == null)
					m_PointAttributes = new PointAttributesCollection(m_GlobalAttributes);
				return m_PointAttributes;
			}
		}

		/// <summary>
		/// The conditional attributes: each point takes the attributes of the first condition it meets.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ConditionalAttributesCollection ConditionalAttributes
		{
			get { return conditionalAttributes; }
		}

		internal ConditionalAttributesCollection ConditionalAttributesList
		{
			get { return conditionalAttributes; }
		}

		// recalculated after the data is bound
		internal ConditionalAttributesCollection DataArray
		{
			get { return conditionalAttributes; }
		}

		// applied to each value written, while there are conditions
		internal ConditionalAttributesCollection ActiveConditionalAttributes
		{
			// Null when there are no conditions, so callers skip the whole step with one null
			// test.
			get { return conditionalAttributes != null && conditionalAttributes.Count > 0 ? conditionalAttributes : null; }
		}

		internal UserLegendBox UserLegendBoxObj
		{
			get { return userLegendBox; }
		}

		/// <summary>
		/// The link of the points that have none of their own.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Link Link
		{
			get { return link; }
		}

		internal object LinkObject
		{
			get { return link; }
		}

		/// <summary>
		/// Whether the points show their values as labels.
		/// </summary>
		[DefaultValue(false)]
		public bool PointLabels
		{
			get { return pointLabels; }
			set
			{
				pointLabels = value;
				OnSetProp(SetPropFlag.AnyAppearance | SetPropFlag.Redraw);
			}
		}

		internal bool HasChartStyle(ChartStyle style)
		{
			return (chartStyle & style) != 0;
		}

		/// <summary>
		/// True when some series sets the setting itself (its own visibility, stacking, Y axis).
		/// </summary>
		internal bool AnySeriesHasOwn(PaintMarkBase pms, MultiFlag flags)
		{
			// False while no series attributes exist, so every series takes the chart-wide
			// settings.
			return m_SeriesAttributes != null && m_SeriesAttributes.HasOwn(flags);
		}

		/// <summary>
		/// The settings of the series: those it sets itself, the chart's for the others.
		/// </summary>
		internal SeriesAttributes GetSeriesAttributes(PaintMarkBase pms, int series, MultiFlag flags)
		{
			if (m_SeriesAttributes == null)
			{
				// Made here when missing, and given the display context just as InitAttributes
				// does.
				m_SeriesAttributes = new SeriesAttributesCollection(m_GlobalAttributes);
				RenderHelpers.SetDisplayInfoRecursive(m_SeriesAttributes, WP);
			}
			return m_SeriesAttributes[series];
		}

		internal SeriesAttributes GetSeriesAttributes(int series, MultiFlag flags)
		{
			return GetSeriesAttributes(null, series, flags);
		}

		internal SeriesAttributes GetAttributes(int series, MultiFlag flags)
		{
			return GetSeriesAttributes(null, series, flags);
		}

		/// <summary>
		/// The value axis of the series.
		/// </summary>
		internal Axis GetValueAxis(PaintMarkBase pms, int series)
		{
			// While no series sets its own Y axis, every series is on the primary Y axis and no
			// series attributes are created.
			if (!AnySeriesHasOwn(pms, MultiFlag.YAxis))
				return PrimaryYAxis;
			// The series' YAxis is a slot in m_Axes. The indexer makes the axis if that slot is
			// not in use yet.
			Axis axis = m_Axes[GetSeriesAttributes(pms, series, MultiFlag.YAxis).YAxis];
			// inUse is set to 1 right away, so the right-hand position and the scale reset happen
			// only for the first series on the axis.
			if (axis != null && axis.inUse == 0)
			{
				// an extra axis comes into use with the first series on it: shown on the right, scaled from its series
				axis.inUse = 1;
				axis.position = AxisPosition.RIGHT;
				axis.ResetScale();
				// An axis coming into use changes every scale and takes room at the side, so all
				// margins are computed again.
				OnSetProp(SetPropFlag.AllScales | SetPropFlag.AllMargins);
			}
			return axis;
		}

		/// <summary>
		/// The URL of a point's link when the chart makes it: the postback of the point, or the link's URL
		/// with the point's fields (%s, %l, %v ...) filled in; null when the link's own URL applies.
		/// </summary>
		internal string GetPointLinkUrl(Link link, int series, int point)
		{
			if (link == null)
				return null;
			if (link.HandlePostbackEvent)
				return WP.GetPostBackURL(string.Format(WF, "P,{0},{1}", series, point));
			string url = link.Url;
			// A URL without '%' has no fields to fill, so null leaves the link's own URL in place.
			if (url == null || url.IndexOf('%') < 0)
				return null;
			return WP.GetInfoString(null, url, HitType.Bar, series, point,
				GetInfoStringFlag.SUBSTITUTE_LABEL_TAGS | GetInfoStringFlag.SUBSTITUTE_PARAMETER_TAGS, null);
		}

		internal void OnAttributesChanged(EventArgs e)
		{
			OnSetProp(SetPropFlag.AnyAppearance | SetPropFlag.Legend | SetPropFlag.Redraw);
		}

		protected internal virtual void OnConditionalAttributes(ConditionalAttributesEventArgs e)
		{
			ConditionalAttributesEventHandler handler = OnPaintConditionalAttributes;
			if (handler != null)
				handler(this, e);
		}

		#endregion
	}
}
