using System;
using System.ComponentModel;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		// the axes: slot 0 the primary Y axis, 2 the X axis, 1 and 3 extra axes made when asked for
		internal AxisCollection m_Axes;
		private PaneCollection panes;
		private AxisItemList axisItems;

		/// <summary>
		/// Raised for each axis label of an axis whose Notify is set; the handler may change the label.
		/// </summary>
		public event AxisLabelEventHandler OnPaintAxisLabel;

		/// <summary>
		/// Raised for each point label of the series of an axis whose Notify is set; the handler may change the label, or hide it with Handled.
		/// </summary>
		public event PointLabelEventHandler OnPaintPointLabel;

		/// <summary>
		/// Raised before each axis is painted.
		/// </summary>
		public event AxisEventHandler OnPaintAxis;

		/// <summary>
		/// Creates the X axis and the primary Y axis and the collection that holds them.
		/// </summary>
		internal void InitAxes()
		{
			Axis axisX = new Axis(false);
			Axis axisY = new Axis(true);
			m_Axes = new AxisCollection(WP, axisX, axisY);
		}

		// the primary Y axis
		internal Axis PrimaryYAxis
		{
			// Reads slot 0 straight from the underlying list, so it does not go through the
			// collection's indexer.
			get { return m_Axes.Axes[0]; }
		}

		// the X axis
		internal Axis PrimaryXAxis
		{
			get { return m_Axes.Axes[2]; }
		}

		// the panes, null until asked for
		internal PaneCollection ExistingPanes
		{
			get { return panes; }
		}

		/// <summary>
		/// The X axis.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis AxisX
		{
			get { return PrimaryXAxis; }
		}

		/// <summary>
		/// The primary Y axis.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis AxisY
		{
			get { return PrimaryYAxis; }
		}

		/// <summary>
		/// The Z axis (the fourth slot of Axes, made when first asked for).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Axis AxisZ
		{
			get { return m_Axes[3]; }
		}

		/// <summary>
		/// Every axis of the chart: [0] the primary Y axis, [2] the X axis; other indexes make new value axes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisCollection Axes
		{
			get { return m_Axes; }
		}

		/// <summary>
		/// The panes of the chart: an axis goes into pane n with Axis.Pane.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PaneCollection Panes
		{
			get
			{
				// Made on first use. ExistingPanes reads the field without creating it, so code
				// that only checks for panes does not make one.
				if (panes == null)
					panes = new PaneCollection();
				return panes;
			}
		}

		// the axes by AxisItem, as stripes and constant lines name them
		internal AxisItemList AxisItems
		{
			get
			{
				if (axisItems == null)
					axisItems = new AxisItemList(this);
				return axisItems;
			}
		}

		protected internal virtual void OnGetAxisLabel(AxisLabelEventArgs e)
		{
			// Copies the delegate to a local first, so a handler removed between the null test and
			// the call cannot leave it null.
			AxisLabelEventHandler handler = OnPaintAxisLabel;
			if (handler != null)
				handler(this, e);
		}

		protected internal virtual void OnGetPointLabel(PointLabelEventArgs e)
		{
			PointLabelEventHandler handler = OnPaintPointLabel;
			if (handler != null)
				handler(this, e);
		}

		internal void RaisePaintAxis(AxisBase axis)
		{
			AxisEventHandler handler = OnPaintAxis;
			// Only Axis instances raise the event, because AxisEventArgs takes an Axis. Other
			// AxisBase kinds are painted without it.
			if (handler != null && axis is Axis)
				handler(this, new AxisEventArgs((Axis)axis));
		}

		/// <summary>
		/// The axes by AxisItem: the value is the slot in Axes.
		/// </summary>
		internal sealed class AxisItemList
		{
			private readonly ChartCore chart;

			internal AxisItemList(ChartCore chart)
			{
				this.chart = chart;
			}

			internal AxisBase this[AxisItem item]
			{
				// The AxisItem value is the slot in Axes, so the enum member and the slot must
				// stay in step.
				get { return this[(int)item]; }
			}

			internal AxisBase this[int index]
			{
				// Goes through the collection's indexer, which makes a new value axis for an index
				// not in use yet.
				get { return chart.m_Axes[index]; }
			}

			// the axis of an existing slot, or null
			internal AxisBase GetWithDefault(int index)
			{
				// Unlike the indexer, an index past Count returns null here instead of adding an
				// axis.
				if (index < 0 || index >= chart.m_Axes.Count)
					return null;
				return chart.m_Axes.GetOrCreateAxis(index);
			}
		}
	}
}
