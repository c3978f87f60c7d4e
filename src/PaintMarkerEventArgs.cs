namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;

	
	#region class PaintMarkerEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintValueMarker"/>.  
	/// </summary>
	public sealed class PaintMarkerEventArgs : EventArgs
	{
		private Graphics m_graphics;
		private int m_nSeries;
		private int m_nPoint;
		private Point m_position;
		/// <summary>
		/// This is the same flag the Handled property reads and writes.
		/// </summary>
		internal bool isHandled;

		/// <summary>
		/// The Graphics is only referenced here, never disposed by this class.
		/// </summary>
		internal PaintMarkerEventArgs(Graphics graphics, int series, int point, Point position)
		{
			m_graphics = graphics;
			m_nSeries = series;
			m_nPoint = point;
			m_position = position;
			// Starts false, so the marker is painted unless a handler sets Handled.
			isHandled = false;
		}

		/// <summary>
		/// Return the point series index.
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
		/// Return the graphics device.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				return  m_graphics;
			}
		}

		/// <summary>
		/// Return the chart position.
		/// </summary>
		public Point Position
		{
			get
			{
				return  m_position;
			}
		}

		/// <summary>
		/// If set to true, the <see cref="Chart"/> object will not paint the marker.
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
	}
	#endregion
}
