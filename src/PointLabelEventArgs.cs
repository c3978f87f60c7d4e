namespace SysaVo.ChartFX.Internet.Server
{
	using System;

	
	#region class PointLabelEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintPointLabel"/>.  
	/// </summary>
	public sealed class PointLabelEventArgs : EventArgs
	{
		private int m_nSeries;
		private int m_nPoint;
		private Axis m_axis;
		internal string labelText;
		internal bool isHandled;
		internal bool labelModified;

		/// <summary>
		/// Series, point and axis are fixed here. Label and Handled are tracked separately, so
		/// changing the label does not set Handled.
		/// </summary>
		internal PointLabelEventArgs(string label, int series, int point, Axis axis)
		{
			labelText = label;
			m_nSeries = series;
			m_nPoint = point;
			labelModified = false;
			// Starts false, so the chart paints the label unless a handler sets Handled.
			isHandled = false;
			m_axis = axis;
		}

		/// <summary>
		/// Return or set the point label.
		/// </summary>
		public string Label
		{
			get
			{
				return  labelText;
			}
			set
			{
				labelText = value;
				// Any assignment, even of the same text, sets labelModified.
				labelModified = true;
			}
		}

		/// <summary>
		/// Return the series to which the point belongs.
		/// </summary>
		public int Series
		{
			get
			{
				return  m_nSeries;
			}
		}

		/// <summary>
		/// Return the point index.
		/// </summary>
		public int Point
		{
			get
			{
				return  m_nPoint;
			}
		}

		/// <summary>
		/// If set to true, the <see cref="Chart"/> object will not paint the point label.
		/// </summary>
		public bool Handled
		{
			get
			{
				return  isHandled;
			}
			set
			{
				isHandled = value;
			}
		}

		/// <summary>
		/// Returns the axis to which the point label belongs.
		/// <para>
		/// Note, for charts in which each series has its own axis, each series has two axes.
		/// </para>
		/// </summary>
		public Axis Axis
		{
			get
			{
				return  m_axis;
			}
		}

	}
	#endregion
}
