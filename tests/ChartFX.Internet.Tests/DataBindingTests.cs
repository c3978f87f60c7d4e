using System;
using System.Data;
using System.IO;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	// a data source bound to the chart becomes series, labels and X values
	public class DataBindingTests
	{
		/// <summary>
		/// the string column gives the point labels; the double and the int column each give a
		/// series
		/// </summary>
		static DataTable SalesTable()
		{
			DataTable table = new DataTable("Sales");
			table.Columns.Add("Month", typeof(string));
			table.Columns.Add("Sales", typeof(double));
			table.Columns.Add("Costs", typeof(int));
			table.Rows.Add("Jan", 10.5, 4);
			table.Rows.Add("Feb", 20.0, 7);
			table.Rows.Add("Mar", 15.25, 9);
			return table;
		}

		// the table's three rows as the chart holds them: 2 series, month labels, the values
		static void AssertSales(Chart chart)
		{
			ChartData data = chart.m_VisualData;
			Assert.Equal(2, data.Series);
			Assert.Equal(3, data.Points);
			Assert.Equal(new[] { "Jan", "Feb", "Mar" }, new[] { chart.AxisX.Label[0], chart.AxisX.Label[1], chart.AxisX.Label[2] });
			Assert.Equal(new double[] { 10.5, 20, 15.25 }, new[] { chart.Values[0, 0], chart.Values[0, 1], chart.Values[0, 2] });
			Assert.Equal(new double[] { 4, 7, 9 }, new[] { chart.Values[1, 0], chart.Values[1, 1], chart.Values[1, 2] });
		}

		[Fact]
		public void ATableWithAStringColumnGivesTwoSeriesMonthLabelsAndTheValues()
		{
			Chart chart = new Chart();
			chart.DataSource = SalesTable();
			chart.DataBind();

			AssertSales(chart);
			Assert.Equal("Sales", chart.SeriesLegend[0]);
			Assert.Equal("Costs", chart.SeriesLegend[1]);
		}

		[Fact]
		public void DataViewDataSetDataReaderAndCsvTextAreBound()
		{
			// a view: its rows in the view's order
			DataView view = new DataView(SalesTable());
			// sorted by Sales down: 20, 15.25, 10.5 gives Feb, Mar, Jan, and the costs follow
			// their rows, so the last point's cost is 4
			view.Sort = "Sales DESC";
			Chart chart = new Chart();
			chart.DataSource = view;
			chart.DataBind();
			Assert.Equal(new[] { "Feb", "Mar", "Jan" }, new[] { chart.AxisX.Label[0], chart.AxisX.Label[1], chart.AxisX.Label[2] });
			Assert.Equal(20, chart.Values[0, 0]);
			Assert.Equal(4, chart.Values[1, 2]);

			// a data set: its first table, bound by DataBind
			DataSet set = new DataSet();
			set.Tables.Add(SalesTable());
			// the second table is not read
			set.Tables.Add(new DataTable("Other"));
			chart = new Chart();
			chart.DataSource = set;
			chart.DataBind();
			AssertSales(chart);

			// a data reader, read once (DataBind after setting it does not read it again)
			chart = new Chart();
			// a data reader reads forward only, so it can be read once
			chart.DataSource = SalesTable().CreateDataReader();
			chart.DataBind();
			AssertSales(chart);

			// CSV text, a header row and a label column
			chart = new Chart();
			// no DataBind here: setting the text as data source already reads it; the empty first
			// header cell marks the label column
			chart.DataSource = new TextProvider(new StringReader(",Sales,Costs\nJan,10.5,4\nFeb,20,7\nMar,15.25,9\n"));
			AssertSales(chart);
		}

		// a gallery of the page's own that is told of each channel of data closed
		class ChannelsGallery : IGalleryType, IGalleryTypeEx
		{
			public System.Collections.Generic.List<COD> Closed = new System.Collections.Generic.List<COD>();
			/// <summary>
			/// records each channel closed; false is returned for every channel
			/// </summary>
			public bool ConvertData(int index, COD channel) { Closed.Add(channel); return false; }
			public void Reset() { }
			public int GetNumSeries(int index) { return 0; }
			public GalleryProp GetProperties(int index) { return GalleryProp.None; }
			public object GetAttr(int index, GalleryAttribute attr, int n, PaintMarkBase pm) { return null; }
			public void Paint(int index, PaintMarkBase pm, out int nextSeries, out int nextPoint) { nextSeries = 0; nextPoint = 1; }
		}

		[Fact]
		public void TheFirstValueColumnIsXAndAZColumnIsClosedLikeTheOthers()
		{
			// First2ValuesXY: the first number column is the X of every series, the others are the series
			DataTable table = new DataTable();
			table.Columns.Add("X", typeof(double));
			table.Columns.Add("A", typeof(double));
			table.Columns.Add("B", typeof(double));
			table.Rows.Add(1.5, 10.0, 20.0);
			table.Rows.Add(2.5, 11.0, 21.0);
			Chart chart = new Chart();
			// set before the data source, so the style is in place when the table is read
			chart.DataSourceSettings.DataStyle = DataStyle.First2ValuesXY;
			chart.DataSource = table;
			Assert.Equal(2, chart.m_VisualData.Series);
			// point 1 is the row (2.5, 11, 21): A gives 11 and B 21, and both series take 2.5 as X
			Assert.Equal(new double[] { 11, 21, 2.5, 2.5 }, new[] { chart.Values[0, 1], chart.Values[1, 1], chart.XValues[0, 1], chart.XValues[1, 1] });

			// a column typed Z fills the initial values, and its channel is closed as the values' is
			ChannelsGallery gallery = new ChannelsGallery();
			chart = new Chart();
			chart.GalleryObj = gallery;
			// column 0 is typed Z; row 1's value in it, 2.5, is the initial value of point 1
			chart.DataSourceSettings.DataType[0] = DataType.Z;
			chart.DataSource = table;
			Assert.Equal(2.5, chart.IniValues[0, 1]);
			// the values' channel is closed first, then the Z values'
			Assert.Equal(new[] { COD.VALUES, COD.ZVALUES }, gallery.Closed.ToArray());
		}

		[Fact]
		public void ColumnTypesNullsAndAResetTableFollowTheSettings()
		{
			// a column typed NoService is left out; an empty cell is a hidden value
			DataTable table = SalesTable();
			table.Rows[1]["Sales"] = DBNull.Value;
			Chart chart = new Chart();
			// column 2 is Costs, so only Sales is left as a series
			chart.DataSourceSettings.DataType[2] = DataType.NoService;
			chart.DataSource = table;
			Assert.Equal(1, chart.m_VisualData.Series);
			// the empty Feb cell becomes the hidden value
			Assert.Equal(ChartData.HiddenValue, chart.Values[0, 1]);
			Assert.Equal("Sales", chart.SeriesLegend[0]);

			// the table emptied and filled again is read again before the next picture
			table.Rows.Clear();
			table.Rows.Add("Apr", 1.0, 2);
			// painting reads the changed table again: one row, labelled Apr
			chart.PaintImage(new System.Drawing.Size(300, 200)).Dispose();
			Assert.Equal(1, chart.m_VisualData.Points);
			Assert.Equal("Apr", chart.AxisX.Label[0]);
			Assert.Equal(1, chart.Values[0, 0]);
		}
	}
}
