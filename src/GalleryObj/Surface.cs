namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;

	/// <summary>
	/// Represents a gallery type of Mesh.
	/// </summary>
	[
	DesignerSerializerAttribute
	(
		"SysaVo.ChartFX.Designer.GalleryObjSerializer,ChartFX.Designer, Version=6.2.1342.0",
		typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)
	)
	]
	public sealed class Surface : SysaVo.ChartFX.Base.IGalleryType, SysaVo.ChartFX.Base.IRequiresDisplayInfo, SysaVo.ChartFX.Base.IPersistable
	{
		private IntPoint[]	m_pointArray;
		private int	m_last;
		private	ColorBlender	m_blender;
		private	Color[]	m_setpalette;

		private int m_zSeries;
		private bool m_bBorders;
		private Pen m_penBorder;
		private SysaVo.ChartFX.Base.IDisplayInfo m_iDisplayInfo;

		/// <summary>
		/// surface
		/// </summary>
		public Surface()
		{}

		#region IRequiresDisplayInfo Members

		/// <summary>
		/// IRequiresDisplayInfo.SetDisplayInfo implementation. Gives the gallery the calling object's IDisplayInfo interface
		/// </summary>
		/// <param name="d">IDisplayInfo the gallery can use to query for information.</param>
		void 
		SysaVo.ChartFX.Base.IRequiresDisplayInfo.SetDisplayInfo( SysaVo.ChartFX.Base.IDisplayInfo d )
		{
			m_iDisplayInfo = d;
		}

		#endregion

		#region IPersistable Members

		/// <summary>
		/// IPersistable.Serialize implementation. This is where all gallery persistence is coded.
		/// </summary>
		/// <param name="f">true if serialize out, false if serialize in</param>
		/// <param name="s">SysaVo.ChartFX.Base.IPersistBase object to serialize this caller's properties to/from.</param>
		void
		SysaVo.ChartFX.Base.IPersistable.Serialize( bool f, SysaVo.ChartFX.Base.IPersistBase s )
		{
			// The ShowBorder value defaults to false.
			s.Serialize("ShowBorder", ref m_bBorders, false);
			// Colors is only stored from file version 26 on; older files leave the palette
			// unchanged.
			if(s.FileVersion >= 26)
				m_setpalette = (Color[]) s.Serialize( "Colors", m_setpalette, null, SysaVo.ChartFX.Base.ObjFlags.NeedNew );
		}

		#endregion

		#region IGalleryType Members

		/// <summary>
		/// IGalleryType.Reset implementation. Resets any state this gallery may have. Called after each gallery type change.
		/// </summary>
		void
		SysaVo.ChartFX.Base.IGalleryType.Reset()
		{
			if ( m_penBorder != null )
			{
				m_penBorder.Dispose();
				m_penBorder = null;
			}
		}


		/// <summary>
		/// IGalleryType.GetNumSeries implementation. Called to find out how many rows of numbers the Data control should show.
		/// </summary>
		/// <param name="nSeries">Number of rows the caller has gotten from the gallery.</param>
		/// <returns>Number of rows of numbers the gallery needs.</returns>
		int
		SysaVo.ChartFX.Base.IGalleryType.GetNumSeries( int nSeries )
		{
			// A surface always asks for a single row of data, whatever is passed in.
			return 1;
		}


		/// <summary>
		/// IGalleryType.GetProperties implementation. Called to find out what features this gallery needs from the caller.
		/// </summary>
		/// <param name="nSeries">Number of rows allocated for this chart type.</param>
		/// <returns>A ORed together enum field marking the properties the gallery needs.</returns>
		SysaVo.ChartFX.Base.GalleryProp
		SysaVo.ChartFX.Base.IGalleryType.GetProperties( int nSeries )
		{
			// The plain Surface gallery does not offer the Borders property; other values do.
			if(nSeries == (int) SysaVo.ChartFX.Base.Gallery.Surface)
				return SysaVo.ChartFX.Base.GalleryProp.HasPoints | SysaVo.ChartFX.Base.GalleryProp.BordersStyle | SysaVo.ChartFX.Base.GalleryProp.BordersColor;
			else
				return SysaVo.ChartFX.Base.GalleryProp.HasPoints | SysaVo.ChartFX.Base.GalleryProp.Borders | SysaVo.ChartFX.Base.GalleryProp.BordersStyle | SysaVo.ChartFX.Base.GalleryProp.BordersColor;
		}

		/// <summary>
		/// IGalleryType.GetAttr implementation. Called to find out if the gallery wants to change a property on a datapoint, such as color.
		/// </summary>
		/// <param name="nSeries">Number of the series the caller is trying to set an attribute on.</param>
		/// <param name="nAttr">Attribute the caller is trying to set on the series.</param>
		/// <param name="nPoint">Point number for the series</param>
		/// <param name="m">PaintMark object describing the current series and state.</param>
		/// <returns>Value for the attribute specified by caller.</returns>
		object
		SysaVo.ChartFX.Base.IGalleryType.GetAttr( int nSeries, SysaVo.ChartFX.Base.GalleryAttribute nAttr, int nPoint, SysaVo.ChartFX.Base.PaintMarkBase m )
		{
			return null;
		}


		/// <summary>
		/// IGalleryType.Paint implementation. Called by user control to actually paint each data point in a series.
		/// </summary>
		/// <param name="nSeries">Number of the series the caller is trying to paint.</param>
		/// <param name="m">PaintMark object describing the current series and state.</param>
		/// <param name="nClr">Number of colors this gallery wants the caller to go through.</param>
		/// <param name="nMrk">Number of markers this gallery wants the caller to go through.</param>
		void
		SysaVo.ChartFX.Base.IGalleryType.Paint( int nSeries, SysaVo.ChartFX.Base.PaintMarkBase m, out int nClr, out int nMrk )
		{
			// m_pointArray keeps, per series, the previous value's marker x (X) and pixel (Y);
			// m_last keeps the previous series' Y at the previous value. Together they give the
			// four corners of one surface cell.
			int z0, xy0;

			if(m.m_bFirst)
			{
				// One slot per series index 0..m_nSerie; reallocated only when the series count
				// changes.
				if(m_pointArray == null || m_pointArray.Length != m.m_nSerie+1)
					m_pointArray = new IntPoint[m.m_nSerie+1];

				double dMin, dMax;
				m.m_axis.GetMinMax(out dMin, out dMax, false);
				double dMinor = m.m_axis.MinorStep;
				if(dMinor == 0)
					dMinor = (dMax-dMin)/10;

				// Number of colour bands. With dMin 0, dMax 100 and no minor step, the step is 10,
				// giving 10 bands; Ceiling counts a partial top band, Abs covers a reversed axis.
				m_zSeries = (int)System.Math.Abs(System.Math.Ceiling((dMax-dMin)/dMinor));
			}

			// Blender and border pen are rebuilt once per paint pass, at the first point of series
			// 0.
			if(m.m_nCurSer == 0 && m.m_nCurVal == m.m_nFirstVal)
			{
				InitColorBlender(m_zSeries);
				if(m_bBorders)
					m_penBorder = (Pen)m.m_penBorder.Clone();
				else
					m_penBorder = null;
			}

			z0 = m.m_p3DMarker.x;
			// -1 marks a value that is not painted; Render skips any cell with such a corner.
			xy0 = m.m_bPaint ? m.m_xyValue : -1;
			// A cell needs a previous value and a previous series, so nothing is drawn for the
			// first series or the first value.
			if(m.m_bPaint && m.m_nCurSer != m.m_nFirstSer && m.m_nCurVal != m.m_nFirstVal)
			{
				// k is -1 when series are walked in reverse, so the neighbour series is read from
				// the correct side.
				int k = (m.m_nLastSer < m.m_nFirstSer)?-1:1;
				Render(m, z0, m_pointArray[m.m_nCurSer].X, xy0, m_pointArray[m.m_nCurSer].Y, m_last, m_pointArray[m.m_nCurSer-k].Y);
			}

			// Read the old Y before overwriting it; it becomes the next series' upper corner.
			m_last = m_pointArray[m.m_nCurSer].Y;
			m_pointArray[m.m_nCurSer].X = z0;
			m_pointArray[m.m_nCurSer].Y = xy0;

			nClr = 1;
			nMrk = 0;

			// After the last point the cloned border pen is released; the next pass clones it
			// again.
			if(m.m_nCurSer == m.m_nLastSer && m.m_nCurVal == m.m_nLastVal)
				((SysaVo.ChartFX.Base.IGalleryType)this).Reset();
		}

		void Render(SysaVo.ChartFX.Base.PaintMarkBase m, int z1, int z2, int xy1, int xy2, int xyUpper, int xyLower)
		{
			if(xy1 == -1 || xy2 == -1 || xyUpper == -1 || xyLower == -1)
				return;
			
			int zFace, nCount, k, xyFrom, xyTo;
			SysaVo.ChartFX.Base.Point3D[] fp;
			SysaVo.ChartFX.Base.Point3D[] pp;
			bool front;
			double dStep, dMin, dMax;

			SysaVo.ChartFX.Base.IAxisBase a = m.m_axis;
			SysaVo.ChartFX.Base.I3DX px3D = m.m_px3D;
			a.GetMinMax(out dMin, out dMax, false);
			dStep = System.Math.Abs(a.MinorStep);
			if(dStep <= 0)
				dStep = System.Math.Abs((dMax-dMin)/10);

			fp = new SysaVo.ChartFX.Base.Point3D[4];
			pp = new SysaVo.ChartFX.Base.Point3D[8];

			k = (m.m_nLastSer < m.m_nFirstSer)?-1:1;

			// Example: m_zDist 100, series 2 of 4 puts the back edge 50 units past the marker z.
			int backz = m.m_p3DMarker.z + RenderHelpers.MulDiv(m.m_zDist, m.m_nCurSer, m.m_nSerie);
			// With m_zDist 100 and 4 series the front edge sits 126 units from the back edge,
			// toward the viewer for k = 1.
			int frontz = backz-k*(m.m_zDist+m.m_zDist/m.m_nSerie+1);
			fp[0].x = z2;
			fp[0].y = xy2;
			fp[0].z = backz;
			fp[1].x = z2;
			fp[1].y = xyUpper;
			fp[1].z = frontz;
			fp[2].x = z1;
			fp[2].y = xyLower;
			fp[2].z = frontz;
			fp[3].x = z1;
			fp[3].y = xy1;
			fp[3].z = backz;

			// When corners 0 and 2 are both above or both below corners 1 and 3 the cell is a
			// saddle. It is then drawn as two triangles split along the 0-2 diagonal; the second
			// triangle puts corner 3 in slot 1.
			front = (fp[0].y > fp[1].y && fp[0].y > fp[3].y && fp[2].y > fp[1].y && fp[2].y > fp[3].y) || 
					(fp[0].y < fp[1].y && fp[0].y < fp[3].y && fp[2].y < fp[1].y && fp[2].y < fp[3].y);

			// On a reversed axis the bands step downward and are clamped at dMax from below.
			if(dMin > dMax)
			{
				dStep = -dStep;
				zFace = -1;
			}
			else
				zFace = 1;

			xyTo = m.m_xyMin;
			double dBand = dMin;
			for(int face = 0; face < m_zSeries;++face)
			{
				Brush b = new SolidBrush(GetSeriesColor(face));
				// The shared border pen must not be disposed per face; only per-face pens are.
				Pen p = (m_bBorders) ? m_penBorder : new Pen(b);

				dBand += dStep;
				if(zFace < 0)
				{
					if(dBand < dMax)
						dBand = dMax;
				}
				else
				{
					if(dBand > dMax)
						dBand = dMax;
				}

				xyFrom = xyTo;
				xyTo = a.ValueToPixel(dBand);
				// Starting one pixel past the previous band's edge keeps adjacent bands from
				// sharing a pixel row.
				xyFrom++;

				if(front)
				{
					fp[1].x = z2;
					fp[1].y = xyUpper;
					fp[1].z = frontz;
					if((nCount = Renderer3D.ClipPolygonToBand(fp, pp, xyTo, xyFrom, 3)) != 0)
						px3D.Polygon3D(m.m_gx, pp, nCount, b, p);

					fp[1].x = z1;
					fp[1].y = xy1;
					fp[1].z = backz;
					if((nCount = Renderer3D.ClipPolygonToBand(fp, pp, xyTo, xyFrom, 3)) != 0)
						px3D.Polygon3D(m.m_gx, pp, nCount, b, p);
				}
				else if((nCount = Renderer3D.ClipPolygonToBand(fp, pp, xyTo, xyFrom, 4)) != 0)
					px3D.Polygon3D(m.m_gx, pp, nCount, b, p);

				b.Dispose();
				if(!m_bBorders) p.Dispose();
			}
		}

		private bool usingInternals { get { return m_setpalette == null || m_setpalette.Length == 0; } }

		internal void InitColorBlender(int z)
		{
			if(usingInternals)
			{
				Color c1, c2;
				SeriesAttributes sa = ((ChartDisplayInfo)m_iDisplayInfo).OwnerChart.GetAttributes(0, SysaVo.ChartFX.Base.MultiFlag.UseDefaults);
				c1 = sa.Color;
				c2 = sa.AlternateColor;
				if(c2.IsEmpty)
					c2 = RenderHelpers.FindContrastingColor(c1, 0f);

				m_blender = new ColorBlender(c1, c2, z);
			}
		}

		internal Color GetSeriesColor(int n)
		{
			if(usingInternals)
			{
				// Index 0 restarts the blend, so every cell gets the same colour sequence.
				if(n == 0)
					m_blender.StartBlending();

				return m_blender.NextColor();
			}

			// Indices wrap around the user palette; empty entries fall back to the chart palette
			// at the same index.
			Color cl = m_setpalette[n % m_setpalette.Length];
			if(cl.IsEmpty)
				cl = ((ChartDisplayInfo)m_iDisplayInfo).OwnerChart.Palette.Get(n % m_setpalette.Length);

			return cl;
		}

		#endregion

		#region Properties


		#region ShowBorders

		/// <summary>
		/// Draw the vertical wall lines or not (borders)
		/// </summary>
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		[Design.EldevexDescription("Surface.ShowBorders")]
		public bool ShowBorders
		{
			get
			{
				return m_bBorders;
			}
			set
			{
				m_bBorders = value;
				if(m_iDisplayInfo!=null)
					m_iDisplayInfo.Repaint();
			}
		}
		#endregion

		#region Colors

		/// <summary>
		/// Colors - array of colors
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.ICollection Colors
		{
			get
			{
				return m_setpalette;
			}
			set
			{
				if(value == null)
					m_setpalette = null;
				else
				{
					// The collection is copied, so later changes to it do not affect this gallery.
					m_setpalette = new Color[value.Count];
					value.CopyTo(m_setpalette, 0);
				}
				if(m_iDisplayInfo != null)
				{
					ChartDisplayInfo di = (ChartDisplayInfo)m_iDisplayInfo;
					if(di.OwnerChart.RunTime != null)
						di.OwnerChart.RunTime.ClearGallery();

					di.NotifySetProp(SysaVo.ChartFX.Base.SetPropFlag.UserType | SysaVo.ChartFX.Base.SetPropFlag.Internal);
				}
			}
		}

		#endregion


		#endregion
	}


}
