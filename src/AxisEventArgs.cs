namespace SysaVo.ChartFX.Internet.Server
{
	using System;

	
	#region class AxisEventArgs


	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintAxis"/>.  
	/// </summary>
	public sealed class AxisEventArgs : EventArgs
	{
		private Axis m_axis;

		/// <summary>
		/// The axis is fixed at construction and has no setter, so handlers can read it but never
		/// swap it.
		/// </summary>
		internal AxisEventArgs(Axis axis)
		{
			m_axis = axis;
		}

		/// <summary>
		/// Return the axis being painted.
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
