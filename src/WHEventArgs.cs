namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;

	
	#region class WHEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintWorkspace"/> 
	/// and <see cref="Chart.OnPaintBackgroundWorkspace"/>.  
	/// </summary>
	public sealed class WHEventArgs : EventArgs
	{
		private Graphics m_graphics;
		private int m_width;
		private int m_height;
		/// <summary>
		/// This is the same flag the Handled property reads and writes.
		/// </summary>
		internal bool isHandled;

		/// <summary>
		/// Width and height are fixed here. The Graphics is only referenced, never disposed by this
		/// class.
		/// </summary>
		internal WHEventArgs(Graphics graphics, int width, int height)
		{
			m_width = width;
			m_height = height;
			m_graphics = graphics;
			// Starts false, so the default content is drawn unless a handler sets Handled.
			isHandled = false;
		}

		/// <summary>
		/// If set to true, prevents the <see cref="Chart"/> object from drawing the default content.
		/// </summary>
		public bool Handled
		{
			get
			{
				return isHandled;
			}
			set
			{
				isHandled = value;
			}
		}

		/// <summary>
		/// Return the width of the image used to create the chart.
		/// </summary>
		public int Width
		{
			get
			{
				return  m_width;
			}
		}

		/// <summary>
		/// Return the height of the image used to create the chart.
		/// </summary>
		public int Height
		{
			get
			{
				return  m_height;
			}
		}

		/// <summary>
		/// Return the <see cref="Graphics"/> object used by the <see cref="Chart"/> object to create the chart image.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				return  m_graphics;
			}
		}
	}
	#endregion
}
