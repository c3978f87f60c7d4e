namespace SysaVo.ChartFX.Base
{
	public enum AxisFormat
	{
		Number = 0,

		General = 0,	// == Number: a new ValueFormat starts at 0 and DataSourceSettings tests LabelsFormat.Format == General

		GroupedNumber = 1,

		Currency = 2,

		Scientific = 3,

		Percent = 4,

		Date = 5,	// every format from here on is a date (ValueFormat tests formatKind >= Date)

		DateTimeFirst = 5,	// == Date: DataSourceSettings tests >= DateTimeFirst and assigns it to date columns

		LongDate = 6,

		FullTime = 7,

		FullDateTime = 8
	}
}
