/*
 * Stores one channel as a flat double array of series times points, series-major, and leaves index
 * mapping to its owning IData so that real-time rotation and append offsets apply. The
 * two-argument indexer maps and grows through the owner, while the single-argument indexer
 * addresses the raw array. ReOrder reallocates while keeping the overlapping block, and
 * ChartDataObj forwards indexing to a DataArray.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Extensions;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Manages two dimensional data array.
	/// </summary>
	public class DataArray : IDataArrayEx, IDataArray, IPersistable
	{
		IData m_pData;
		double[] m_pdData;
		COD m_nDataChannel;

		/// <summary>
		/// Constructor
		/// </summary>
		public DataArray()
		{
		}

		internal DataArray(IData data, COD nChannel, double[] dValues)
		{
			m_pData = data;
			m_pdData = dValues;
			m_nDataChannel = nChannel;
		}

		void IPersistable.Serialize(bool bWrite, IPersistBase pb) 
		{
			m_pdData = (double[])pb.Serialize("Data", m_pdData, null, ObjFlags.UseExisting);
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="Item(Int32,Int32)"]/*'/>
		public double this[int series, int point] 
		{
			get {
				// Reading with no storage, or past the end of the array, throws
				// ArgumentOutOfRangeException.
				if (m_pdData == null) 
					throw new ArgumentOutOfRangeException();

				int n = m_pData.GetDataIndex(series, point);
				if (n < m_pdData.Length)
					return m_pdData[n];

				throw new ArgumentOutOfRangeException();
			}
			set {
				// The owner maps the point, grows storage and widens the axis; when no storage
				// exists, only the axis range is updated.
				int point_pos = m_pData.GetPointFromIndex(point);
				m_pData.AdjustSize(series, point_pos);
				
				if (m_pdData != null) 
					m_pdData[m_pData.GetDataIndexFromOffset(series, point_pos)] = value;

				m_pData.FitNewValue(series, point_pos, m_nDataChannel, value);
			}
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="Item(Int32)"]/*'/>
		public double this[int index] 
		{
			get {
				return m_pdData[index];
			}
			set {
				m_pdData[index] = value;
			}
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="ReOrder"]/*'/>
		public void ReOrder(int series, int points, bool allocHidden) 
		{
			// for internal use.

			int nRow, nCol;
			// The current counts come from the owner, which must update them only after this
			// returns.
			int series_now = m_pData.Series;
			int points_now = m_pData.Points;
			if (m_pdData != null && series_now == series && points_now == points)
				return;

			double[] pd_old = m_pdData;

			// allocate new array
			Init(series, points, allocHidden);

			if (pd_old == null)
				return;

			// copy old array to new array
			int nMinRows = Math.Min(series, series_now);
			int nMinCols = Math.Min(points, points_now);

			nRow = 0;
			int nSourceOffset, nDestOffset;
			nSourceOffset = nDestOffset = 0;
			for(; nRow<nMinRows; nRow++)
			{
				for(int i=0; i<nMinCols; i++)
					m_pdData[nDestOffset + i] = pd_old[nSourceOffset + i];
				nSourceOffset += points_now;
				nDestOffset += points;
			}
		}

		void Init(int series, int points, bool allocHidden) 
		{
			int n = series * points;
			m_pdData = new double[n];

			// Marks each new cell hidden instead of leaving it at zero.
			if (allocHidden) 
			{
				int j, offset=0;
				for (int i=0; i<series; i++)
					for (j=0; j<points; j++)
						m_pdData[offset++] = ChartData.HiddenValue;
			}
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="ClearData"]/*'/>
		public void ClearData() 
		{
			// Afterwards HasData reports false and the two-argument getter throws.
			m_pdData = null;
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="HasData"]/*'/>
		[Browsable(false)]
		public bool HasData 
		{
			get {
				return m_pdData != null;
			}
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="IDataArray.DataObj"]/*'/>
		public IData DataObj 
		{
			get {
				return m_pData;
			}

			set {
				m_pData = value;
			}
		}

		/// <include file='../Docs/DataArray.doc' path='//Member[@name="IDataArray.Channel"]/*'/>
		public COD Channel 
		{
			get 
			{
				return m_nDataChannel;
			}

			set 
			{
				m_nDataChannel = value;
			}
		}

	}


	/// <summary>
	/// Class used to access chart data.
	/// </summary>
	public class ChartDataObj
	{
		internal IDataArray dataArray;

		internal ChartDataObj(IDataArray dataArray) 
		{
			this.dataArray = dataArray;
		}

		/// <include file='../Docs/ChartDataObj.doc' path='//Member[@name="Item(Int32,Int32)"]/*'/>
		public double this[int series, int point] 
		{
			get {
				return dataArray[series, point];
			}
			set {
				dataArray[series, point] = value;
			}
		}
	}
}
