/*
 * Layout request for a bar; DockableBar.RecalcLayout reads m_rect and m_gx from it.
 */
using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public class BarLayoutEventArgs : EventArgs
	{
		public IAdornment m_adornment;
		public IAdornmentHost m_host;
		public IGraphicsEx m_gx;
		public LayoutFlag m_flags;
		public Rectangle m_rect;
		public Rectangle m_rectBack;
		public Rectangle m_rectDraw;
		public bool m_bFixDraw;
		public bool m_bCalcDraw;

		/// <summary>
		/// m_rect and m_rectDraw both start as rect, which is only read here; m_rectBack and both
		/// bool flags keep their defaults.
		/// </summary>
		public BarLayoutEventArgs(IAdornment adornment, IAdornmentHost host, ref Rectangle rect, IGraphicsEx gx, LayoutFlag flags)
		{
			m_adornment = adornment;
			m_host = host;
			m_rect = rect;
			m_rectDraw = rect;
			m_gx = gx;
			m_flags = flags;
		}
	}
}
