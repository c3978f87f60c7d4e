using System;
using System.Globalization;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	// steps of a number axis: multiples of a nice step (1, 2 or 5 times a power of ten), or the axis's own step
	internal class LinearScaler : AxisScaleBase, IValueCalculator
	{
		// the part of the range the data may leave empty before the scale stops at zero
		private const double ZeroThreshold = 1.0 / 6;

		public LinearScaler( IAxisBase axis, ScaleInfoBase scaleInfo, IDataArrayEx data ) : base( axis, scaleInfo, data )
		{
			stepSize = 1;
		}

		/// <summary>
		/// The smallest nice step (1, 2 or 5 times a power of ten) that cuts the span into at most maxSteps steps.
		/// </summary>
		internal static double NiceStep( double span, int maxSteps )
		{
			span = Math.Abs( span );
			if( span == 0 || double.IsNaN( span ) || double.IsInfinity( span ) )
				return 1;
			double raw = span / Math.Max( 1, maxSteps );
			double magnitude = Math.Pow( 10, Math.Floor( Math.Log10( raw ) ) );
			double mantissa = raw / magnitude;
			double nice;
			if( mantissa <= 1 + 1e-9 )
				nice = 1;
			else if( mantissa <= 2 + 1e-9 )
				nice = 2;
			else if( mantissa <= 5 + 1e-9 )
				nice = 5;
			else
				nice = 10;
			return nice * magnitude;
		}

		/// <summary>
		/// A multiple of the step, without the binary noise of the multiplication.
		/// </summary>
		internal static double Snap( double value, double step )
		{
			if( step == 0 || double.IsNaN( step ) || double.IsInfinity( step ) )
				return value;
			int digits = 2 - (int)Math.Floor( Math.Log10( Math.Abs( step ) ) );
			if( digits > 15 )
				return value;
			return Math.Round( value, Math.Max( 0, digits ) );
		}

		// IValueCalculator

		/// <summary>
		/// Widens [min, max] to multiples of the step; a range that stays on one side of zero, not far from it, starts at zero.
		/// </summary>
		public virtual void Normalize( ref double min, ref double max )
		{
			if( max < min )
			{
				double d = min; min = max; max = d;
			}
			if( min == max )
			{
				if( min == 0 )
					max = 1;
				else if( min > 0 )
					min = 0;
				else
					max = 0;
			}
			else if( min > 0 && (max - min) / max > ZeroThreshold )
				min = 0;
			else if( max < 0 && (max - min) / -min > ZeroThreshold )
				max = 0;

			double step = axis.StepBase > 0 ? axis.StepBase : NiceStep( max - min, 10 );
			min = Snap( step * RenderHelpers.FloorWithTolerance( min / step ), step );
			max = Snap( step * RenderHelpers.CeilingWithTolerance( max / step ), step );
			if( max <= min )
				max = min + step;
			stepSize = step;
		}

		/// <summary>
		/// The number of steps from start to end.
		/// </summary>
		public double Interpolate( double start, double end )
		{
			if( stepSize == 0 )
				return 0;
			return (end - start) / stepSize;
		}

		/// <summary>
		/// The distance from value to the next tick (bForward) or back to the previous one, the ticks being start plus
		/// multiples of factor (of the current step when factor is 0); changed tells that the step became factor.
		/// </summary>
		public virtual double ComputeStep( bool bForward, double value, double start, double factor, ref bool changed )
		{
			if( factor != 0 && Math.Abs( factor ) != Math.Abs( stepSize ) )
			{
				stepSize = Math.Abs( factor ) * (stepSize < 0 ? -1 : 1);
				changed = true;
			}
			double step = Math.Abs( stepSize );
			if( step == 0 )
				return 0;
			double k = (value - start) / step;
			if( bForward )
				return Math.Max( 0, Snap( start + RenderHelpers.CeilingWithTolerance( k ) * step - value, step ) );
			return Math.Max( 0, Snap( value - (start + RenderHelpers.FloorWithTolerance( k ) * step), step ) );
		}

		/// <summary>
		/// The next signed increment from the tick at result, offset being the distance gone so far (0 starts again) and
		/// limit the whole distance. When the steps follow the data, the increment counts points and result becomes
		/// the data value reached. bFirst: the tick gets a label; bSecond: it is still inside the limit.
		/// </summary>
		public virtual double ComputeRange( double offset, double limit, out bool bFirst, out bool bSecond, ref double result )
		{
			if( offset == 0.0 )
				ResetDataPosition();
			bFirst = true;
			if( DataDriven )
			{
				double value = result;
				double points = CountDataSteps( false, Math.Abs( stepSize ), ref value );
				result = value;
				bSecond = Math.Abs( offset ) + points <= Math.Abs( limit );
				return points;
			}
			bSecond = Math.Abs( offset + stepSize ) <= Math.Abs( limit ) + Math.Abs( stepSize ) * 1e-9;
			return stepSize;
		}

		/// <summary>
		/// The label of a value.
		/// </summary>
		public virtual string FormatValue( double value, IValueFormat format )
		{
			if( format == null )
				return value.ToString( CultureInfo.InvariantCulture );
			return format.FormatNumber( value );
		}
	}
}
