namespace SysaVo.ChartFX.Internet.Server
{
	public enum DataType
	{
		Auto = 0,	// DataSourceSettings keeps the detected type where the user's is 0

		Value = 1,

		Label = 2,

		X = 3,

		Z = 4,

		KeyLabel = 5,

		Series = 6,

		Point = 7,

		NoService = 8
	}
}
