/*
 * Produces sample values for design-time previews of high-low style galleries. SetRange must run
 * first, storing a tenth of the range as the step (0 to 100 gives 10). GetRandomData takes data[0]
 * as the low, sets a high up to one step above it, and puts the remaining values randomly between
 * them. Other galleries leave data unchanged.
 */
using System;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;


namespace SysaVo.ChartFX.Internet.Server.GalleryObj
{
	internal sealed class GalleryDesignProvider : IGalleryDesign
	{

		Gallery m_nGallery;
		double m_min;
		double m_max;
		double m_increment;
		bool m_bHiLow4Series;


		public GalleryDesignProvider (int nGallery, bool bHiLow4Series) 
		{
			m_nGallery = (Gallery) nGallery;
			m_bHiLow4Series = bHiLow4Series;
		}


		void IGalleryDesign.GetRandomData (double[] data, System.Random r) 
		{
			int iValue1, iValue2, iNotRandomValue, iValue3;

			switch (m_nGallery) 
			{
				case Gallery.HighLow:
					// Four-series high-low uses the OHLC layout: low at 0, high at 3 and two
					// values between; otherwise low 0, high 2 and one between.
					if (m_bHiLow4Series) 
					{
						iValue1 = 0;
						iValue2 = 3;

						iNotRandomValue = 2;
						iValue3 = 1;
					}
					else 
					{
						iValue1 = 0;
						iValue2 = 2;
						iNotRandomValue = 1;
						iValue3 = -1;
					}
					break;
				case Gallery.OpenHighLowClose:
				case Gallery.Candlestick:
					iValue1 = 0;
					iValue2 = 3;
					iNotRandomValue = 2;
					iValue3 = 1;
					break;
				default:
					return;
			}

			double low = data[0];
			double high = low + (r.NextDouble() * m_increment);
			data[iValue1] = low;
			data[iValue2] = high;
			data[iNotRandomValue] = low + r.NextDouble() * (high - low);
			if (iValue3 != -1)
				data[iValue3] = low + r.NextDouble() * (high - low);
		}//GetRandomData


		double IGalleryDesign.SetRange (double min, double max) 
		{
			m_min = min;
			m_max = max;
			m_increment = (max-min)/10.0;
			return m_increment;
		}


		int IGalleryDesign.DesiredSeries 
		{
			get 
			{
				return -1;
			}
		}


		int IGalleryDesign.DesiredPoints 
		{
			get 
			{
				return -1;
			}
		}


	}//class GalleryDesignProvider

}//SysaVo.ChartFX
