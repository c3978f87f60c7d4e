namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;
	using SysaVo.ChartFX.Base;


	#region class ProcessUrlEventArgs

	/// <summary>
	/// Provides information about events during <see cref="Chart.OnPaintProcessUrlX"/>.  
	/// </summary>
	public sealed class ProcessUrlEventArgs : EventArgs
	{
		private ILink m_link;
		private IUIObject m_uiObject;
		/// <summary>
		/// uiObject must be non-null; it is dereferenced here and by the HitType, Point and Series
		/// getters.
		/// </summary>
		internal ProcessUrlEventArgs(IUIObject uiObject)
		{
			m_uiObject = uiObject;
			// The link is looked up once. If the object has none, Url and Frame both return null.
			m_link = uiObject.GetValue(UIValue.Url) as ILink;
		}

		/// <summary>
		/// Return the URL associated with the hit location.
		/// </summary>
		public string Url
		{
			get
			{
				if (m_link != null)
					return  m_link.FinalUrl;
				return null;
			}
		}

		/// <summary>
		/// Return the target frame for the hit location.
		/// </summary>
		public string Frame
		{
			get
			{
				if (m_link != null)
					return  m_link.Target;
				return null;
			}
		}

		/// <summary>
		/// Return the hit type.
		/// </summary>
		public HitType HitType
		{
			get
			{
				return m_uiObject.HitType;
			}
		}

		/// <summary>
		/// Return the point index.
		/// </summary>
		public int Point
		{
			get
			{
				object o = m_uiObject.GetValue(UIValue.PointIndex);
				// Any non-int value, including null, maps to 0, the same as a real first index.
				if (! (o is int) )
					return 0;
				return (int) o;
			}
		}

		/// <summary>
		/// Return the series index.
		/// </summary>
		public int Series
		{
			get
			{
				object o = m_uiObject.GetValue(UIValue.SeriesIndex);
				if (! (o is int) )
					return 0;
				return (int) o;
			}
		}
	}

	#endregion
}
