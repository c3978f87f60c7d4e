namespace SysaVo.ChartFX.Internet.Server
{
	using System;


	#region class ConditionalAttributesEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintConditionalAttributes"/>.  
	/// </summary>
	public sealed class ConditionalAttributesEventArgs :  EventArgs
	{
		private int m_nSeries;
		private int m_nPoint;
		private int m_nAttributes;

		internal ConditionalAttributesEventArgs(int series, int point)
		{
			// -1 means no attribute was chosen. It stays -1 unless a handler assigns Attributes.
			m_nAttributes = -1;
			m_nSeries = series;
			m_nPoint = point;
		}

		/// <summary>
		/// Set / Return the series index to be painted with the new attributes.
		/// </summary>
		public int Series
		{
			get
			{
				return  m_nSeries;
			}
			// Series and Point are writable, so a handler may redirect which point the new
			// attributes apply to.
			set
			{
				m_nSeries = value;
			}
		}

		/// <summary>
		/// Set / Return the point index to be painted with the new attributes.
		/// </summary>
		public int Point
		{
			get
			{
				return  m_nPoint;
			}
			set
			{
				m_nPoint = value;
			}
		}

		/// <summary>
		/// Set / Return the <see cref="ChartPaintAttributes"/> already mapped to a conditional attribute.
		/// </summary>
		public int Attributes
		{
			get
			{
				return  m_nAttributes;
			}
			set
			{
				m_nAttributes = value;
			}
		}
	}
	#endregion
}
