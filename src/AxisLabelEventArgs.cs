namespace SysaVo.ChartFX.Internet.Server
{
	using System;

	
	#region class AxisLabelEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintAxisLabel"/>.  
	/// </summary>
	public sealed class AxisLabelEventArgs : EventArgs
	{
		private Axis m_axis;
		internal string labelText;
		internal bool labelModified;

		internal AxisLabelEventArgs(Axis axis, string label)
		{
			m_axis = axis;
			labelText = label;
			// labelModified starts false, so a label no handler touched is reported as unmodified.
			labelModified = false;
		}

		/// <summary>
		/// Return or set the label for the axis.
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
				// Any assignment, even of the unchanged text, sets labelModified. Reading Label
				// never does.
				labelModified = true;
			}
		}

		/// <summary>
		/// Return the axis the label is going to be displayed on.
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
