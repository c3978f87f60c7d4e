using System;

using System.ComponentModel;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using PaintMarkBase = SysaVo.ChartFX.Base.PaintMarkBase;


namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	/// <summary>
	///	Defines an instance of a HiLow type and its properties.
	/// </summary>
	public sealed class HiLow : IGalleryType, IPersistable
	{
		private bool m_bFirst;
		private int m_iSer;
		private int m_iEndSer;
		private bool m_iPreviousPointAlreadyClipped;
		private int m_xyZero;
		private int m_iMin;
		private bool m_bRising;
		private bool m_bBadData;
		private bool m_bHiLow4Series;

		/// <summary>
		/// Initiates an instance of the <see cref="HiLow"/> class.
		/// </summary>
		public HiLow () 
		{
			m_bFirst = true;
		}
	

		#region IPersistable methods


		void IPersistable.Serialize (bool bReading, IPersistBase pb) 
		{
			pb.Serialize("HiLowClose4Series", ref m_bHiLow4Series, false);
		}

		#endregion

		#region IGalleryType methods


		void IGalleryType.Reset () 
		{
			m_bFirst = true;
		}

		
		int IGalleryType.GetNumSeries (int gallery) 
		{
			return GetGallerySeries(gallery);
		}

		
		GalleryProp IGalleryType.GetProperties (int nGallery) 
		{
			return
				GalleryProp.HasValueArrays |
				GalleryProp.HasLimitedValues |
				GalleryProp.MultiSeries |
				GalleryProp.CanExpandX |
				GalleryProp.HasXYData;
		}

		
		object IGalleryType.GetAttr (int gallery, GalleryAttribute iAttr, int nSer, PaintMarkBase pm) 
		{
			int nDraw;
			bool bReverse;
			int nGalleriesSeries;
			IData pmData;
			IDataArrayEx data;
			int nInd1, nInd2;
			switch (iAttr) 
			{
				case GalleryAttribute.Components:
					bReverse = pm.m_nFirstSer > pm.m_nLastSer;
					nGalleriesSeries = GetGallerySeries((int) pm.m_attributesThis.m_nGallery);

					// On the first series of a group the group bounds are fixed. m_iMin is the
					// lowest series index whichever way the series run.
					if (m_bFirst) 
					{
						m_iSer = pm.m_nCurSer;
						m_iEndSer = bReverse ? (m_iSer - (nGalleriesSeries - 1)) : (m_iSer + (nGalleriesSeries - 1));
						m_bFirst = false;

						m_iMin = Math.Min(m_iSer, m_iEndSer);
						m_bRising = true;
						m_bBadData = false;
					}

					// A group is bad if it runs past the last series, or, outside HiLowClose multi
					// mode, does not start at a multiple of the group size. For example, 4 series
					// starting at 5 gives 5 % 4 = 1.
					if (pm.IsMulti(MultiFlag.HiLowClose))
						m_bBadData = m_iMin + nGalleriesSeries > pm.m_nSerie;
					else
						m_bBadData = ((m_iMin + nGalleriesSeries) > pm.m_nSerie) || ((m_iMin % nGalleriesSeries) != 0);

					if (gallery == (int) Gallery.HighLow)
						nDraw = m_iMin;
					else 
					{
						pmData = pm.m_data;
						data = pmData.Values;

						if (!m_bBadData)
						{
							nInd1 = pmData.GetDataIndex(1+m_iMin, pm.m_nCurVal);
							nInd2 = pmData.GetDataIndex(2+m_iMin, pm.m_nCurVal);

							// The group is rising when the value in series m_iMin+2 is not below
							// the value in m_iMin+1.
							m_bRising = (data[nInd2] >= data[nInd1]);
						}

						if ((!bReverse && pm.m_nCurSer == m_iMin+2) || (bReverse && pm.m_nCurSer == m_iMin+1))
							nDraw = m_bRising ? m_iMin+1 : 2+m_iMin;
						else
							nDraw = m_iMin;
					}
					// The result is clamped so a short group never names a series past the last
					// one.
					return Math.Min(nDraw, pm.m_nSerie - 1);

				case GalleryAttribute.Design:
					return new GalleryDesignProvider(gallery, m_bHiLow4Series);

				case GalleryAttribute.PointLabels:
					return Chart.GetPointLabels(Gallery.Bar, nSer);
			}
			return null;
		}
				
		void IGalleryType.Paint (int gallery, PaintMarkBase pm, out int iIncX, out int iIncY) 
		{
			int iIndex, iNow, xyValue;
			int nMark;
			int zWidth = pm.m_zWidth;
			int zOffset = 0;
			int iThird, iFourth;
			int nGalleriesSeries = GetGallerySeries((int) pm.m_attributesThis.m_nGallery);
			int iEnd;

			bool bReverse = (pm.m_nFirstSer > pm.m_nLastSer);
		    // A bad group draws nothing, and group detection restarts on the next call.
		    if (m_bBadData) 
		    {
				m_bFirst	= true;
				pm.m_nThisCluster = 1;
				iIncX = 1;
				iIncY = 0;
				return;
			}

			bool bPlus;
			bool bAlreadyClipped;
			
			IData		data = pm.m_data;
			IDataArrayEx values = data.Values;

			// Detecting, if pm.m_nHidden == 0, change pm.m_nIndex and pm.m_nValues, else pm.m_nValues = 0 and no change pm.m_nIndex
			if (pm.m_nHidden != 0) 
			{
				iNow = pm.m_xyIndex;
				iIndex = pm.m_nIndex;
			}
			else 
			{
				iEnd = pm.m_nCurSer - m_iMin;
			    bool bRev = pm.m_bDetecting ? !bReverse : bReverse;
				int angle = (pm.m_scaleInfo.m_bHorizontal) ? pm.m_px3D.AngleY : pm.m_px3D.AngleX;
				bool show3d = pm.m_px3D.Show3DView;
				// Depending on direction and the 3D angle, the group is walked mirrored. For
				// example, with 4 series an iEnd of 1 becomes 2.
				if ((bRev && show3d && angle > 180) ||
					(!bRev && (!show3d || angle <= 180)))
				{
					iEnd = nGalleriesSeries - 1 - iEnd;
					bReverse = !bReverse;
				}

				int iIndex1 = data.GetDataIndex(m_iMin, pm.m_nCurVal);
				int iIndex2 = data.GetDataIndex(1+m_iMin, pm.m_nCurVal);
				int iIndex3 = data.GetDataIndex(2+m_iMin, pm.m_nCurVal);
		
				// With three series, the third series takes the role of the fourth, and position 2
				// is renumbered 3 to line up with Ohlc.
				if (pm.m_attributesThis.m_nGallery == Gallery.HighLow && !m_bHiLow4Series)
				{
					iIndex = iIndex3;
					iIndex3 = iIndex2;
					if (iEnd == 2)
						iEnd = 3;
				}
				else 
					iIndex = data.GetDataIndex(3+m_iMin, pm.m_nCurVal);

				if (pm.m_attributesThis.m_nGallery == Gallery.HighLow)
					bPlus = bReverse ? (iEnd != 1) : (iEnd != 3);
				else 
				    bPlus = (!bReverse && ((iEnd & 1) != 0)) || (bReverse && ((iEnd & 1) == 0));

				// This is the width available to one bar when several galleries sit side by side.
				int maxBarWidthInPixels = pm.m_xyWidth/pm.m_nSideBySide; 

				if (pm.IsType(ChartType.Unstacked))
					iNow = pm.m_xyIndex + pm.m_scaleInfo.m_iXsig*((pm.m_scaleInfo.m_xyDist + 1)/2);
				else
					iNow = pm.m_xyIndex + pm.m_scaleInfo.m_iXsig*((pm.m_scaleInfo.m_xyDist - pm.m_xyWidth+maxBarWidthInPixels + 1)/2 + maxBarWidthInPixels*pm.m_nSide);

				// Pieces with bPlus, and every piece outside Candlestick, use a third of the bar
				// width and depth, offset by one third so they sit in the middle.
				if (bPlus || pm.m_attributesThis.m_nGallery != Gallery.Candlestick) 
				{
					maxBarWidthInPixels /= 3;
					zWidth = pm.m_zWidth / 3;
					zOffset += zWidth;
				}

				// In four-series HighLow the position 2 piece repeats another one and is not
				// drawn.
				bool bPointNotRepeated =	(pm.m_attributesThis.m_nGallery != Gallery.HighLow) || 
											(!m_bHiLow4Series) || 
											(iEnd != 2);
				if (bPointNotRepeated)
				{
					switch ((Ohlc)iEnd) 
					{
						case Ohlc.High:
							if (bReverse) 
								pm.m_nIndex = iIndex3;	// low
							pm.m_dValue = Math.Max(values[iIndex], values[iIndex1]);
							break;

						case Ohlc.Close:
							if (bReverse) 
							{
								if (values[iIndex2] > values[iIndex3])
									pm.m_nIndex = iIndex2;	// open
								else
									pm.m_nIndex = iIndex1;	// high
							}
							else
								pm.m_nIndex = iIndex3;	// low
							pm.m_dValue = Math.Max(values[iIndex2], values[iIndex3]);
							break;

						case Ohlc.Open:
							if (bReverse)
								pm.m_nIndex = iIndex2;	// open
							else 
								if (values[iIndex2] < values[iIndex3])
								pm.m_nIndex = iIndex1;	// high
							else
								pm.m_nIndex = iIndex2;	// open
							pm.m_dValue = Math.Min(values[iIndex3], values[iIndex2]);
							break;

						case Ohlc.Low:
							if (!bReverse)
								pm.m_nIndex = iIndex3;	// low
							pm.m_dValue = Math.Min(values[iIndex], values[iIndex1]);
							break;

						default:
							iIncX = 1;
							iIncY = 0;
							return;
					}
					
					// Values are clamped to the axis range. A clamped value suppresses the side
					// tick drawn from it.
					if (pm.m_dValue > pm.m_dMax) 
					{
						pm.m_dValue = pm.m_dMax;
						bAlreadyClipped = true;
					}
					else 
						if (pm.m_dValue < pm.m_dMin) 
					{
						pm.m_dValue = pm.m_dMin;
						bAlreadyClipped = true;
					}
					else 
						bAlreadyClipped = false;

					xyValue = pm.m_axis.ValueToPixel(pm.m_dValue);

					// The first series of the group only records its pixel. Each later piece is
					// drawn from the previous pixel, kept in m_xyZero, to this one.
					if (pm.m_bPaint && pm.m_nCurSer != m_iSer) 
					{
						nMark = iNow - pm.m_scaleInfo.m_iXsig*maxBarWidthInPixels/2;
						int width			= Math.Max(maxBarWidthInPixels, (int) (pm.m_attributesThis.m_nMarkerSize));

						if (!m_iPreviousPointAlreadyClipped && !bPlus && (pm.m_attributesThis.m_nGallery == Gallery.OpenHighLowClose)) 
						{
							int yValue			=  bReverse ? m_xyZero : xyValue;
							int yZero			=  bReverse ? m_xyZero : xyValue;
							// yValue and yZero are equal, so the tick is a flat bar on the side
							// chosen by m_bRising.
							int nFourthMarkerX	=  m_bRising ? nMark - width : nMark + maxBarWidthInPixels;
							iFourth = yZero;
							Bar.PaintBar(pm, nFourthMarkerX, iFourth, width, yValue, pm.m_p3DMarker.z+zOffset, zWidth, Face.left | Face.right, double.MaxValue );
						}

						// A zero-height piece with bPlus is skipped unless it is drawn as a 3D
						// line.
						if (!bPlus || (m_xyZero != xyValue) || pm.IsType(ChartType.ThreeDeeLine) ) 
						{
							Bar.PaintBar(pm, nMark, xyValue, maxBarWidthInPixels, m_xyZero, pm.m_p3DMarker.z+zOffset, zWidth, Face.allSides, double.MaxValue);
						}

						if (!bAlreadyClipped && !bPlus && (pm.m_attributesThis.m_nGallery != Gallery.Candlestick))
						{
							// Without borders the tick is shortened by one pixel.
							int yStart			= bReverse ? xyValue + (pm.m_bBorders ? 0:1)	: m_xyZero;
							int yEnd			= bReverse ? xyValue				: m_xyZero - (pm.m_bBorders ? 0:1);
							int nThirdMarkerX	= m_bRising ? nMark + maxBarWidthInPixels			: nMark - width;
							iThird = yStart;
							Bar.PaintBar(pm, nThirdMarkerX, yEnd, width, iThird, pm.m_p3DMarker.z+zOffset, zWidth, Face.left | Face.right, double.MaxValue );
						}
					}
					m_xyZero					= xyValue;	// m_xyZero is really the previous coordinate (in this gallery)
					m_iPreviousPointAlreadyClipped		= bAlreadyClipped;
				}
			}

			if (pm.m_attributesThis.m_nGallery == Gallery.HighLow && !m_bHiLow4Series)
				pm.m_nIndex = iIndex;

			int iSer = pm.m_nCurSer;
			if (pm.IsType(ChartType.Unstacked))
			{
				if (iSer == m_iEndSer)
				{
					if (pm.m_nCurVal == pm.m_nLastVal)
					{
						m_bFirst = true;
					}
					else 
						// This is really very important, we have to be able to process 3 / 4 series of data
						// when pm.IsType(ChartType.Unstacked),  We must guarantee that each serie of data is processed.
						// Because  each "serie" in the multi dimension array pm.m_data[][] can be mapped from 0 to 
						// pm.m_nSeries (1,2,3,4...) = m_iMin, m_iMin+1, m_iMin+2, m_iMin+3 
						// we must guarantee that pm index is incremented only when the last serie has been processed
					{
						pm.m_nCurSer = m_iSer;
						pm.m_nThisCluster = pm.GetReqSeries(iSer);
					}
					iIncX = 0;
					iIncY = 1;
					return;
				}
			}
			else 
			{
				if (iSer == m_iEndSer)
					m_bFirst = true;
			}
			// Advances the marker position and applies the depth offset used for the narrowed
			// pieces.
			pm.m_xyIndex = iNow;
			pm.GetPointPos();
			pm.m_p3DMarker.z = pm.m_p3DMarker.z + zOffset;

			iIncX = 1;
			iIncY = 0;
		}

		#endregion

		#region Private methods


		private int GetGallerySeries (int gallery) 
		{
			// A three-series HighLow has no fourth value.
			if (gallery == (int) Gallery.HighLow && !m_bHiLow4Series)
				return 3;
			return 4;
		}

		#endregion


		#region Properties


		/// <summary>
		///	Gets or sets whether there are 4 HiLow series or not.
		/// </summary>
		[Browsable(false)]	   
		[DefaultValue(false)]
		public bool HiLowClose4Series
		{
			get
			{
				return m_bHiLow4Series;
			}
			set
			{
				m_bHiLow4Series = value;
			}
		}

		#endregion

	} // class HiLow

   
} // namespace SysaVo.ChartFX.Internet.Server.GalleryObj
