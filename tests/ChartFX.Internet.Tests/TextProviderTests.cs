/*
 * A TextProvider reads comma-separated text as a data source, taking its first row as column names
 * and giving each column a type. The tests read its columns and rows directly, and through a
 * chart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

namespace ChartFX.Internet.Tests
{
	public class TextProviderTests
	{
		[Fact]
		public void CsvWithLabelColumnAndHeaderRowGivesNamesTypesAndRows()
		{
			// The header's empty first cell becomes the column "Legend". The quoted "Feb, late"
			// stays one cell with its comma, and -7 reads as a double.
			IDataProvider provider = new TextProvider(new StringReader(",Sales,Costs\nJan,10.5,5\n\"Feb, late\",20,-7\n"));

			PropertyDescriptorCollection columns = provider.GetItemProperties();
			Assert.Equal(new[] { "Legend", "Sales", "Costs" }, new[] { columns[0].Name, columns[1].Name, columns[2].Name });
			Assert.Equal(new[] { typeof(string), typeof(double), typeof(double) }, new[] { columns[0].PropertyType, columns[1].PropertyType, columns[2].PropertyType });
			Assert.NotEqual(0, (int)(provider.Flags & DataProviderFlags.FirstRowAsNames));

			List<object[]> rows = new List<object[]>();
			while (provider.MoveNext())
			{
				object row = provider.Current;
				rows.Add(new[] { columns[0].GetValue(row), columns[1].GetValue(row), columns[2].GetValue(row) });
			}
			Assert.Equal(2, rows.Count);
			Assert.Equal(new object[] { "Jan", 10.5, 5.0 }, rows[0]);
			Assert.Equal(new object[] { "Feb, late", 20.0, -7.0 }, rows[1]);
		}

		[Fact]
		public void AFileOfHeadersAloneGivesAnEmptyChart()
		{
			Chart chart = new Chart();
			chart.DataSource = new TextProvider(new StringReader("Sales,Costs\n"));
			// With only the header row, no data rows remain, so the chart has zero points.
			Assert.Equal(0, chart.m_VisualData.Points);
		}
	}
}
