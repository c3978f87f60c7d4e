namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;
	using SysaVo.ChartFX.Base;


	#region class MouseEventArgsX

	/// <summary>
	/// Provide information about the location of the mouse event.
	/// </summary>
	public sealed class MouseEventArgsX : EventArgs
	{
		private int m_nSeries;
		private int m_nPoint;
		private HitType m_hitType;
		private object m_object;
		private double m_value;
		/// <summary>
		/// args is comma separated: a kind letter, then an index, and for P the point as a third
		/// field. With fewer than two fields nothing is hit, and Object stays null.
		/// </summary>
		internal MouseEventArgsX(ChartCore chart, string args)
		{
			IUIObject uio = null;
			string[] sa = args.Split(',');
			if (sa.Length <= 1)
			{
				m_nSeries = -1;
				m_nPoint = -1;
				m_hitType = 0;
				m_value = 0;
				return;
			}
			int index = int.Parse(sa[1], chart.WF);
			m_nSeries = -1;
			m_nPoint = -1;
			// Switches on the first character of the whole string, so the kind letter must lead
			// it. Q and R select no object.
			switch (args[0])
			{
				case 'Q':
				case 'R':
					break;
				case 'P':
					m_nSeries = index;
					m_nPoint = int.Parse(sa[2], chart.WF);
					uio = new PointUIObject(chart, m_nSeries, m_nPoint);
					// Value is read only when both indices lie inside the visual data. Otherwise
					// it stays 0.
					if (m_nSeries >= 0 && m_nSeries < chart.m_VisualData.Series && m_nPoint >= 0 && m_nPoint < chart.m_VisualData.Points)
						m_value = chart.Values[m_nSeries, m_nPoint];
					break;
				case 'C':
					if (chart.m_ConstantLines != null && index < chart.m_ConstantLines.Count)
						uio = chart.m_ConstantLines[index];
					break;
				case 'S':
					if (chart.m_Stripes != null && index < chart.m_Stripes.Count)
						uio = chart.m_Stripes[index];
					break;
				case 'T':
					if (chart.m_Titles != null && index < chart.m_Titles.Count)
						uio = chart.m_Titles[index];
					break;
			}
			m_object = uio;
			// Unknown kinds, Q, R and indices past a collection's end all leave uio null. Series
			// and point then fall back to -1 and the hit type to 0.
			if (uio == null)
			{
				m_nPoint = - 1;
				m_nSeries = - 1;
				m_hitType	= 0;
			} 
			else
			{
				m_hitType = uio.HitType;
			}
		}

		/// <summary>
		/// Return the series returned from the mouse location.
		/// </summary>
		public int Series
		{
			get
			{
				return  m_nSeries;
			}
		}

		/// <summary>
		/// Return the point index returned from the mouse location.
		/// </summary>
		public int Point
		{
			get
			{
				return  m_nPoint;
			}
		}

		/// <summary>
		/// Return the type of hit at the mouse location.
		/// </summary>
		public HitType HitType
		{
			get
			{
				return  m_hitType;
			}
		}

		/// <summary>
		/// The object in the location of the mouse pointer.
		/// </summary>
		public object Object
		{
			get
			{
				return  m_object;
			}
		}

		/// <summary>
		/// Return the numeric Y value of the point above the object in the location of the mouse pointer.
		/// </summary>
		public double Value
		{
			get
			{
				return  m_value;
			}
		}
	}

	#endregion
}
