/*
 * Stores the chart's value, X and initial-value channels as flat, series-major double arrays and
 * maps series and point numbers to indexes in them, using a circular buffer when bufferSize is
 * nonzero. Callers bracket writes with OpenData, which sizes the chosen channel and sets
 * DrawOptions flags, and CloseData, which snapshots and clears those flags to decide which
 * recalculations to schedule through chart.OnSetProp. Each write through a DataArray indexer calls
 * back into GetPointFromIndex, AdjustSize, GetDataIndexFromOffset and FitNewValue here.
 * QueuePending and ApplyPending defer GenerateData, which loads a text source or fills random
 * values, until the UpdateAfterData flag is processed. RealTimeSettings exposes the buffer size
 * and style.
 */
using System;
using System.IO;
using System.Security;
using SysaVo.ChartFX.Extensions;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	// IData implementation
	internal sealed class ChartData : IPersistable, IData
	{
		#region Constants and Types

		/// <summary>
		/// Sentinel for a hidden point: NoHiddenValue counts it as zero in sums, UpdateAutoScale
		/// skips it, and DataArray.Init fills new cells with it when asked.
		/// </summary>
		internal const double HiddenValue = 1e+108;
		/// <summary>
		/// Keeps the low four bits that select the channel; OpenData and CloseData mask modifier
		/// bits such as Graphing or Insert off before choosing the array.
		/// </summary>
		internal const COD ChannelMask = (COD)15;

		internal const COD XChannelId = COD.XVALUES;
		internal const COD IniChannelId = COD.ZVALUES;

		/// <summary>
		/// Carries state between OpenData, CloseData, GetPointFromIndex and ApplyPending, so the
		/// order of these calls matters.
		/// </summary>
		internal DrawOptions dataFlags;
		internal int pointCount;
		internal int seriesCount;

		#endregion Constants and Types

		#region Data Members

		internal ChartCore chart;
		/// <summary>
		/// Growth step for auto point counts: GetNewPointCount rounds up to a multiple of it, so
		/// writing point 23 grows storage to 30.
		/// </summary>
		internal int pointBlock;
		internal ChartDisplayInfo displayInfo;

		/// <summary>
		/// When non-empty, GenerateData loads this text source instead of producing random values.
		/// </summary>
		internal string textSourcePath = null;

		internal IDataArrayEx valueArray;
		internal IDataArrayEx xArray;
		internal IDataArrayEx iniArray;
		internal ChartDataObj valuesObj;
		internal ChartDataObj xObj;
		internal ChartDataObj iniObj;

		internal LabelList valueLabels;
		internal LabelList xLabels;
		internal LabelList iniLabels;
		internal LabelList extraLabels;

		/// <summary>
		/// Nonzero switches to real-time mode: storage stays at this many points and headOffset
		/// rotates the logical start inside it.
		/// </summary>
		internal int bufferSize;
		internal int headOffset;
		/// <summary>
		/// storedPoints is the row stride used by GetDataIndex, so it must match the point count
		/// the arrays were allocated with.
		/// </summary>
		internal int storedSeries;
		internal int storedPoints;
		internal RealTimeStyle realTimeStyle;
		internal int addedPoints;
		internal int dataOffset;
		internal int labelOffset;
		internal int maxPoint;
		private int appendBase;	// the points there were before an append that is not real-time
		/// <summary>
		/// Counts recorded by QueuePending for the next GenerateData; zero makes GenerateData fall
		/// back to the current counts.
		/// </summary>
		internal int pendingSeries;
		internal int pendingPoints;
		private ItemStates pendingEffects;
		internal RealTimeSettings realTimeSettings;
		#endregion Data Members

		/// <summary>
		/// Each channel starts with a DataArray that has no storage yet, wrapped by a ChartDataObj
		/// for indexed access.
		/// </summary>
		internal ChartData(ChartCore chart) 
		{
			this.chart = chart;
			displayInfo = chart.WP;
			pointBlock = 10;

			valueArray = new DataArray(this, COD.Values, null);
			valuesObj = new ChartDataObj(valueArray);
			xArray = new DataArray(this, XChannelId, null);
			xObj = new ChartDataObj(xArray);
			iniArray = new DataArray(this, IniChannelId, null);
			iniObj = new ChartDataObj(iniArray);
		}

		/// <summary>
		/// The same method reads and writes. From file version 11 the arrays persist as objects, so
		/// after reading they are rebound to this ChartData, their channel is reset and new
		/// wrappers are built, because the old wrappers still point at the replaced arrays. Older
		/// files hold raw double arrays that are wrapped in new DataArrays.
		/// </summary>
		void IPersistable.Serialize(bool bWrite, IPersistBase pb)
		{
			dataFlags = (DrawOptions)pb.Serialize("Flags", dataFlags, default(DrawOptions));
			pb.Serialize("Point", ref pointCount, 0);
			pb.Serialize("Series", ref seriesCount, 0);

			if (pb.FileVersion >= 11) 
			{
				valueArray = (IDataArrayEx)pb.Serialize("Data", valueArray, null, ObjFlags.None);
				xArray = (IDataArrayEx)pb.Serialize("XData", xArray, null, ObjFlags.None);
				iniArray = (IDataArrayEx)pb.Serialize("IniData", iniArray, null, ObjFlags.None);

				if (!bWrite) 
				{
					valueArray.DataObj = this;
					valueArray.Channel = COD.Values;
					valuesObj = new ChartDataObj(valueArray);
					
					xArray.DataObj = this;
					xArray.Channel = XChannelId;
					xObj = new ChartDataObj(xArray);
					
					iniArray.DataObj = this;
					iniArray.Channel = IniChannelId;
					iniObj = new ChartDataObj(iniArray);
				}
			} 
			else 
			{
				double[] dData = (double[])pb.Serialize("Data", null, null, ObjFlags.UseExisting);
				valueArray = new DataArray(this, COD.Values, dData);
				valuesObj = new ChartDataObj(valueArray);
				
				double[] dTimeData = (double[])pb.Serialize("XData", null, null, ObjFlags.UseExisting);
				xArray = new DataArray(this, XChannelId, dTimeData);
				xObj = new ChartDataObj(xArray);

				double[] dIniData = (double[])pb.Serialize("IniData", null, null, ObjFlags.UseExisting);
				iniArray = new DataArray(this, IniChannelId, dIniData);
				iniObj = new ChartDataObj(iniArray);
			}

			pb.Serialize("MaxValues", ref bufferSize, 0);
			pb.Serialize("HeadValues", ref headOffset, 0);
			pb.Serialize("NumPoint", ref storedPoints, 0);
			pb.Serialize("NumSeries", ref storedSeries, 0);
			realTimeStyle = (RealTimeStyle)pb.Serialize("RealTime", realTimeStyle, default(RealTimeStyle));
			pb.Serialize("AddedPoints", ref addedPoints, 0);
			pb.Serialize("DataOffset", ref dataOffset, 0);
			pb.Serialize("LabelOffset", ref labelOffset, 0);
			pb.Serialize("MaxPoint", ref maxPoint, 0);
		}

		// sets some flags
		public ChartData CloneShell() 
		{
			ChartData ret = new ChartData(chart);
			ret.dataFlags = DrawOptions.UseSeriesLabels | DrawOptions.UsePointLabels;
			return ret;
		}

		public IDataArrayEx Values
		{
			get { return valueArray; }
			set 
			{ 
				valueArray = value;
				// The wrapper is repointed too, so indexing through valuesObj reaches the new
				// array.
				valuesObj.dataArray = value;
				dataFlags |= DrawOptions.UseSeriesLabels | DrawOptions.UsePointLabels;
			}
		}

		public IDataArrayEx XValues
		{
			get { return xArray; }
			set 
			{ 
				xArray = value; 
				xObj.dataArray = value;
			}
		}

		public IDataArrayEx IniValues
		{
			get { return iniArray; }
			set 
			{ 
				iniArray = value; 
				iniObj.dataArray = value;
			}
		}

		public int Series 
		{
			get { return seriesCount; }
			set { seriesCount = value; }
		}

		public int Points 
		{
			get	{ return pointCount; }
			// Updating storedPoints with pointCount keeps the row stride in line; no storage is
			// reallocated here.
			set	{ storedPoints = pointCount = value; }
		}

		/// <summary>
		/// Prepares one channel for writing. n1 or n2 of zero keep the current series or point
		/// count unless Graphing is set, n1 of -1 throws, and n2 of -1 starts auto points at
		/// max(pointBlock, pointCount), with maxPoint tracking the highest point written. In
		/// real-time mode storage stays at bufferSize and only the visible count changes. Outside
		/// real time, Insert or Append grows the array by n2 and records appendBase so written
		/// points land after the old ones.
		/// </summary>
		public void OpenData(COD wChannel, int n1, int n2) 
		{
			int iNewNumSeries=0;
			int iNewNumPoints=0;
			int nAddPoints=0;
			if((wChannel & COD.FromTable) != 0) 
				dataFlags |= DrawOptions.FromTable;

			COD uDataOperation = wChannel;
			bool bGraphing = ((wChannel & COD.Graphing) != 0);

			wChannel &= ChannelMask;

			IDataArrayEx cda;

			switch(n1) 
			{
				case -1: throw new ArgumentOutOfRangeException("n1", "Series number cannot be undetermined");
				case 0: 
					if (!bGraphing) 
						iNewNumSeries = seriesCount;
					break;
			}

			switch(n2) 
			{
				case -1: // need to calculate # of points
					maxPoint = 0;
					iNewNumPoints = Math.Max(pointBlock, pointCount);
					dataFlags |= DrawOptions.AutoPoints;
					break;
				case 0: 
					if (!bGraphing) 
						iNewNumPoints = pointCount;
					break;
			}

			if(iNewNumSeries==0) 
				iNewNumSeries = n1; // assignments
			if(iNewNumPoints==0) 
				iNewNumPoints = n2; // assignments

			// Under Graphing the channel is cleared only when its dimensions actually change.
			bGraphing = bGraphing && (iNewNumSeries != seriesCount || iNewNumPoints != pointCount);

			switch(wChannel) 
			{
				case COD.Values: cda = valueArray; break;
				case XChannelId: cda = xArray; break;
				case IniChannelId: cda = iniArray; break;
				default: return;
			}

			if (bGraphing) 
				cda.ClearData();

			// The primary Y axis is re-autoscaled only while neither UsePointLabels nor
			// ResetIndexesOnSwap is set; GenerateData sets UsePointLabels to avoid this reset.
			if ((dataFlags & (DrawOptions.UsePointLabels | DrawOptions.ResetIndexesOnSwap)) == 0 && chart.PrimaryYAxis.AutoScale) 
				chart.PrimaryYAxis.ResetScale();

			if (bufferSize != 0) 
			{
				// An empty channel restarts the ring: rotation and offsets go back to zero and the
				// new series count is taken from n1.
				if (!cda.HasData) 
				{
					iNewNumSeries = n1;
					dataFlags &= ~DrawOptions.PointLabelSwapDirection;
					headOffset = 0;
					dataOffset = labelOffset = 0;
				} 
				else 
					iNewNumSeries = seriesCount;

				maxPoint = pointCount;
				nAddPoints = iNewNumPoints;
				if ((uDataOperation & (COD.Insert | COD.Append)) != 0)
				{
					addedPoints = iNewNumPoints;
					// Appending in real time counts old plus new points: with bufferSize 100, 80
					// points and n2 of 30, nAddPoints is 110, which exceeds the buffer and sets
					// PointLabelSwapDirection.
					nAddPoints = nAddPoints + pointCount;
					
					dataFlags |= (uDataOperation & COD.Insert) == 0 ? DrawOptions.PointLabelUseCount :
						DrawOptions.PointLabelBackwardCalc;
				}

				if (nAddPoints > bufferSize) 
					dataFlags |= DrawOptions.PointLabelSwapDirection;

				iNewNumPoints = bufferSize;
			}
			// not real time
			else if ((uDataOperation & (COD.Insert | COD.Append)) != 0)
			{
				addedPoints = iNewNumPoints;
				iNewNumSeries = seriesCount;
				maxPoint = appendBase = pointCount;
				dataFlags |= DrawOptions.PointLabelUseCount;
				iNewNumPoints = pointCount + (n2 == -1 ? iNewNumPoints : n2);
			}

			// OptimizeNoRefresh skips resizing, reordering and the label flags.
			if ((uDataOperation & COD.OptimizeNoRefresh) == 0) 
			{
				bool bReorder = (dataFlags & DrawOptions.FromTable) != 0;

				// A real-time channel that already holds data keeps its fixed-size storage.
				if (!cda.HasData || bufferSize == 0) 
				{
					if (iNewNumSeries != seriesCount || iNewNumPoints != pointCount)
						ResizeData(iNewNumSeries, iNewNumPoints);
				}

				if (!cda.HasData)  //don't reorder if already reordered by ResizeData
					cda.ReOrder(iNewNumSeries, iNewNumPoints, bReorder);

				dataFlags |= DrawOptions.UseSeriesLabels | DrawOptions.UsePointLabels;
			}

			// if realtime, clip point count
			if (bufferSize != 0) 
			{
				// In the 110-point example the visible count becomes 100 and PointsUpdated is set.
				nAddPoints = Math.Min(nAddPoints, bufferSize);
				if (nAddPoints != pointCount) 
				{
					pointCount = nAddPoints;
					dataFlags |= DrawOptions.PointsUpdated;
				}
			}

			chart.AdjustRealTimeBuffer(dataFlags);
		}

		/// <summary>
		/// FromTable is cleared even when OptimizeNoRefresh returns early.
		/// </summary>
		public void CloseData(COD wChannel) 
		{
			dataFlags &= ~DrawOptions.FromTable;
			if ((wChannel & COD.OptimizeNoRefresh) != 0) 
				return;

			DrawOptions uFlags;
			ScaleFlags dwFlagsOld;
			bool bUpdateScale = (wChannel & COD.NoScaleUpdate) == 0;
			bool bRecalc;

			wChannel &= ChannelMask;
			dwFlagsOld = displayInfo.m_dwFlags;
			// Decisions below use this snapshot; the transient flags are cleared now so the next
			// OpenData starts clean.
			uFlags = dataFlags;
			dataFlags &= ~(DrawOptions.AutoPoints | DrawOptions.SeriesUpdated | DrawOptions.PointsUpdated | DrawOptions.PointLabelUseCount | DrawOptions.PointLabelBackwardCalc);

			// AutoMinMax is cleared here, but its earlier value in dwFlagsOld still triggers
			// ApplyAutoScales and a full recalculation below.
			displayInfo.m_dwFlags &= ~ScaleFlags.AutoMinMax;
			// After a real-time overflow, changed counts do not force the scale recalculation.
			bool bNewData = (bufferSize != 0) && (uFlags & DrawOptions.PointLabelSwapDirection) != 0;
			bRecalc = (uFlags & (DrawOptions.SeriesUpdated | DrawOptions.PointsUpdated)) != 0 && !bNewData;
			switch(wChannel) 
			{
				case COD.Values: 
				{
					// With auto points, storage is trimmed to maxPoint, the highest point written
					// plus one as tracked by AdjustSize.
					if ((uFlags & DrawOptions.AutoPoints) != 0)
						ResizeData(seriesCount, maxPoint);
					chart.AdjustRealTimeBuffer(uFlags);
				}
					break;

				case XChannelId:
				case IniChannelId:
				{
					if ((uFlags & DrawOptions.AutoPoints) != 0)
						ResizeData(seriesCount, maxPoint);
				}
					break;
				default: return;
			}

			// check the AutoScaling
			if ((dwFlagsOld & ScaleFlags.AutoMinMax) != 0) 
			{
				chart.m_Axes.ApplyAutoScales(true);
				bUpdateScale = bRecalc = true;
			}
			SetPropFlag wflags = SetPropFlag.Redraw;
			if (bUpdateScale)
				wflags |= SetPropFlag.Scales;
			// need to recalculate positions relative to zero if stacked
			if (chart.m_GlobalAttributes.m_nStacked != Stacked.None || chart.AnySeriesHasOwn(null, MultiFlag.Stacked))
				wflags |= SetPropFlag.InitZero;
			if (bRecalc) 
			{
				wflags |= SetPropFlag.AllScales;
				if ((uFlags & DrawOptions.SeriesUpdated) != 0) 
				{
					wflags |= SetPropFlag.LabelPos | SetPropFlag.BarWidth;
					chart.m_PendingCalc |= PrintOptions.BarsWidthCalculation;
				}
				if ((uFlags & DrawOptions.PointsUpdated) != 0) 
					wflags |= SetPropFlag.LabelPos | SetPropFlag.ClipRect;
			}
			// Extensions and the gallery see the new data before the redraw is scheduled.
			HandleNewData(wChannel);
			chart.OnSetProp(wflags); //schedule recalculation of control
		}
		
		public void ClearData(ClearDataFlag dwMask) 
		{
			// ResetIndexesOnSwap is set even when the mask selects nothing.
			dataFlags |= DrawOptions.ResetIndexesOnSwap;

			if((dwMask & ClearDataFlag.Data) != 0) 
			{
				valueArray.ClearData();
				// Clearing values also zeroes bufferSize, which leaves real-time mode.
				seriesCount = pointCount = storedPoints = bufferSize = 0;
				headOffset = dataOffset = labelOffset = 0;
				dataFlags &= ~(DrawOptions.UseSeriesLabels | DrawOptions.UsePointLabels | DrawOptions.PointLabelSwapDirection);
			}

			if((dwMask & ClearDataFlag.XData) != 0) 
				xArray.ClearData();

			if((dwMask & ClearDataFlag.IniData) != 0) 
				iniArray.ClearData();
		}

		public int GetDataIndex(int nSeries, int nValue) 
		{
			return GetDataIndex(nSeries, nValue, (realTimeStyle & RealTimeStyle.RawOrder) != 0);
		}

		public int GetDataIndexFromOffset(int nSeries, int nValue) 
		{
			return GetDataIndex(nSeries, nValue, false);
		}

		/// <summary>
		/// Storage is series-major: the index is series times storedPoints plus point. In real-time
		/// mode the point is rotated, so storedPoints 100, bufferSize 100 and headOffset 30 give
		/// 200 + (80 + 30) % 100 = 210 for series 2, point 80. RawOrder skips the rotation in the
		/// public overloads, while the FromOffset overloads always rotate in real-time mode.
		/// </summary>
		int GetDataIndex(int nSeries, int nValue, bool bRawOrder) 
		{
			if (bufferSize != 0 && !bRawOrder )
				return storedPoints * nSeries + (nValue + headOffset) % bufferSize;
			return storedPoints * nSeries + nValue;
		}

		public int GetValueIndex(int nValue) 
		{
			return GetValueIndex(nValue, (realTimeStyle & RealTimeStyle.RawOrder) != 0);
		}

		public int GetValueIndexFromOffset(int nValue) 
		{
			return GetValueIndex(nValue, false);
		}

		/// <summary>
		/// Same rotation as GetDataIndex without the series row.
		/// </summary>
		int GetValueIndex(int nValue, bool bRawOrder) 
		{
			if (bufferSize != 0 && !bRawOrder )
				return (nValue + headOffset) % bufferSize;
			return nValue;
		}

		/// <summary>
		/// Turns the point a caller writes into the stored point. In real time with
		/// PointLabelUseCount, maxPoint (the count before the append, set by OpenData) is added
		/// unless the buffer overflowed, so writing point 0 after 40 points stores at 40.
		/// PointLabelBackwardCalc mirrors the point, so 0 becomes 99 in a 100-point buffer, and the
		/// unswapped branch wraps negative results. Outside real time only appendBase is added.
		/// </summary>
		public int GetPointFromIndex(int nPointNow) 
		{
			if (bufferSize != 0) 
			{
				bool bSwapped = ((dataFlags & DrawOptions.PointLabelSwapDirection) != 0);
				if ((dataFlags & DrawOptions.PointLabelUseCount) != 0)
					nPointNow = bSwapped ? nPointNow : nPointNow + maxPoint;
				else if ((dataFlags & DrawOptions.PointLabelBackwardCalc) != 0) 
				{
					if (bSwapped)
						nPointNow = bufferSize - nPointNow - 1;
					else 
					{
						nPointNow = bufferSize - nPointNow - 1;
						if (nPointNow < 0) nPointNow += bufferSize;
					}
				}
				return nPointNow;
			}
			if ((dataFlags & DrawOptions.PointLabelUseCount) != 0) 
				nPointNow += appendBase;
			return nPointNow;
		}

		/// <summary>
		/// Hidden values count as zero; the sum runs over every series at one point.
		/// </summary>
		public double SumAbsByPoint(int nPoint) 
		{
			double dSum=0;
			for (int i=0; i<seriesCount; i++) 
			{
				double d = NoHiddenValue(GetDataIndex(i, nPoint));
				dSum += Math.Abs(d);
			}
			return dSum;
		}

		// if series = -1, get total max over all series
		// else get max over given series
		public double MaxSeriesSum(int series) 
		{
			double sum, dSum;
			int first, last, iPoint, iSeries;
			if(series == -1) 
			{
				first=0;
				last=(seriesCount-1);
			}
			else
				first=last=series;
			dSum=0.0;
			for (iSeries=first; iSeries<=last; iSeries++) 
			{
				sum=0;
				for (iPoint=0; iPoint<pointCount; iPoint++) 
				{
					double d = NoHiddenValue(GetDataIndex(iSeries, iPoint));
					sum += Math.Abs(d);
				}
				dSum = Math.Max(dSum, sum);
			}
			return dSum;
		}

		/// <summary>
		/// Takes a raw array index, not a series and point.
		/// </summary>
		public double NoHiddenValue(int nIndex) 
		{
			if (valueArray[nIndex]!=HiddenValue)return valueArray[nIndex];

			return 0d;
		}

		public bool IsHidden(int n) 
		{
			// A point is hidden when its Y is hidden, or when X data is in use and its X at the
			// same index is hidden.
			return valueArray[n]==HiddenValue || (displayInfo.m_bUseXData && xArray.HasData && xArray[n]==HiddenValue);
		}

		/// <summary>
		/// Called by DataArray before each write; storage grows only outside real-time mode. The
		/// series count becomes index plus one and the point count comes from GetNewPointCount.
		/// With auto points, maxPoint records the highest point plus one so CloseData can trim the
		/// storage.
		/// </summary>
		public void AdjustSize(int nSeries, int nPoints) 
		{
			if (bufferSize == 0) 
			{
				if (nSeries >= seriesCount || nPoints >= pointCount)
					ResizeData(Math.Max(nSeries+1, seriesCount), GetNewPointCount(nPoints));

				if((dataFlags & DrawOptions.AutoPoints) != 0)
					maxPoint = Math.Max(maxPoint, nPoints + 1);
			}
		}

		//sets ranges of new data
		public void FitNewValue(int nSeries, int nPoint, COD nChannel, double dValue) 
		{
			Axis ax;
			// X-channel values widen the primary X axis; every other channel widens the value axis
			// of its series.
			if(nChannel == XChannelId) 
				ax = chart.PrimaryXAxis;
			else 
				ax = chart.GetValueAxis(null, nSeries);
			ax.IncludeValue(dValue);
			if (chart.ActiveConditionalAttributes != null) 
				chart.ActiveConditionalAttributes.ApplyAttributes(nSeries, nPoint);
		}

		public int RealTimeBufferSize 
		{
			get {
				return bufferSize;
			}
			set {
				//clear all data before changing the buffer size
				ClearData(ClearDataFlag.Data | ClearDataFlag.XData | ClearDataFlag.IniData);
				bufferSize = value;
				chart.OnSetProp(SetPropFlag.VolatileProp);
			}
		}

		// fills the pending data and recalculates the axis bounds
		public void ApplyPending(ItemStates eEffect) 
		{
			// Runs when QueuePending has set UpdateAfterData, or while neither UseSeriesLabels nor
			// ResetIndexesOnSwap is set.
			if ((dataFlags & (DrawOptions.UseSeriesLabels | DrawOptions.ResetIndexesOnSwap)) == 0 || (dataFlags & DrawOptions.UpdateAfterData) != 0) 
			{
				dataFlags &= ~DrawOptions.UpdateAfterData;
				GenerateData(pendingSeries, pendingPoints, eEffect | pendingEffects);
				if ((eEffect & ItemStates.RedrawData) != 0)
					dataFlags &= ~(DrawOptions.UsePointLabels);
				chart.WP.ComputeAxisBounds();
				// The pending counts and effects are reset so the next queue starts fresh.
				pendingSeries = pendingPoints = 0;
				pendingEffects = 0;
			}
		}

		public void RequestRefresh(ItemStates eEffect) 
		{
			// Zero counts keep the current pending sizes and only add the effect.
			QueuePending(0, 0, eEffect);
		}

		bool HandleNewData(COD wChannel) 
		{
			bool bHandled = false;
			// Only the chart's main ChartData notifies extensions; other instances, such as those
			// from CloneShell, return false.
			if (this != chart.m_ChartData) 
				return false;

			GlobalAttributes attr = chart.m_GlobalAttributes;

			if(chart.m_Extensions != null) 
			{
				Object[] aParams = new Object[] { wChannel };
				chart.m_Extensions.InvokeExtensionMethod(ChartMode.NewData, default(IDataXMethod), aParams);
			}
			if (attr.m_pGalleryTypeEx != null) 
				bHandled = attr.m_pGalleryTypeEx.ConvertData(attr.m_nGalleryIndex, wChannel);

			return bHandled;
		}

		internal static bool IsHiddenValue(double dValue) 
		{
			return dValue == HiddenValue;
		}

		/// <summary>
		/// With auto points, 23 with block 10 gives max(pointCount, 30); otherwise the point index
		/// plus one, never shrinking below pointCount.
		/// </summary>
		internal int GetNewPointCount(int nNowPoint) 
		{
			if ((dataFlags & DrawOptions.AutoPoints) != 0) 
				return Math.Max(pointCount, (nNowPoint / pointBlock + 1) * pointBlock);

			return Math.Max(nNowPoint + 1, pointCount);
		}

		/// <summary>
		/// Positioning types scale Y from 0 to MaxSeriesSum(-1). Fully stacked charts use 0 to 100,
		/// or 0 to 1 with a percent format, mirrored below zero when minValue is negative.
		/// </summary>
		internal void UpdateAutoScale() 
		{
			displayInfo.m_dwFlags &= ~ScaleFlags.AutoDataScale;
			if (!valueArray.HasData) return;
			int i, j, nTmp;
			double dStackBase, dStackTop;
			if ((displayInfo.m_dwTypeProp & TypeFlags.Positioning) != 0) 
			{
				Axis ax2 = chart.PrimaryYAxis;
				if (!ax2.AutoScale) return;
				ax2.scaleMin = ax2.minValue = 0d;
				ax2.scaleMax = ax2.maxValue = MaxSeriesSum(-1);
				return;
			}

			if (chart.m_GlobalAttributes.m_nStacked == Stacked.Full) 
			{
				Axis ax2 = chart.PrimaryYAxis;
				if (!ax2.AutoScale ) return;
				double dache = ax2.LabelsFormat.Format == AxisFormat.Percent ? 1 : 100;
				double dmin = ax2.minValue < 0d ? -dache : 0d;
				ax2.scaleMin = ax2.minValue = dmin;
				ax2.scaleMax = ax2.maxValue = dache;
				return;
			}

			// Otherwise every visible point is scanned. Stacked series accumulate positive values
			// on a top and negative values on a base and include each running total, so 3, -2, 4
			// include 3, -2 and 7. Other series include the value and its initial value, and X
			// values are included for every visible series.
			chart.m_Axes.ResetAutoScales();

			Axis axX = chart.PrimaryXAxis;
			for(i=0; i<pointCount; i++) 
			{
				dStackBase = dStackTop = 0d;
				for(j=0; j<seriesCount; j++) 
				{
					if (chart.GetSeriesAttributes(j, MultiFlag.DBVisible).Visible) 
					{
						nTmp = GetDataIndex(j, i);
						Axis ax = chart.GetValueAxis(null, j);
						double dy = valueArray[nTmp];
						if (ax.AutoScale && !IsHiddenValue(dy)) 
						{
							if(chart.GetSeriesAttributes(j, MultiFlag.Stacked).Stacked) 
							{//for stacked gallery
								if (dy >= 0d) 
								{
									dStackTop += dy;
									ax.IncludeValue(dStackTop);
								}
								else 
								{
									dStackBase += dy;
									ax.IncludeValue(dStackBase);
								}
							} 
							else 
							{ //all others
								if (dy >= 0d) 
									dStackTop = dy; 
								else 
									dStackBase = dy;
								ax.IncludeValue(dy);
								if (iniArray.HasData) 
									ax.IncludeValue(iniArray[nTmp]);
							}
						}
						if (xArray.HasData) 
							axX.IncludeValue(xArray[nTmp]);
					}

				}//end of row
			}
			displayInfo.m_dwFlags &= ~ScaleFlags.AutoDataScale; //reset autodatascale flag
			chart.m_Axes.ApplyAutoScales(true);
		}

		/// <summary>
		/// The arrays reorder before the counts change because DataArray.ReOrder reads the current
		/// counts from Series and Points. Only channels that already hold data are resized.
		/// </summary>
		internal void ResizeData(int nSeries, int nPoints) 
		{
			bool bReorder = (dataFlags & DrawOptions.FromTable) != 0;
			if (nSeries != seriesCount)
				dataFlags |= DrawOptions.SeriesUpdated;
			if (nPoints != pointCount)
				dataFlags |= DrawOptions.PointsUpdated;
			if (valueArray.HasData)
				valueArray.ReOrder(nSeries, nPoints, bReorder);
			if (xArray.HasData)
				xArray.ReOrder(nSeries, nPoints, bReorder);
			if (iniArray.HasData)
				iniArray.ReOrder(nSeries, nPoints, bReorder);
			storedSeries = seriesCount = nSeries;
			storedPoints = pointCount = nPoints;
		}

		internal void QueuePending(int nSeries, int nPoints, ItemStates eEffect) 
		{
			dataFlags |= DrawOptions.UpdateAfterData;
			//schedule calculations of all series' points
			chart.OnSetProp(SetPropFlag.VolatileProp);
			// Non-positive counts leave earlier requests in place, and effects accumulate across
			// calls.
			if (nSeries > 0)
				pendingSeries = nSeries;
			if (nPoints > 0) 
				pendingPoints = nPoints;
			pendingEffects |= eEffect;
		}

		// loads data from the text source, or else fills the chart with random data
		void GenerateData(int nSeries, int nPoints, ItemStates eEffect) 
		{
			if (textSourcePath != null && textSourcePath.Length > 0) 
			{
				bool bLoaded = false;
				try 
				{
					object oldSource = chart.DataSource;
					chart.DataSource = new TextProvider(textSourcePath);
					chart.DataSource = oldSource;
					bLoaded = true;
				} 
				catch (DirectoryNotFoundException) {}
				catch (FileNotFoundException) {}
				catch (UnauthorizedAccessException) {}
				catch (SecurityException) {}

				if (bLoaded)
					return;
			}

			// Without counts, the current ones are used, or 2 series and 5 points when there are
			// none.
			if (nSeries <= 0)
				nSeries = seriesCount <= 0 ? 2 : seriesCount;
			if (nPoints <= 0)
				nPoints = pointCount <= 0 ? 5 : pointCount;

			Random rnd;
			// When this behavior bit is set, the generator is seeded with 0 so the output repeats.
			if ((chart.m_BehaviorFlags & 0x10000) != 0)
				rnd = new Random(0);
			else
				rnd = new Random();

			double dMin, dMax, dSavedMin, dSavedMax;
			bool bHasScale;
			dSavedMin = dMin = chart.PrimaryYAxis.Min;
			dSavedMax = dMax = chart.PrimaryYAxis.Max;
			// Without a usable Y range, 0 to 100 is used and the axis is left alone afterwards.
			if (((int)chart.PrimaryYAxis.styleFlags & 0x1000) != 0 || dMin == double.MaxValue || dMin == double.MinValue || dMax == double.MaxValue || dMax == double.MinValue) 
			{
				dMax = 100d;
				dMin = 0d;
				bHasScale = false;
			} 
			else 
				bHasScale = true;

			if (dMax < dMin) 
			{
				double dSwap = dMax;
				dMax = dMin;
				dMin = dSwap;
			}

			// The range is trimmed by a tenth at each end and stepped in fifths: 0 to 100 gives
			// bounds 10 and 90, step 20 and half step 10.
			double dRange = dMax - dMin;
			dMax -= dRange / 10d;
			dMin += dRange / 10d;
			double dStep = dRange / 5d;
			double dHalfStep = dStep / 2d;

			GlobalAttributes attr = chart.m_GlobalAttributes;
			IGalleryDesign design = (IGalleryDesign)attr.m_pGalleryType.GetAttr(attr.m_nGalleryIndex, GalleryAttribute.Design, 0, null);
			SeriesBlock[] blocks = null;
			double[] values = null;
			// A gallery design can fix the series and point counts. Series are split into groups,
			// and a count that is not a multiple of the group size is cut to one group.
			if (design != null) 
			{
				int nGroup;
				int nDesiredSeries = design.DesiredSeries;
				if (nDesiredSeries != -1)
					nGroup = nSeries = nDesiredSeries;
				else 
				{
					nGroup = attr.m_pGalleryType.GetNumSeries(attr.m_nGalleryIndex);
					if (nSeries % nGroup != 0)
						nSeries = nGroup;
				}

				int nDesiredPoints = design.DesiredPoints;
				if (nDesiredPoints != -1)
					nPoints = nDesiredPoints;

				dStep = design.SetRange(dMin, dMax);
				int nBlocks = nSeries / nGroup;
				blocks = new SeriesBlock[nBlocks];
				for (int k = 0; k < nBlocks; k++) 
				{
					blocks[k] = new SeriesBlock();
					blocks[k].design = design;
					blocks[k].seriesInGroup = nGroup;
					blocks[k].step = dStep;
				}
				values = new double[nGroup];
			} 
			else if ((eEffect & ItemStates.IfEmpty) != 0 && (dataFlags & DrawOptions.UseSeriesLabels) != 0) 
				return;

			DrawOptions oldFlags = dataFlags;
			// UsePointLabels is set temporarily so OpenData does not reset the Y axis.
			if (bHasScale)
				dataFlags |= DrawOptions.UsePointLabels;

			OpenData(COD.Values, nSeries, nPoints);
			IDataArray data = valueArray;
			double dValue;
			if (blocks == null) 
			{
				// Each series does a random walk, moving up to half a step either way per point
				// and bouncing back one step when it leaves the bounds.
				for (int s = 0; s < nSeries; s++) 
				{
					dValue = rnd.NextDouble() * dRange + dMin;
					for (int p = 0; p < nPoints; p++) 
					{
						dValue += rnd.NextDouble() * dStep - dHalfStep;
						if (dValue < dMin)
							dValue += dStep;
						else if (dValue > dMax)
							dValue -= dStep;
						// Writes go through the DataArray indexer, so AdjustSize and FitNewValue
						// run for each value.
						data[s, p] = dValue;
					}
				}
			} 
			else 
			{
				foreach (SeriesBlock block in blocks) 
				{
					block.startValue = rnd.NextDouble() * dRange + dMin;
					block.halfStep = block.step / 2d;
				}

				for (int p = 0; p < nPoints; p++) 
				{
					int s = 0;
					foreach (SeriesBlock block in blocks) 
					{
						dValue = block.startValue + rnd.NextDouble() * block.step - block.halfStep;
						if (dValue < dMin)
							dValue += block.step;
						else if (dValue > dMax)
							dValue -= block.step;
						// The design fills the group's values from this first value.
						values[0] = dValue;
						if (block.design != null)
							block.design.GetRandomData(values, rnd);
						for (int k = 0; k < block.seriesInGroup; k++, s++)
							data[s, p] = values[k];
					}
				}
			}

			COD closeChannel = COD.Values;
			if ((eEffect & ItemStates.UpdateScale) == 0)
				closeChannel |= COD.NoScaleUpdate;
			CloseData(closeChannel);
			// The temporary flag is dropped, and the saved axis limits are restored unless
			// KeepScale is set.
			if (bHasScale) 
			{
				if ((oldFlags & DrawOptions.UsePointLabels) == 0)
					dataFlags &= ~DrawOptions.UsePointLabels;
				if ((eEffect & ItemStates.KeepScale) == 0) 
				{
					chart.PrimaryYAxis.Min = dSavedMin;
					chart.PrimaryYAxis.Max = dSavedMax;
				}
			}
		}

		/// <summary>
		/// Random-walk state for one group of series produced together by a design.
		/// </summary>
		private class SeriesBlock 
		{
			public double startValue;
			public double step;
			public double halfStep;
			public IGalleryDesign design;
			public int seriesInGroup;
		}
	}
    /// <include file='../Docs/RealTime.doc' path='//Member[@name="RealTimeEx" and @type = "class"]/*'/>
	public class RealTimeSettings 
	{
		ChartData m_Data;
		ChartCore m_Chart;

		internal RealTimeSettings(ChartData data)
		{
			m_Data = data;
			m_Chart = m_Data.chart;
		}

		public int BufferSize 
		{
			get { return m_Data.RealTimeBufferSize; }
			set { m_Data.RealTimeBufferSize = value; }
		}

		/// <include file='../Docs/RealTime.doc' path='//Member[@name="Item"]/*'/>
		public RealTimeStyle Style 
		{
			get 
			{
				return m_Data.realTimeStyle;
			}

			set 
			{
				m_Data.realTimeStyle = value;
				// Changing the style can toggle RawOrder, which changes the index mapping, so the
				// scales are recalculated.
				m_Chart.OnSetProp(SetPropFlag.Scales);
			}
		}

	
		/// <include file='../Docs/RealTime.doc' path='//Member[@name="LoopPosEx"]/*'/>
		public Line LoopPos 
		{
			get 
			{
				// Created on first use and stored on the chart, so later reads return the same
				// line.
				if (m_Chart.m_LoopPosLine == null)
					m_Chart.m_LoopPosLine = new Line(m_Chart.WP, ElementColor.ConstLines_Def);
				return m_Chart.m_LoopPosLine;
			}
		}
	}
}
