using System;
using System.Globalization;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	// steps of a date axis (OLE automation dates): seconds, minutes, hours, days, months or years, on calendar boundaries
	internal class TimeScaler : AxisScaleBase, IValueCalculator
	{
		private enum Unit
		{
			Second,
			Minute,
			Hour,
			Day,
			Month,
			Year
		}

		private struct TimeStep
		{
			internal Unit unit;
			internal double count;

			internal TimeStep(Unit unit, double count)
			{
				this.unit = unit;
				this.count = count;
			}

			// the length in days (an average one for months and years)
			internal double Days
			{
				get
				{
					switch (unit)
					{
						case Unit.Second: return count / 86400;
						case Unit.Minute: return count / 1440;
						case Unit.Hour: return count / 24;
						case Unit.Month: return count * 30.4375;
						case Unit.Year: return count * 365.25;
						default: return count;
					}
				}
			}
		}

		private static readonly TimeStep[] NiceSteps = {
			new TimeStep(Unit.Second, 1), new TimeStep(Unit.Second, 5), new TimeStep(Unit.Second, 15), new TimeStep(Unit.Second, 30),
			new TimeStep(Unit.Minute, 1), new TimeStep(Unit.Minute, 5), new TimeStep(Unit.Minute, 15), new TimeStep(Unit.Minute, 30),
			new TimeStep(Unit.Hour, 1), new TimeStep(Unit.Hour, 3), new TimeStep(Unit.Hour, 6), new TimeStep(Unit.Hour, 12),
			new TimeStep(Unit.Day, 1), new TimeStep(Unit.Day, 2), new TimeStep(Unit.Day, 7), new TimeStep(Unit.Day, 14),
			new TimeStep(Unit.Month, 1), new TimeStep(Unit.Month, 2), new TimeStep(Unit.Month, 3), new TimeStep(Unit.Month, 6),
			new TimeStep(Unit.Year, 1), new TimeStep(Unit.Year, 2), new TimeStep(Unit.Year, 5), new TimeStep(Unit.Year, 10)
		};

		private TimeStep current;

		public TimeScaler(IAxisBase axis, ScaleInfoBase scaleInfo, IDataArrayEx data) : base(axis, scaleInfo, data)
		{
			SetStep(new TimeStep(Unit.Day, 1));
		}

		private void SetStep(TimeStep step)
		{
			current = step;
			stepSize = step.Days;
		}

		/// <summary>
		/// Picks the smallest calendar step that cuts the span (in days) into at most maxSteps steps; returns its length in days.
		/// </summary>
		internal double NiceStep(double span, int maxSteps)
		{
			span = Math.Abs(span);
			maxSteps = Math.Max(1, maxSteps);
			foreach (TimeStep step in NiceSteps)
			{
				if (span / step.Days <= maxSteps + 1e-9)
				{
					SetStep(step);
					return stepSize;
				}
			}
			double years = LinearScaler.NiceStep(span / 365.25, maxSteps);
			SetStep(new TimeStep(Unit.Year, Math.Max(1, Math.Round(years))));
			return stepSize;
		}

		// the step boundary at or before the date
		private double Floor(double value)
		{
			if (current.unit == Unit.Day)
			{
				double day = Math.Floor(value + 1e-9);
				if (current.count < 1)
					day += Math.Floor((value - day) / current.count + 1e-9) * current.count;
				return day;
			}
			DateTime dt = RenderHelpers.OADateToDate(value);
			int n = Math.Max(1, (int)current.count);
			switch (current.unit)
			{
				case Unit.Second:
					dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second - dt.Second % n);
					break;
				case Unit.Minute:
					dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute - dt.Minute % n, 0);
					break;
				case Unit.Hour:
					dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour - dt.Hour % n, 0, 0);
					break;
				case Unit.Month:
					dt = new DateTime(dt.Year, (dt.Month - 1) - (dt.Month - 1) % n + 1, 1);
					break;
				default:
					dt = new DateTime(Math.Max(1, dt.Year - dt.Year % n), 1, 1);
					break;
			}
			return RenderHelpers.DateToOADate(dt);
		}

		// the date one step later
		private double Add(double value)
		{
			if (current.unit == Unit.Day)
				return value + current.count;
			DateTime dt = RenderHelpers.OADateToDate(value);
			int n = Math.Max(1, (int)current.count);
			switch (current.unit)
			{
				case Unit.Second: dt = dt.AddSeconds(n); break;
				case Unit.Minute: dt = dt.AddMinutes(n); break;
				case Unit.Hour: dt = dt.AddHours(n); break;
				case Unit.Month: dt = dt.AddMonths(n); break;
				default: dt = dt.AddYears(n); break;
			}
			return RenderHelpers.DateToOADate(dt);
		}

		// the step boundary at or after the date
		private double Ceiling(double value)
		{
			double floor = Floor(value);
			return (value - floor > 1e-9) ? Add(floor) : floor;
		}

		// IValueCalculator

		/// <summary>
		/// Widens [min, max] to step boundaries (the axis's step in days, or a calendar step for about ten steps).
		/// </summary>
		public void Normalize(ref double min, ref double max)
		{
			if (max < min)
			{
				double d = min; min = max; max = d;
			}
			if (max - min < 1e-9)
			{
				min = Math.Floor(min);
				max = min + 1;
			}
			if (axis.StepBase > 0)
				SetStep(new TimeStep(Unit.Day, axis.StepBase));
			else
				NiceStep(max - min, 10);
			min = Floor(min);
			max = Ceiling(max);
			if (max <= min)
				max = Add(min);
		}

		/// <summary>
		/// The number of steps from start to end.
		/// </summary>
		public double Interpolate(double start, double end)
		{
			return stepSize == 0 ? 0 : (end - start) / stepSize;
		}

		/// <summary>
		/// The distance in days from value to the next step boundary (bForward) or back to the previous one;
		/// a factor other than the current step (in days) picks the calendar step nearest to it.
		/// </summary>
		public double ComputeStep(bool bForward, double value, double start, double factor, ref bool changed)
		{
			if (factor != 0 && Math.Abs(Math.Abs(factor) - stepSize) > 1e-9)
			{
				TimeStep best = new TimeStep(Unit.Day, Math.Abs(factor));
				foreach (TimeStep step in NiceSteps)
				{
					if (Math.Abs(step.Days - Math.Abs(factor)) < Math.Abs(factor) * 0.05)
					{
						best = step;
						break;
					}
				}
				SetStep(best);
				changed = true;
			}
			if (bForward)
				return Ceiling(value) - value;
			return value - Floor(value);
		}

		/// <summary>
		/// The next increment (days) from the date in result, offset being the distance gone so far (0 starts again) and
		/// limit the whole distance. When the steps follow the data, it counts points and result becomes the date reached.
		/// </summary>
		public double ComputeRange(double offset, double limit, out bool bFirst, out bool bSecond, ref double result)
		{
			if (offset == 0.0)
				ResetDataPosition();
			bFirst = true;
			if (DataDriven)
			{
				double value = result;
				double points = CountDataSteps(false, stepSize, ref value);
				result = value;
				bSecond = Math.Abs(offset) + points <= Math.Abs(limit);
				return points;
			}
			double increment = Add(result) - result;
			bSecond = Math.Abs(offset) + increment <= Math.Abs(limit) + 1e-9;
			return increment;
		}

		/// <summary>
		/// The label of a date (or of a number, when the format is not a date one).
		/// </summary>
		public string FormatValue(double value, IValueFormat format)
		{
			if (format == null)
				return RenderHelpers.OADateToDate(value).ToString(CultureInfo.InvariantCulture);
			return format.FormatNumber(value);
		}
	}
}
