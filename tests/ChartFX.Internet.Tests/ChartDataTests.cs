/*
 * Checks that values, X values and initial values written through the chart's indexers while their
 * channels are open reach the chart's visual data once the channels are closed. Each test opens
 * channels with a series and point count, writes, closes, and then reads back through m_VisualData
 * or the chart's own indexers. A point count of -1 lets the points be counted at close, and adding
 * Append puts the new points after the old ones. Hidden values, legends, labels and ClearData are
 * checked the same way.
 */
using System;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// data put in by code through the chart
	public class ChartDataTests
	{
		/// <summary>
		/// Two series of three points: value 10*s+p, X value p/2 and initial value -p, so series 1
		/// point 2 holds 12, 1 and -2.
		/// </summary>
		static Chart ChartWithData()
		{
			Chart chart = new Chart();
			chart.OpenData(COD.Values, 2, 3);
			chart.OpenData(COD.XVALUES, 2, 3);
			chart.OpenData(COD.ZVALUES, 2, 3);	// the initial values
			for (int s = 0; s < 2; s++)
			{
				for (int p = 0; p < 3; p++)
				{
					chart.Values[s, p] = 10 * s + p;
					// Dividing by 2.0 keeps the half: p = 1 gives 0.5, where integer division
					// would give 0.
					chart.XValues[s, p] = p / 2.0;
					chart.IniValues[s, p] = -p;
				}
			}
			chart.CloseData(COD.ZVALUES);
			chart.CloseData(COD.XVALUES);
			chart.CloseData(COD.Values);
			return chart;
		}

		[Fact]
		public void ValuesXValuesAndInitialValuesComeBackThroughTheChartsData()
		{
			Chart chart = ChartWithData();
			ChartData data = chart.m_VisualData;

			Assert.Equal(2, data.Series);
			Assert.Equal(3, data.Points);
			// Traced from ChartWithData: 10*1+2 = 12, 2/2.0 = 1 and -2; the chart's indexers below
			// give the same numbers, such as 10*1+0 = 10.
			Assert.Equal(12, data.Values[1, 2]);
			Assert.Equal(1, data.XValues[1, 2]);
			Assert.Equal(-2, data.IniValues[1, 2]);
			Assert.Equal(10, chart.Values[1, 0]);
			Assert.Equal(0.5, chart.XValues[0, 1]);
			Assert.Equal(-1, chart.IniValues[0, 1]);
		}

		[Fact]
		public void PointsWrittenWithoutACountAreCountedWhenTheDataIsClosed()
		{
			Chart chart = new Chart();
			// No point count is given, so writing indices 0 to 12 makes the count 13 when the
			// channel closes.
			chart.OpenData(COD.Values, 1, -1);
			for (int p = 0; p < 13; p++)
				chart.Values[0, p] = p;
			chart.CloseData(COD.Values);

			Assert.Equal(13, chart.m_VisualData.Points);
			Assert.Equal(12, chart.m_VisualData.Values[0, 12]);
		}

		[Fact]
		public void PointsAppendedWithoutACountFollowTheOldOnes()
		{
			Chart chart = new Chart();
			chart.OpenData(COD.Values, 1, 2);
			chart.Values[0, 0] = 1;
			chart.Values[0, 1] = 2;
			chart.CloseData(COD.Values);
			// With Append and -1, indices 0 and 1 of this block become points 2 and 3 after the
			// two kept points, so the count becomes 4.
			chart.OpenData(COD.Values | COD.Append, 1, -1);
			chart.Values[0, 0] = 3;
			chart.Values[0, 1] = 4;
			chart.CloseData(COD.Values);

			Assert.Equal(4, chart.m_VisualData.Points);
			Assert.Equal(new double[] { 1, 2, 3, 4 }, new[] { chart.Values[0, 0], chart.Values[0, 1], chart.Values[0, 2], chart.Values[0, 3] });
		}

		[Fact]
		public void HiddenValuesStayHidden()
		{
			Chart chart = new Chart();
			// Point 2 is never written and still reads as hidden, as is point 1, which is set to
			// HiddenValue.
			chart.OpenData(COD.Values | COD.ALLOCHIDDEN, 1, 4);
			chart.Values[0, 0] = 1;
			chart.Values[0, 1] = ChartData.HiddenValue;
			chart.Values[0, 3] = 3;
			chart.CloseData(COD.Values);
			ChartData data = chart.m_VisualData;

			Assert.True(data.IsHidden(data.GetDataIndex(0, 1)));
			Assert.True(data.IsHidden(data.GetDataIndex(0, 2)));	// never written
			Assert.False(data.IsHidden(data.GetDataIndex(0, 3)));
			// 1 + 3 = 4: the hidden point 1 and the unwritten point 2 add nothing to the sum.
			Assert.Equal(4, data.MaxSeriesSum(0));
		}

		[Fact]
		public void SeriesLegendsAndPointLabelsAreKept()
		{
			Chart chart = new Chart();
			// Legends and a label are set before any data is opened, and they are still there
			// after CloseData.
			chart.SeriesLegend[0] = "North";
			chart.SeriesLegend[1] = "South";
			chart.AxisX.Label[2] = "Mar";
			chart.OpenData(COD.Values, 2, 3);
			chart.Values[1, 2] = 5;
			chart.CloseData(COD.Values);

			Assert.Equal("North", chart.ExistingSeriesLegend[0]);
			Assert.Equal("South", chart.ExistingSeriesLegend[1]);
			Assert.Equal("Mar", chart.Legend[2]);
			// Point 0 was given no label, so its legend is null.
			Assert.Null(chart.Legend[0]);
		}

		[Fact]
		public void ClearDataEmptiesTheDataAndTheCounts()
		{
			Chart chart = ChartWithData();
			// XData clears only the X values and leaves the values in place.
			chart.ClearData(ClearDataFlag.XData);
			Assert.False(chart.m_VisualData.XValues.HasData);
			Assert.True(chart.m_VisualData.Values.HasData);

			// ALL_AXES also sets the series and point counts to zero, so even index 0,0 is out of
			// range afterwards.
			chart.ClearData(ClearDataFlag.ALL_AXES);
			ChartData data = chart.m_VisualData;
			Assert.Equal(0, data.Series);
			Assert.Equal(0, data.Points);
			Assert.False(data.Values.HasData);
			Assert.False(data.IniValues.HasData);
			Assert.Throws<ArgumentOutOfRangeException>(() => chart.Values[0, 0]);
		}
	}
}
