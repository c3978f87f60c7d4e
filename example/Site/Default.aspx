<%@ Page Language="C#" %>
<%@ Import Namespace="SysaVo.ChartFX.Base" %>
<%@ Register TagPrefix="chartfx" Namespace="SysaVo.ChartFX.Internet.Server" Assembly="ChartFX.Internet" %>
<script runat="server">
	static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun" };
	static readonly double[,] Sales = { { 12, 19, 15, 24, 30, 27 }, { 8, 11, 14, 12, 17, 21 } };

	void Fill(Chart chart, Gallery gallery)
	{
		chart.Gallery = gallery;
		chart.OpenData(COD.Values, 2, Months.Length);
		for (int s = 0; s < 2; s++)
			for (int p = 0; p < Months.Length; p++)
				chart.Values[s, p] = Sales[s, p];
		chart.CloseData(COD.Values);
		for (int p = 0; p < Months.Length; p++)
			chart.AxisX.Label[p] = Months[p];
		chart.SeriesLegend[0] = "North";
		chart.SeriesLegend[1] = "South";
	}

	void Page_Load(object sender, EventArgs e)
	{
		Fill(LineChart, Gallery.Lines);
		Fill(BarChart, Gallery.Bar);
	}
</script>
<html>
<head><title>ChartFX.Internet example</title></head>
<body>
	<form id="Form1" runat="server">
		<h3>Sales by month, as lines</h3>
		<chartfx:Chart id="LineChart" runat="server" Width="480" Height="300" />
		<h3>The same, as bars</h3>
		<chartfx:Chart id="BarChart" runat="server" Width="480" Height="300" />
	</form>
</body>
</html>
