/*
 * Chooses and drives the calculators that step along an axis. ScaleFactory prefers custom steps,
 * then a time scaler for date labels whose date mode reports zero, else a linear one, and gives
 * the X data array only to an X axis. AxisScaleBase makes stepping follow real data:
 * AdvanceToValidData places a cursor, CountDataSteps moves it forward, and GetDataAdjustedValue
 * reports where it stopped.
 */
using System;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	// creates the scale calculator matching an axis
	internal class ScaleFactory
	{
		public static IValueCalculator Create( AxisBase axis )
		{
			if( axis.customSteps != null )
				return new CustomStepScale( axis );

			IDataArrayEx data = axis.IsXAxis() ? axis.display.ChartControl.m_VisualData.xArray : null;
			if( axis.LabelsFormat.Format >= AxisFormat.Date )
			{
				int n;
				axis.GetDateMode( out n );
				if( n == 0 )
					return new TimeScaler( axis, axis.display, data );
			}
			return new LinearScaler( axis, axis.display, data );
		}
	}

	// acting according to requirements of a specified axis
	internal abstract class AxisScaleBase
	{
		protected double stepSize;
		protected IAxisBase axis;
		private IDataArrayEx dataArray;
		private double lastDataValue;
		private int dataIndex;
		private double currentDataValue;
		private SysaVo.ChartFX.Base.ScaleInfoBase scaleInfo;
		private bool dataDriven;
		protected bool useDataSteps;

		public AxisScaleBase( IAxisBase axis, ScaleInfoBase scaleInfo, IDataArrayEx dataReference )
		{
			this.dataArray = dataReference;
			this.axis = axis;
			this.scaleInfo = scaleInfo;
			ResetDataPosition();
		}

		/// <summary>
		/// Moves the cursor one step on, skipping hidden values, and returns the points passed;
		/// without data, or past the last point, it returns the plain step.
		/// </summary>
		protected double CountDataSteps( bool excludeLast, double step, ref double startValue )
		{
			if( !dataDriven )
				return step;

			int ni = dataArray.DataObj.Points;
			if( dataIndex >= ni )
			{
				lastDataValue = startValue = currentDataValue;
				return step;
			}

			double lastValidValue = currentDataValue;
			int i = 0;
			startValue = currentDataValue;

			currentDataValue += step;

			bool bAlreadyMoved = false;
			double nextValue;
			do
			{
				nextValue = ((IDataArray)dataArray)[0,dataIndex+i];
				if( !ChartData.IsHiddenValue( nextValue ) )
				{
					lastValidValue = nextValue;
					// loop until we are at or above the data value
					if( lastValidValue > currentDataValue )
					{
						// Jumps the target ahead by whole steps; adding 0.5 before the floor
						// helper rounds the jump to the nearest count.
						if( i == 0 )
							// jump to the next step
							currentDataValue += ( this.stepSize * RenderHelpers.FloorWithTolerance( (lastValidValue - currentDataValue) / this.stepSize + 0.5 ) );
						else
						{
							bAlreadyMoved = true;
							break;
						}
					}
				}
				++i;
			} while( dataIndex + i < ni );

			// getting to final data value
			if( !bAlreadyMoved )
            {			
				// A gap over a millionth of a step adds the last point to the returned count; a
				// smaller one only moves the cursor past it.
				if( Math.Abs( lastValidValue - currentDataValue ) > stepSize / ( 1000 * 1000 ) )
					++i;
				else
					++dataIndex;
				currentDataValue = lastValidValue;
				
			}
			dataIndex += i;

			lastDataValue = this.currentDataValue;
			return excludeLast ? i-1 : i;
		}

		protected void ResetDataPosition()
		{
			this.dataIndex = 0;
			// Data driving needs a data array that holds data, and is off when the scale info uses
			// X data.
			this.dataDriven = this.dataArray != null && this.dataArray.HasData && !this.scaleInfo.m_bUseXData;
		}

		/// <summary>
		/// Seeks index lValue minus max, then the first visible value from there; if all remaining
		/// values are hidden, data driving stops with a step of 1 and the axis minimum is returned.
		/// </summary>
		protected double AdvanceToValidData( double lValue, double max )
		{
			if( this.dataDriven )
			{
				int ni = dataArray.DataObj.Points;

				// data driven calculations : get array index
				dataIndex = (int)(lValue - max);

				this.currentDataValue = ((IDataArray)this.dataArray)[0,dataIndex];

				while( ChartData.IsHiddenValue( currentDataValue ) )
				{
					if( ++dataIndex >= ni)
					{
						this.dataDriven = false;
						this.stepSize = 1;
						return axis.Min;
					}
					currentDataValue = ((IDataArray)this.dataArray)[0,dataIndex];
				}

				return currentDataValue;
			}
			return lValue;
		}

		/// <summary>
		/// Data-driven scales report where CountDataSteps stopped instead of the given value.
		/// </summary>
		protected double GetDataAdjustedValue( double lValue )
		{
			if( !this.dataDriven )
				return lValue;

			return this.lastDataValue;
		}

		public bool DataDriven
		{
			get{ return this.dataDriven; }
		}
	}

	// uses custom steps instead of data driven bounds
	internal class CustomStepScale : LinearScaler
	{
		private double[]	customSteps, reverseSteps;
		private int			stepIndex;
		private bool		forward;

		public CustomStepScale( IAxisBase axis ) : base( axis, null, null )
		{
			customSteps = axis.CustomStepsArray;
			reverseSteps = null;	// no reverse interval available
		}

		/// <summary>
		/// Adds custom steps cyclically from start until reaching value and returns the overshoot:
		/// steps {1,2}, start 0 and value 2.5 reach 3, giving 0.5. reverseSteps stays null, so
		/// backward requests use the base scaler.
		/// </summary>
		public override double ComputeStep( bool bForward, double value, double start, double factor, ref bool changed )
		{
			double[] steps = bForward ? customSteps : reverseSteps;
			forward = bForward;
			if( steps != null )
			{
				// find first multiple
				double pos = start;
				stepIndex = 0;
				while( pos < value )
				{
					pos += steps[stepIndex];
					stepIndex = ( stepIndex + 1 ) % steps.Length;
				}
				return pos - value;
			}
			return base.ComputeStep( bForward, value, start, factor, ref changed );
		}

		public override double ComputeRange( double offset, double limit, out bool bFirst, out bool bSecond, ref double result )
		{
			bSecond = true;
			double[] steps = forward ? customSteps : reverseSteps;
			bFirst = true;
			if( steps != null )
			{
				if( offset == 0.0 )
					stepIndex = 0;
				// Hands out the next custom step, negated for a negative step size; an offset of
				// zero restarts the list.
				double r = ( stepSize < 0 ? -steps[stepIndex] : steps[stepIndex] );
				stepIndex = ( stepIndex + 1 ) % customSteps.Length;
				return r;
			}
			return base.ComputeRange( offset, limit, out bFirst, out bSecond, ref result );
		}
	}
}
