/*
 * Draws a bubble chart in which series come in pairs. Each even-numbered series gives bubble
 * positions, and the odd series after it gives their sizes. Odd series paint nothing themselves.
 * Paint scales each size against the min/max of the size series' axis and draws either a shaded
 * sphere or the configured marker, as ShowMarkers chooses. GetProperties reports ShowMarkers as
 * ForceMarker. A ShowMarkers change repaints only after SetDisplayInfo has been called.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using PaintMarkBase = SysaVo.ChartFX.Base.PaintMarkBase;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	/// <summary>
	///	Defines an instance of a Bubble chart type and its properties.
	/// </summary>
	public sealed class Bubble : IGalleryType, IRequiresDisplayInfo, IPersistable
	{
		private bool m_bShowMarkers;
		private IDisplayInfo m_displayInfo;

		/// <summary>
		/// Initiates an instance of the <see cref="Bubble"/> class.
		/// </summary>
		public Bubble () 
		{
		}

		#region IRequiresDisplayInfo properties and methods


		void IRequiresDisplayInfo.SetDisplayInfo (IDisplayInfo di)
		{
			m_displayInfo = di;
		}

		#endregion


		#region IPersistable methods


		void IPersistable.Serialize (bool bReading, IPersistBase pb) 
		{
			pb.Serialize ("ShowMarkers", ref m_bShowMarkers, false);
		}

		#endregion
			

		#region IGalleryType methods


		void IGalleryType.Reset () 
		{
		}

		
		int IGalleryType.GetNumSeries (int gallery) 
		{
			return 2;
		}

		
		GalleryProp IGalleryType.GetProperties (int nGallery) 
		{
			return 
				GalleryProp.HasValueArrays |
				GalleryProp.Points3D | 
				GalleryProp.CanRotate |
				GalleryProp.CanExpandX | 
				((m_bShowMarkers) ? GalleryProp.ForceMarker : 0);
		}

		
		object IGalleryType.GetAttr (int gallery, GalleryAttribute iAttr, int nSer, PaintMarkBase pm) 
		{
			return null;
		}

		
		void IGalleryType.Paint (int gallery, PaintMarkBase pm, out int iIncX, out int iIncY) 
		{
			// Odd series (1, 3, ...) hold sizes for the series before them, so they are skipped
			// but still advance one point along X.
			if (((uint) pm.m_nCurSer & 0x01) != 0)
			{
				pm.m_bPaint = false;
				iIncX = 1;
				iIncY = 0;
				return;
			}

			int x = pm.m_p3DMarker.x;
			int y = pm.m_p3DMarker.y;
			int xyMarker;

			// bubble size is calculated from the value of series i+1
			IAxisBase info = pm.MultiAxis(pm, pm.m_nCurSer + 1);

			double dValue;
			// When the position series is the last one, there is no size series and the radius
			// becomes zero.
			if (pm.m_nCurSer + 1 < pm.m_nSerie)
			{
				dValue = pm.m_data.NoHiddenValue(pm.m_data.GetDataIndex(pm.m_nCurSer + 1, pm.m_nCurVal));
			}
			else
				dValue = 0;

			double min,max;
			info.GetMinMax(out min, out max, false);

			// The radius is the value's share of the axis span times half the point width: value
			// 50, width 40 and axis 0 to 100 give 50 * 20 / 100 = 10.
			xyMarker = (int) (dValue * (pm.m_xyWidth / 2) / (max - min));

			if (pm.m_bPaint && pm.m_nClipped == Outside.None)
			{
				Point3D point;
				point.x = x;
				point.y = y;
				point.z = pm.m_p3DMarker.z + pm.m_zDist / 2;
				// The clip region applies only while this bubble is drawn; the full region is
				// restored afterwards.
				if ((pm.m_regionClip != null))
					pm.m_gx.Clip = pm.m_regionClip;

				if (m_bShowMarkers)
					pm.DrawMarker(point.x, point.y, point.z, xyMarker);
				else
					pm.m_px3D.Sphere(pm.m_gx, point, xyMarker, pm.m_brushFill, pm.m_penBorder);

				if ((pm.m_regionClip != null))
					pm.m_gx.Clip = pm.m_regionFull;
			}

			iIncX = 1;
			iIncY = 0;
		}

		#endregion


		#region Properties


		/// <summary>
		///	Gets or sets whether to use the marker properties or to use the Chart bubble default shape.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowMarkers
		{
			get
			{
				return this.m_bShowMarkers;
			}
			set
			{
				this.m_bShowMarkers = value;

				// Without display info the new value is only stored and takes effect on the next
				// paint.
				if (m_displayInfo != null)
					m_displayInfo.Repaint();
			}
		}


		#endregion

	} // class Bubble

} // namespace SysaVo.ChartFX.Internet.Server.GalleryObj
